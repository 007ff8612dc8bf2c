/*
 * Scrolls the main texture offset by xSpeed and ySpeed units per second, taken from Time.time, so
 * the offset depends only on the time since startup and not on how long this component was
 * enabled.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JMTextureOffsetByTime : MonoBehaviour
{
	public float xSpeed;
	public float ySpeed;

	private void Start()
	{
	}

	private void Update()
	{
		Vector2 value = new Vector2(Time.time * xSpeed, Time.time * ySpeed);
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", value);
	}
}
