/*
 * On enable, seeks the Animation's default clip to Time.time wrapped into the clip length, so
 * copies enabled at different moments play in phase.
 */
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class JMSyncAnimationToTime : MonoBehaviour
{
	private void OnEnable()
	{
		Animation component = GetComponent<Animation>();
		float time = Mathf.Repeat(Time.time, component.clip.length);
		component[component.clip.name].time = time;
	}

	private void Update()
	{
	}
}
