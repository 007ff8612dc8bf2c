/*
 * Turns the child Animator on only while the world camera is within m_animation_activate_dist of
 * this object, and turns it off whenever the server error popup is active. Init must run first,
 * since it caches the transform, the threshold and the Animator that Update reads.
 */
using UnityEngine;

public class LobbyAnimationActavitor : MonoBehaviour {
    [SerializeField]
    Transform m_target_camera;
    Transform m_this;
    public float m_animation_activate_dist;

    public Animator m_animator;

    public float m_current_dist;
    public float m_update_delay = 1f;

    public void Init(float animation_actavate_dist) {
        m_this = transform;
        m_animation_activate_dist = animation_actavate_dist;
        m_animator = GetComponentInChildren<Animator>();
    }

    void Update() {
        if (m_animator == null)
            return;

        if (UIManager.Instance != null && UIManager.Instance.IsActiveUI<UIPopUp_ServerError>()) {
            m_animator.enabled = false;
            return;
        }

        if (m_target_camera == null && SoulzMain.Instance.GetWorldCamera() != null)
            m_target_camera = SoulzMain.Instance.GetWorldCamera().transform;
        if (m_target_camera == null)
            return;

        // Countdown in seconds, reset to one after each check, so the distance is measured about
        // once per second rather than every frame.
        m_update_delay -= Time.deltaTime;

        if (m_update_delay > 0f)
            return;

        m_update_delay = 1.0f;

        m_current_dist = Vector3.Distance(m_target_camera.position, m_this.position);

        // Strictly less than: at exactly the threshold the Animator is switched off.
        if (m_current_dist < m_animation_activate_dist) {
            if (!m_animator.enabled)
                m_animator.enabled = true;
        }
        else {
            if (m_animator.enabled)
                m_animator.enabled = false;
        }
    }
}
