/*
 * Shows a short-lived count label. Play sets the text, restarts the tween set from the beginning,
 * and schedules deactivation through WaitCoroutine after the tweens' duration.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIResGainLabel : MonoBehaviour
{
    //===============================
    Text m_Count;
    UITweenActivator m_TweenActivator;
    bool m_Inited;

    //===============================
    public void InitOnce()
    {
        if(m_Inited) { return; }

        m_Count = SoulzUnityExtention.FindChild<Text>(transform, "root/Healing/Counts");
        m_TweenActivator = gameObject.GetComponent<UITweenActivator>();
        if (m_TweenActivator == null)
            m_TweenActivator = gameObject.AddComponent<UITweenActivator>();

        m_TweenActivator.ResetToBeginningAll();
        // Tweens must not start on their own when the object is enabled, because Play activates
        // the object before it restarts them.
        m_TweenActivator.playOnEnable = false;

        m_Inited = true;
    }

    public void Play(string str)
    {
        InitOnce();
        gameObject.SetActive(true);
        m_Count.text = str;
        m_TweenActivator.ResetToBeginningAll();
        m_TweenActivator.PlayForwardAll();
        this.WaitCoroutine(m_TweenActivator.GetDuration(),()=> gameObject.SetActive(false));
    }
}
