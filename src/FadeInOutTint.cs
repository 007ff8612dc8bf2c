/*
 * Fades the renderer's _TintColor alpha from 0 to 1, holds it at 1, then fades it out, once after
 * Awake. cur is never reset, and past totalSec the alpha keeps its last written value. Example:
 * with the 0.5 defaults, at cur 1.25 alpha is 1-(0.25/0.5)=0.5.
 */
using UnityEngine;

public class FadeInOutTint : MonoBehaviour {
	public float fadeInSec = 0.5f;
	public float staySec = 0.5f;
	public float fadeOutSec = 0.5f;
	float cur = 0.0f;
	float totalSec;
	Color color;

	void Awake()
	{
        color = GetComponent<Renderer>().material.GetColor("_TintColor");
		totalSec = fadeInSec + staySec + fadeOutSec;
	}

	void Update () {
		cur += Time.deltaTime;
		if(cur<totalSec)
		{
			if(cur<fadeInSec)
			{
				color.a = cur/fadeInSec;
                GetComponent<Renderer>().material.SetColor("_TintColor", color);
			}else if(cur<fadeInSec+staySec)
			{
				color.a = 1.0f;
                GetComponent<Renderer>().material.SetColor("_TintColor", color);
			}else if(cur<fadeInSec+staySec+fadeOutSec)
			{
				color.a = 1.0f - (cur-fadeInSec-staySec)/fadeOutSec;
                GetComponent<Renderer>().material.SetColor("_TintColor", color);
			}
		}
	}
}
