/*
 * Each time the object is enabled, grows its local scale from startScale toward endScale over
 * duration seconds, easing out along a quarter sine.
 */
using UnityEngine;

public class JMFadeInScale : MonoBehaviour {

	public float duration = 1.0f;
	public Vector3 startScale;
	public Vector3 endScale;

	float elapsedTime;
	bool isFinished;

	void OnEnable(){
		transform.localScale = startScale;
		isFinished = false;
		elapsedTime = 0.0f;
	}

	void Update(){
		if(!isFinished){
			elapsedTime += Time.deltaTime;

			if(duration > elapsedTime) {
				// Halfway through, the rate is sin(π/4) ≈ 0.71, so growth slows toward the end.
				float rate = Mathf.Sin(elapsedTime/duration*Mathf.PI/2);
				transform.localScale = startScale + (endScale - startScale) * rate;
			}
			else {
				isFinished = true;
			}
		}
	}
}
