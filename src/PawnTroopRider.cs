/*
 * Extends PawnTroop with a second animator on the rider bone, so each trigger is sent to both
 * mount and rider. The initParam override fills the rider's parameter list alongside the main one.
 * The rider's last parameter is tracked separately for stopping, and the reported duration is the
 * longer of the two table lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class PawnTroopRider : PawnTroop
{
    protected Animator m_animatorSub;
    protected AnimatorControllerParameter m_lastPramSub;
    private List<AnimatorControllerParameter> paramListSub;

    protected override void initParam()
    {
        base.initParam();
        paramListSub = m_animatorSub.parameters.ToList();
    }

    public override void InitOnce(int _unionTid, eJobClass _jobClass)
    {
        base.InitOnce(_unionTid, _jobClass);
        m_animatorSub = transform.FindChild<Animator>("root/Bip001/Bip001 Pelvis/Bip001 Spine/seat/Rider");
        ChildTintColorControl colora = m_animatorSub.gameObject.GetComponent<ChildTintColorControl>();
        if (colora == null)
        {
            colora = m_animatorSub.gameObject.AddComponent<ChildTintColorControl>();
        }
        colora.Init();
    }

    public override float SetAniTrigger(string trigger_name)
    {
        if (m_isDie == true)
            return 0;

        // The base call can build both lists through the overridden initParam, so the null check
        // below usually finds them ready.
        float time = base.SetAniTrigger(trigger_name);

        float time2 = 0;
        if (paramListSub == null)
        {
            initParam();
        }
        var param = paramListSub.Find(x => x.name == trigger_name);
        // Unlike the main path, a repeated rider parameter is fired again, with no remaining-time
        // check.
        if (param != null)
        {
            StopAniTriggerSub();
            m_lastPramSub = param;
            m_animatorSub.SetTrigger(trigger_name);

            TBL.ResourceTable.TriggerTime key = TBL.Container<TBL.ResourceTable.TriggerTimeManager, TBL.ResourceTable.TriggerTime, string>.GetData(trigger_name);
            if (key != null)
            {
                time2 = key.Time;
            }
        }

        // For example, a main duration of 1.2 s and a rider duration of 0.8 s report 1.2 s; the
        // mesh swap and m_endTime still follow the main duration alone.
        return Mathf.Max(time, time2);
    }

    public override void StopAniTrigger()
    {
        base.StopAniTrigger();
        StopAniTriggerSub();
    }


    protected void StopAniTriggerSub()
    {
        if (m_lastPramSub != null)
        {
            if (m_lastPramSub.type == AnimatorControllerParameterType.Bool)
            {
                m_animatorSub.SetBool(m_lastPramSub.name, false);
            }
            else
            {
                m_animatorSub.ResetTrigger(m_lastPramSub.name);
            }

            m_lastPramSub = null;
        }
    }
}
