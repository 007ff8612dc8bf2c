/*
 * Plays a group of tweens together. On Awake it collects TweenMain components from its children,
 * inactive ones included, plus its own. When playOnEnable is set, each enable resets all of them
 * and plays them forward. GetDuration gives the longest delay plus duration, adds an offset, and
 * stores the result in total_duration.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Tweening/UI Tween Activator")]
public class UITweenActivator : MonoBehaviour
{
    public bool playOnEnable;

    [SerializeField]
    float total_duration;
    [SerializeField]
    float total_duration_offset;
    [SerializeField]
    List<TweenMain> m_tweenList = new List<TweenMain>();

    bool m_Inited;

    void Awake()
    {
        InitOnce();
    }

    public void InitOnce()
    {
        if (m_Inited)
        {
            return;
        }
        CollectTweenList(ref m_tweenList);
        m_Inited = true;
    }

    void OnEnable()
    {
        if (playOnEnable == false)
        {
            return;
        }

        // In the editor the list is rebuilt on every enable. In builds the list from Awake is
        // reused.
        if (Application.isEditor == true)
        {
            CollectTweenList(ref m_tweenList);
        }

        if (playOnEnable == true)
        {
            // The reset comes before play, so each enable starts every tween from its beginning.
            ResetToBeginningAll();
            PlayForwardAll();
        }
    }

    void CollectTweenList(ref List<TweenMain> _result)
    {
        // Cleared first, so collecting again replaces the list instead of extending it.
        _result.Clear();
        GetComponentsInChildren(true, _result);
        var headComp = GetComponent<TweenMain>();
        if (headComp != null)
        {
            _result.Add(headComp);
        }
    }

    public void ResetToBeginningAll()
    {
        InitOnce();
        foreach (var tw in m_tweenList)
        {
            tw.ResetToBeginning();
        }
    }
    public void PlayForwardAll()
    {
        InitOnce();
        foreach (var tw in m_tweenList)
        {
            tw.PlayForward();
        }
    }
    public void PlayReverseAll()
    {
        InitOnce();
        foreach (var tw in m_tweenList)
        {
            tw.PlayReverse();
        }
    }

    public float GetDuration()
    {
        InitOnce();
        // Example: tweens of (delay 0.2, duration 0.5) and (0, 0.6) give a maximum of 0.7. With an
        // offset of 0.1 the total is 0.8.
        total_duration = GetDuration(this.m_tweenList) + total_duration_offset;
        return total_duration;
    }

    public static float GetDuration(List<TweenMain> _tweenList)
    {
        // An empty list gives 0.
        float max_duration = 0f;
        foreach (var tween in _tweenList)
        {
            max_duration = Mathf.Max(max_duration, GetDuration(tween));
        }
        return max_duration;
    }
    public static float GetDuration(TweenMain _tween)
    {
        // A null tween counts as 0, and a negative delay plus duration is raised to 0.
        float duration = 0f;
        if (_tween != null)
        {
            float duration_tween = _tween.delay + _tween.duration;
            duration = Mathf.Max(duration, duration_tween);
        }
        return duration;
    }

    /// <summary>
    /// These static helpers accept null and then do nothing.
    /// </summary>
    public static void PlayForwardAll(UITweenActivator tw)
    {
        if (tw != null)
        {
            tw.PlayForwardAll();
        }
    }


    public static void PlayReverseAll(UITweenActivator tw)
    {
        if (tw != null)
        {
            tw.PlayReverseAll();
        }
    }
}
