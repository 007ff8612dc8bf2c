/*
 * Sets up a squad pawn's animator, effect controller and tint control, and plays triggers through
 * PawnTroopBase with animator events switched off.
 */
using System;
using Edelweiss.Coroutine;
using UnityEngine;

[Serializable]
public class PawnSquad : PawnTroopBase
{
    protected eJobClass m_jobClass;
    public EffectController m_effectController;

    public void InitOnce(eJobClass _jobClass)
    {
        m_jobClass = _jobClass;

        m_animatorMain = transform.Find("root").GetComponent<Animator>();

        m_effectController = m_animatorMain.gameObject.GetComponent<EffectController>();

        if (m_effectController == null)
        {
            m_effectController = gameObject.AddComponent<EffectController>();
        }

        ChildTintColorControl colora = m_animatorMain.gameObject.GetComponent<ChildTintColorControl>();
        if (colora == null)
        {
            colora = m_animatorMain.gameObject.AddComponent<ChildTintColorControl>();
        }
        colora.Init();
    }

    public override float SetAniTrigger(string trigger)
    {
        // fireEvents is off only for the base trigger call and is set back to true before
        // returning, so later playback fires its events again.
        m_animatorMain.fireEvents = false;
        var time = base.SetAniTrigger(trigger);
        m_animatorMain.fireEvents = true;
        return time;
    }
}
