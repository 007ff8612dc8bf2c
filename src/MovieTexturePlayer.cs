using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On start, takes this object's AudioSource if none is assigned, stops it, and calls Play when
/// playOnStart is set. The required AudioSource guarantees the lookup finds one.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class MovieTexturePlayer : MonoBehaviour
{
	public AudioSource audioSource;
	public bool playOnStart = true;

	private IEnumerator Start()
	{
		if (audioSource == null)
		{
			audioSource = GetComponent<AudioSource>();
		}
		audioSource.Stop();
		if (playOnStart)
		{
			Play();
		}
		// Start runs as a coroutine and finishes after yielding once.
		yield return 0;
	}

	public void Play()
	{
	}
}
