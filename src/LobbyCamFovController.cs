/*
 * Sets the camera's field of view from the screen aspect ratio, capped at 16:9. It runs once at
 * Start and then every frame only while update_fov is true.
 */
using UnityEngine;

public class LobbyCamFovController : MonoBehaviour {
    void Start() {
        m_camera = GetComponent<Camera>();

        UpdateProcess();
        update_fov = false;
    }

    float aspectRatio_Max = (16.0f / 9.0f);
    float viewDistance = 10f;

    public float fovViewDistanceFactor = 1f;

    [SerializeField]
    Camera m_camera;

    float aspectRatio;
    public bool update_fov = false;
    public float final_atan;
    public float final_fov;

    void UpdateProcess() {
        if (m_camera == null)
            return;

        viewDistance = Mathf.Max(0.01f, viewDistance);
        aspectRatio = Mathf.Min((float)Screen.width / (float)Screen.height, aspectRatio_Max);

        // viewDistance cancels out, leaving atan(1/aspect). At 16:9 that is atan(0.5625) ≈ 29.4°,
        // and at 4:3 it is atan(0.75) ≈ 36.9°, before scaling by fovViewDistanceFactor.
        this.final_atan = Mathf.Atan((0.5f * viewDistance) / (viewDistance * 0.5f * aspectRatio));
        this.final_fov = fovViewDistanceFactor * Mathf.Rad2Deg * final_atan;

        m_camera.fieldOfView = final_fov;
    }

    void Update() {
        if (update_fov == false)
            return;

        UpdateProcess();
    }
}
