/*
 * Static helpers that turn a target to the main camera's Y angle and set pitch and roll to zero. A
 * null target or a missing main camera is ignored.
 */
using UnityEngine;

//---------------------------------------------------------------------------------
public class BillboardY : MonoBehaviour
{
	public static void UpdateProcess(GameObject target)
	{
		if (target == null)
			return;

        _UpdateProcess(target.transform);
    }

    public static void UpdateProcess(UnityEngine.Transform target)
    {
        _UpdateProcess(target);
    }

    static void _UpdateProcess(UnityEngine.Transform target)
    {
        if (target == null)
            return;

        UnityEngine.Camera mainCam = Camera.main;
        if (mainCam == null)
            return;

        target.eulerAngles = new Vector3(0, mainCam.transform.eulerAngles.y, 0);
    }
}
