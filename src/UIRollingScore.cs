/*
 * Animates a displayed integer toward a target. m_score_Org holds the target and m_score_Cur holds
 * the value currently shown. SetRollingScore stores a new target and starts coUpdate, which steps
 * m_score_Cur toward the target and reports each step through m_updateAction. SetScore sets both
 * fields to one value and stops the running coroutine through Util.StopSafeCoroutine, and
 * OnDisable uses it to snap to the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//====================================
// 롤링 스코어
//====================================
public class UIRollingScore : MonoBehaviour
{
    //============================
    protected float m_delay;
    protected int m_score_Org;
    protected int m_score_Cur;

    protected Edelweiss.Coroutine.SafeCoroutine m_coroutine;
    protected System.Action<int> m_updateAction;

    //============================
    protected float m_maxDuration = 1.0f;   // 이속성은 Rolling 도중에 변경하지 말것.

    //============================
    public void SetDefault(float _maxDuration, float _delay)
    {
        m_maxDuration = _maxDuration;
        m_delay = _delay;
    }

    //============================
    public virtual void SetScore(int _score)
    {
        m_score_Org = _score;
        m_score_Cur = _score;
        Util.StopSafeCoroutine(this, m_coroutine);
    }

    //============================
    void OnDisable()
    {
        SetScore(m_score_Org);
    }

    //============================
    public virtual int SetRollingScore(int _score)
    {
        return SetRollingScore(_score, m_maxDuration, m_delay);
    }

    //============================
    public virtual int SetRollingScore(int _score, float _maxDuration, float _delay)
    {
        if (m_score_Org == _score)
        {
            return 0;
        }

        m_score_Org = _score;
        Util.StopSafeCoroutine(this, m_coroutine);
        // An inactive object cannot run the coroutine, so the value jumps straight to the target
        // and the method returns 0.
        if (gameObject.activeInHierarchy)
        {
            m_coroutine = Util.StartSafeCoroutine(this, coUpdate(_maxDuration, _delay));
        }
        else
        {
            SetScore(_score);
        }

        // Returns the remaining distance from the shown value to the target; for example, it is
        // 100 when rolling from 100 to 200 before any step has run.
        return m_score_Org - m_score_Cur;
    }

    //============================
    public IEnumerator coUpdate(float _maxDuration, float _delay)
    {
        yield return new WaitForSecondsRealtime(_delay);

        // This is the rate per second that covers the distance in _maxDuration. Going from 100 to
        // 200 over 1 second gives 100 per second, so a 0.1 second step adds ceil(10) = 10.
        float secAddScore = (m_score_Org - m_score_Cur) / _maxDuration;

        float preTime = Time.unscaledTime;
        while (m_score_Org != m_score_Cur)
        {
            int addScore = Mathf.CeilToInt(secAddScore * (Time.unscaledTime - preTime));
            preTime = Time.unscaledTime;

            if (m_score_Org > m_score_Cur)
            {
                // Each step moves at least 1, so even the first pass, with almost no elapsed time,
                // makes progress; any overshoot is clamped to the target.
                m_score_Cur += Mathf.Max(1, addScore);
                if (m_score_Org < m_score_Cur)
                {
                    m_score_Cur = m_score_Org;
                }
            }
            else
            {
                m_score_Cur += Mathf.Min(-1, addScore);
                if (m_score_Org > m_score_Cur)
                {
                    m_score_Cur = m_score_Org;
                }
            }

            if (m_updateAction != null)
            {
                m_updateAction(m_score_Cur);
            }
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }
}
