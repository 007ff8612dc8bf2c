/*
 * Every 0.1 seconds, checks whether the UI type given to SetData is active in UIManager, and shows
 * or hides the child named Root to match.
 */
using UnityEngine;

public class UIActivateFollower : MonoBehaviour
{
    private System.Type m_follow_target;
    private Transform m_root;

    private float m_elaspedTime;

    public void SetData(System.Type _follow_target)
    {
        m_follow_target = _follow_target;

        m_root = transform.Find("Root");

        // Starting at 1 second, which is already past the interval, makes the first Update check
        // run at once instead of after 0.1 seconds.
        m_elaspedTime = 1f;
    }

    private void Update()
    {
        UpdateProcess();
    }

    private void UpdateProcess()
    {
        if (m_root == null)
        {
            return;
        }

        m_elaspedTime += Time.deltaTime;
        const float CHECK_INTEVAL = 0.1f; // seconds
        if (m_elaspedTime >= CHECK_INTEVAL)
        {
            m_elaspedTime = 0f;
            if (UIManager.Instance.IsActiveUI(m_follow_target))
            {
                m_root.gameObject.SetActive(true);
            }
            else
            {
                m_root.gameObject.SetActive(false);
            }
        }
    }
}
