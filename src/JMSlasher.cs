/*
 * Plays a sprite-sheet animation on this object's material by shrinking the main texture to one
 * grid cell and stepping its offset through the cells at framesPerSecond. OnEnable rewinds to cell
 * 0, Start sets the one-cell scale once, and Update advances a cell each time enough time has
 * gathered. With stop set the last cell is held, otherwise the sequence loops.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

internal class JMSlasher : MonoBehaviour
{
	public int index;
	private float elapsedTime;
	public int columns = 2;
	public int rows = 2;
	public float framesPerSecond = 10f;
	public bool stop;

	private void OnEnable()
	{
		index = 0;
		Vector2 value = new Vector2((float)index / (float)columns - (float)(index / columns), (float)(index / columns) / (float)rows);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", value);
	}

	private void Start()
	{
		index = 0;
		elapsedTime = 0f;
		Vector2 value = new Vector2(1f / (float)columns, 1f / (float)rows);
		GetComponent<Renderer>().material.SetTextureScale("_MainTex", value);
	}

	private void Update()
	{
		elapsedTime += Time.deltaTime;
		if (elapsedTime >= 1f / framesPerSecond)
		{
			elapsedTime = 0f;
			index++;
			if (index >= rows * columns)
			{
				if (stop)
				{
					index = rows * columns - 1;
				}
				else
				{
					index = 0;
				}
			}
			// The x offset is the fractional part of index/columns and the y offset is the row
			// over rows, so rows count up from the bottom of the texture; for a 2x2 sheet index 3
			// gives (1.5 - 1, 1/2) = (0.5, 0.5).
			Vector2 value = new Vector2((float)index / (float)columns - (float)(index / columns), (float)(index / columns) / (float)rows);
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", value);
		}
	}
}
