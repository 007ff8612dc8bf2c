/*
 * Animates a sprite sheet in the texture property named by PropertyName, which is "_CutOut" by
 * default. Rows are counted from the top of the texture. Start scales to one cell, OnEnable shows
 * cell 0 and Update steps a cell every 1/framesPerSecond seconds. It loops, or holds the last cell
 * when stop is set.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

internal class JMTiledTexture_cutout_shuriken : MonoBehaviour
{
	public string PropertyName = "_CutOut";

	public int columns = 2;

	public int rows = 2;

	public float framesPerSecond = 10f;

	public int index;

	private float elapsedTime;

	public bool stop;

	private void OnEnable()
	{
		index = 0;
		// Cell 0 sits in the top-left: its y offset is 1 - 1/rows, which is 0.5 for two rows.
		Vector2 value = new Vector2((float)index / (float)columns - (float)(index / columns), 1f - (float)(1 + index / columns) / (float)rows);
		GetComponent<Renderer>().material.SetTextureOffset(PropertyName, value);
	}

	private void Start()
	{
		index = 0;
		elapsedTime = 0f;
		Vector2 value = new Vector2(1f / (float)columns, 1f / (float)rows);
		GetComponent<Renderer>().material.SetTextureScale(PropertyName, value);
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
			// The y offset is 1 - (row + 1)/rows; for 2x2, index 2 is row 1 and gives (0, 1 - 2/2)
			// = (0, 0), the bottom-left cell.
			Vector2 value = new Vector2((float)index / (float)columns - (float)(index / columns), 1f - (float)(1 + index / columns) / (float)rows);
			GetComponent<Renderer>().material.SetTextureOffset(PropertyName, value);
		}
	}
}
