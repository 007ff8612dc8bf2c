/*
 * Moves the object around its starting position on a horizontal circle of radius Mult, at TimeMult
 * radians per second of Time.time.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JMTrail_Voltex : MonoBehaviour
{
	public float Mult;
	public float TimeMult;
	private Vector3 defaultPos;

	private void Start()
	{
		// The centre of the circle is captured once, so later moves by other code are overwritten
		// each frame.
		defaultPos = base.transform.position;
	}

	private void Update()
	{
		float x = Mathf.Sin(Time.time * TimeMult) * Mult;
		float z = Mathf.Cos(Time.time * TimeMult) * Mult;
		base.transform.position = defaultPos + new Vector3(x, 0f, z);
	}
}
