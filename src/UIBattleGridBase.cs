/*
 * Base for short battle banners. Show activates the object, restarts its tweens from the beginning
 * and schedules it to deactivate after m_duration (2.3) seconds. Subclasses fill in their content
 * first and then call Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Edelweiss.Coroutine;

public class UIBattleGridBase : MonoBehaviour
{
    const float m_duration = 2.3f;

    UITweenActivator m_tweenActivator;

    protected bool is_inited = false;

    SafeCoroutine m_coroutine = null;

    public virtual void InitOnce()
    {
        if (is_inited)
            return;

        m_tweenActivator = gameObject.GetComponent<UITweenActivator>();

        is_inited = true;
    }

    public void Show()
    {
        InitOnce();

        gameObject.SetActive(true);
        m_tweenActivator.ResetToBeginningAll();
        m_tweenActivator.PlayForwardAll();
        // The stored coroutine handle is passed by ref so the helper can update it.
        this.WaitCoroutineUnique(ref m_coroutine, m_duration, () => { this.gameObject.SetActive(false); });
    }
}
