/*
 * Animates a target's localScale from a start vector to an end vector over a duration, using a
 * coroutine that runs on a MonoBehaviour the caller supplies. PlayTween stores the endpoints and
 * duration and resets the elapsed time. It then stops the coroutine from any earlier play and
 * starts coTweenUpdate. Each frame that coroutine turns elapsed time into a fraction and hands it
 * to ApplyScaleToTargets, which interpolates each axis with the ease function. The ease function
 * is set to a linear lerp at construction.
 */
using System.Collections;

using UnityEngine;

using Object = UnityEngine.Object;

public class SoulzTween
{
    public delegate float EasingFunction(float start, float end, float Value);

    EasingFunction m_tweenEaseFunc;
    /// <summary>
    /// Slot 0 holds the start scale, slot 1 the end scale, and slot 2 is scratch space that
    /// receives each frame's interpolated scale.
    /// </summary>
    Vector3[] m_tweenScaleList = new Vector3[] { Vector3.zero, Vector3.zero, Vector3.zero };

    private float m_tweenPercentage;
    private float m_tweenDuration;

    private Edelweiss.Coroutine.SafeCoroutine m_tweenCoroutine;
    private Transform m_tweenTarget;
    private float m_tweenRunningTime;

    public SoulzTween()
    {
        InitOnce();
    }

    void InitOnce()
    {
        m_tweenEaseFunc = EasingFunctionLinear;
        m_tweenPercentage = 0f;
    }

    public static float EasingFunctionLinear(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value);
    }

    public void PlayTween(MonoBehaviour _tweenActor, GameObject _tweenTarget, Vector3 _start, Vector3 _end, float _duration, iTween.EaseType _easeType)
    {
        if (_tweenActor == null) return;

        if (_tweenTarget == null) return;

        m_tweenScaleList[0] = _start;
        m_tweenScaleList[1] = _end;
        // The 0.01 floor keeps the division in coTweenUpdate away from zero. A duration of 0
        // becomes 0.01, so the tween completes on the first frame whose deltaTime is at least
        // 0.01.
        m_tweenDuration = Mathf.Max(0.01f, _duration);
        m_tweenTarget = _tweenTarget.transform;
        m_tweenRunningTime = 0f;

        // The earlier coroutine is stopped before the fields are reused, so two loops never step
        // the same elapsed time.
        Util.StopSafeCoroutine(_tweenActor, m_tweenCoroutine);
        m_tweenCoroutine = null;
        m_tweenCoroutine = Util.StartSafeCoroutine(_tweenActor, coTweenUpdate());
    }

    void ApplyScaleToTargets(float _percentage)
    {
        if (m_tweenTarget == null) return;

        m_tweenScaleList[2].x = m_tweenEaseFunc(m_tweenScaleList[0].x, m_tweenScaleList[1].x, _percentage);
        m_tweenScaleList[2].y = m_tweenEaseFunc(m_tweenScaleList[0].y, m_tweenScaleList[1].y, _percentage);
        m_tweenScaleList[2].z = m_tweenEaseFunc(m_tweenScaleList[0].z, m_tweenScaleList[1].z, _percentage);

        m_tweenTarget.localScale = m_tweenScaleList[2];

        // At the end the exact end scale is set, free of the lerp's rounding.
        if (_percentage >= 1f)
        {
            m_tweenTarget.localScale = m_tweenScaleList[1];
        }
    }

    IEnumerator coTweenUpdate()
    {
        while (true)
        {
            m_tweenRunningTime += Time.deltaTime;
            // For example, with a duration of 0.5 the fraction is 0.5 once 0.25 seconds have
            // passed. It can go past 1 on the last frame.
            float percentage = m_tweenRunningTime / m_tweenDuration;

            ApplyScaleToTargets(percentage);

            // The loop ends on the first frame that reaches 1, after ApplyScaleToTargets has
            // snapped to the end scale.
            if (percentage < 1f) { yield return null; }
            else { break; }
        }
    }

}
