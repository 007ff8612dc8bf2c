// Stands in for the "Blur Behind" image-effect asset (the BlurBehind camera component and its static switches): state only, no rendering.
using UnityEngine;

public class BlurBehind : MonoBehaviour
{
	/// <summary>While paused the blurred background is not refreshed.</summary>
	public static bool pause = false;

	public static void SetPause(bool _pause)
	{
		pause = _pause;
	}

	/// <summary>Makes the blur use the viewport of the camera about to render; nothing renders here.</summary>
	public static void SetViewport()
	{
	}

	/// <summary>Puts the blur back on the full screen; nothing renders here.</summary>
	public static void ResetViewport()
	{
	}
}
