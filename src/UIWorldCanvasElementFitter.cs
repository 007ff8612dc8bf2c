using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// WorldCanvas에 있는 UI 오브젝트를 카메라 범위에 맞게 비율을 조정시키는 역할.
/// _scale_factor에 따라 비율 조정.
/// public static float ToWorldCanvasScale(float _scale_factor); // 외부에서 수동으로 스케일 조정시 사용.
/// </summary>
public class UIWorldCanvasElementFitter : MonoBehaviour
{
    [SerializeField]
    float scale_factor = 1;

    public void OnEnable()
    {
        transform.localScale = Vector3.one * ToWorldCanvasScale(scale_factor);
    }

    /// <summary>
    /// Returns world units per screen pixel times the factor, and 1 when there is no UI camera. For
    /// example, an orthographic size of 5 on a 1000-pixel screen gives 10/1000 = 0.01 per unit
    /// factor.
    /// </summary>
    public static float ToWorldCanvasScale(float _scale_factor)
    {
        var ui_cam = SoulzMain.Instance.GetUICamera();
        if (ui_cam == null)
        {
            return 1;
        }
        float cameraWorldScreenHeight = 0;
        if (ui_cam.orthographic == true)
        {
            cameraWorldScreenHeight = ui_cam.orthographicSize * 2f;
        }
        else
        {
            //원근 보정
            cameraWorldScreenHeight = 200f * Mathf.Tan(Mathf.Deg2Rad * (ui_cam.fieldOfView * 0.5f));
        }
        var factor = cameraWorldScreenHeight / Screen.height;
        var world_scale = factor * _scale_factor;
        return world_scale;
    }
}
