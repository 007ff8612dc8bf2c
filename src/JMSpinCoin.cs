/*
 * Spins a coin by stepping a sprite sheet on the material and easing its tint, started by a left
 * mouse press or by Play. A spin runs numberOfTurn full passes over the grid, and each pass is
 * slower than the one before it because the frame rate is framesPerSecond times the passes still
 * left. When the last pass wraps, playback stops on frame zero. OnEnable resets the scale, the
 * frame and the tint, so a re-enabled coin always starts idle.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JMSpinCoin : MonoBehaviour
{
	private bool bPlay;
	public int columns = 4;
	public int rows = 4;
	private int index;
	private float elapsedTime;
	public float framesPerSecond = 30f;
	public int numberOfTurn = 4;
	private int remainingTurn;
	public Color from = Color.white;
	public Color to = Color.white;
	public float colorChangeSpeed = 0.02f;

	private void OnEnable()
	{
		bPlay = false;
		Vector2 value = new Vector2(1f / (float)columns, 1f / (float)rows);
		GetComponent<Renderer>().material.SetTextureScale("_MainTex", value);
		SetFrameZero();
		// While idle the coin shows the end colour, and Play switches it to from.
		GetComponent<Renderer>().material.SetColor("_TintColor", to);
	}

	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Play();
		}
		if (bPlay && remainingTurn != 0)
		{
			elapsedTime += Time.deltaTime;
			// Frames per second scale with the passes left; with 30 and 4 passes left the interval
			// is 1/120 s, and on the last pass it is 1/30 s.
			float num = framesPerSecond * (float)remainingTurn;
			float num2 = 1f / num;
			if (elapsedTime >= num2)
			{
				// Several frames may be skipped in one Update when it ran long, and only the whole
				// intervals are removed from elapsedTime, so the leftover carries into the next
				// check.
				int num3 = (int)(elapsedTime / num2);
				elapsedTime -= num2 * (float)num3;
				index += num3;
				if (index >= rows * columns)
				{
					// Wrapping past the last cell counts one finished pass.
					index %= rows * columns;
					remainingTurn--;
					if (remainingTurn == 0)
					{
						bPlay = false;
						SetFrameZero();
					}
				}
				// Rows count from the top: for a 4x4 sheet index 5 gives x = 1.25 - 1 = 0.25 and y
				// = 1 - 2/4 = 0.5.
				Vector2 value = new Vector2((float)index / (float)columns - (float)(index / columns), 1f - (float)(1 + index / columns) / (float)rows);
				GetComponent<Renderer>().material.SetTextureOffset("_MainTex", value);
			}
			Color color = GetComponent<Renderer>().material.GetColor("_TintColor");
			// Each channel moves colorChangeSpeed of its remaining gap toward to every frame, so
			// with 0.02 the tint closes 2% of the gap per frame.
			Color color2 = (color = new Color(color.r + (to.r - color.r) * colorChangeSpeed, color.g + (to.g - color.g) * colorChangeSpeed, color.b + (to.b - color.b) * colorChangeSpeed, color.a + (to.a - color.a) * colorChangeSpeed));
			GetComponent<Renderer>().material.SetColor("_TintColor", color2);
		}
	}

	public void Play()
	{
		bPlay = true;
		remainingTurn = numberOfTurn;
		GetComponent<Renderer>().material.SetColor("_TintColor", from);
	}

	private void SetFrameZero()
	{
		index = 0;
		elapsedTime = 0f;
		Vector2 value = new Vector2((float)index / (float)columns - (float)(index / columns), 1f - (float)(1 + index / columns) / (float)rows);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", value);
	}
}
