/*
 * Moves the object on a horizontal circle of radius Diameter around an anchor that sinks by
 * FallSpeed per second, tracing a falling spiral. Once the anchor reaches GroundHeight, updates
 * stop and the object stays where it is. Re-enabling the object moves the anchor back to the start
 * position.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JMTrail_Vortex : MonoBehaviour
{
	public float Diameter = 1f;
	public float TimeOffset;
	public float TimeMult = 1f;
	public float FallSpeed = 1f;
	public float GroundHeight;
	private Vector3 defaultPos;
	private Vector3 anchor;

	private void Start()
	{
		defaultPos = base.transform.position;
		anchor = defaultPos;
	}

	private void OnEnable()
	{
		// On the first enable this runs before Start, while defaultPos is still zero; Start then
		// sets both fields.
		anchor = defaultPos;
	}

	private void Update()
	{
		if (anchor.y > GroundHeight)
		{
			anchor.y -= Time.deltaTime * FallSpeed;
			float f = (Time.time + TimeOffset) * TimeMult;
			float x = Mathf.Sin(f) * Diameter;
			float z = Mathf.Cos(f) * Diameter;
			base.transform.position = anchor + new Vector3(x, 0f, z);
		}
	}
}
