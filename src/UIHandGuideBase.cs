/*
 * Gives hand guides a helper that mirrors a target horizontally when the guide's UI camera
 * viewport X is below 0.5 and restores normal scale otherwise; nothing changes if the target or UI
 * camera is missing or the object is inactive.
 */
using UnityEngine;

public abstract class UIHandGuideBase : MonoBehaviour
{
    protected void FlipHorizontal(Transform _flip_target)
    {
        if (_flip_target == null)
        {
            return;
        }

        var ui_camera = SoulzMain.Instance.GetUICamera();
        if (ui_camera == null)
        {
            return;
        }

        if (gameObject.activeSelf == false)
        {
            return;
        }

        var pos = ui_camera.WorldToViewportPoint(transform.position);
        if (pos.x < 0.5f)
        {
            _flip_target.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
        else
        {
            _flip_target.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }
}
