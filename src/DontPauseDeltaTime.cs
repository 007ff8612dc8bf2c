/*
 * Stores in deltaTime the real seconds between frames. It uses realtimeSinceStartup, so a
 * timeScale pause does not affect it.
 */
using UnityEngine;


/// <summary>
/// Pauseの影響を受けないデルタタイム
/// </summary>
public class DontPauseDeltaTime : MonoBehaviour {

    private float   startTime;
    public float    deltaTime;

	void Start () {
        startTime = Time.realtimeSinceStartup;
	}
	
	void Update () {
        deltaTime = Time.realtimeSinceStartup - startTime;
        startTime = Time.realtimeSinceStartup;
	}

}
