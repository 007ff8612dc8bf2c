/*
 * Shows a simple hand guide. When asked not to overlap with tutorials, it fades itself out through
 * a CanvasGroup while a tutorial is playing and back in afterwards, checking up to ten times a
 * second.
 */
using UnityEngine;

public class UIHandGuide_Simple : MonoBehaviour
{
    [SerializeField]
    private bool m_active = false;
    private bool m_DoNotOverlapWithTutorial = false;

    private float m_lastUpdateTime;

    public void Show(bool _doNotOverlapWithTutorial)
    {
        m_active = true;
        gameObject.SetActive(true);
        SetVisible(true);
        m_DoNotOverlapWithTutorial = _doNotOverlapWithTutorial;
    }

    public void Hide()
    {
        m_active = false;
        gameObject.SetActive(false);
        m_DoNotOverlapWithTutorial = false;
    }

    private void Update()
    {
        // Limits the checks to one per 0.1 seconds of scaled game time.
        float diff = Time.time - m_lastUpdateTime;
        if (0.1f > diff)
        {
            return;
        }
        m_lastUpdateTime = Time.time;

        if (m_DoNotOverlapWithTutorial && m_active)
        {
            if (TutorialManager.Instance != null && TutorialManager.Instance.IsPlaying())
            {
                SetVisible(false);
            }
            else
            {
                SetVisible(true);
            }
        }
    }

    private void SetVisible(bool _visible)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        if (group == null)
        {
            // Without a CanvasGroup the object is already fully visible, so one is added only when
            // hiding; zero alpha with raycasts off hides it without deactivation, which keeps
            // Update running.
            if (_visible)
            {
                return;
            }
            group = gameObject.AddComponent<CanvasGroup>();
        }
        group.alpha = _visible ? 1f : 0f;
        group.blocksRaycasts = _visible;
    }
}
