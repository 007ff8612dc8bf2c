/*
 * Makes the attached camera render a depth texture from startup, but only when its depth mode is
 * None, so any mode already set is kept.
 */
using UnityEngine;
using UnityEngine.Rendering;

//Depth Buffer 체크 기능을 코드로 실행
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{
	void Start()
	{
		Set();
	}

	void Set()
	{
		if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
		{
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
		}
	}
}
