using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates a sprite sheet on the main texture: Start scales it to one cell of columns by rows,
/// OnEnable shows cell 0, and Update moves to the next cell every 1/framesPerSecond seconds. After
/// the last cell it loops back to 0, or holds the last cell when stop is set.
/// </summary>
internal class JMTiledTexture : MonoBehaviour
{
	public int columns = 2;

	public int rows = 2;

	public float framesPerSecond = 10f;

	public int index;

	private float elapsedTime;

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
			// Setting elapsedTime to zero drops any time past the interval instead of carrying it
			// over.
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
			// Cells run left to right with rows counted from the bottom; for 2x2, index 2 gives (1
			// - 1, 1/2) = (0, 0.5).
			Vector2 value = new Vector2((float)index / (float)columns - (float)(index / columns), (float)(index / columns) / (float)rows);
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", value);
		}
	}
}
