/*
 * Shared animation control for pawns. SetAniTrigger finds the name among the animator's
 * parameters, clears the previous parameter, fires the new one and reads its duration from the
 * TriggerTime table. Once that duration has passed it swaps back to the static mesh, when one
 * exists. Dead plays the die trigger, marks the pawn dead so later triggers return 0, and hands it
 * to SoulzPoolManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Edelweiss.Coroutine;
using UnityEngine;

[Serializable]
public class PawnTroopBase : MonoBehaviour
{
    protected Animator m_animatorMain;
    public bool m_isDie = false;
    protected SafeCoroutine m_triggerCoroutine;

    protected GameObject origin_skin;
    protected GameObject static_mesh;
    public PawnShadow shadow;

    /// <summary>
    /// Time at which the last trigger's table duration runs out; together with m_lastPram it lets a
    /// repeated trigger keep playing.
    /// </summary>
    protected float m_endTime;
    protected AnimatorControllerParameter m_lastPram;
    private List<AnimatorControllerParameter> paramList;
    protected InvisibleAniCheat m_InvisibleAniCheat;

    protected virtual void initParam()
    {
        paramList = m_animatorMain.parameters.ToList();
    }

    public float SetAniTrigger(CharacterTrigger trigger)
    {
        return SetAniTrigger(trigger.ToString());
    }

    public virtual float SetAniTrigger(string trigger)
    {
        if (m_isDie == true)
            return 0;

        if (origin_skin != null)
        {
            origin_skin.SetActive(true);
        }
        if (static_mesh != null)
        {
            static_mesh.SetActive(false);
        }


        string trigger_name = trigger;
        float time = 0;
        // The list is built lazily on first use, through the virtual initParam, so subclasses fill
        // their own lists at the same moment.
        if (paramList == null)
        {
            initParam();
        }
        var param = paramList.Find(x => x.name == trigger_name);
        if (param != null)
        {
            //기존 과 갖으면서 config시간내면 걍 이대로 진행 시킨다.
            if (m_lastPram == param && m_endTime > Time.time)
            {
                // Repeating the same parameter before its time runs out neither refires it nor
                // reschedules the mesh swap. For example, a 1.5 s trigger repeated 0.5 s later
                // returns 1.0.
                return m_endTime - Time.time;
            }
            StopAniTriggerMain();
            m_lastPram = param;
            if (param.type == AnimatorControllerParameterType.Bool)
            {
                m_animatorMain.SetBool(trigger_name, true);
            }
            else
            {
                m_animatorMain.SetTrigger(trigger_name);
            }
            TBL.ResourceTable.TriggerTime key = TBL.Container<TBL.ResourceTable.TriggerTimeManager, TBL.ResourceTable.TriggerTime, string>.GetData(trigger);
            if(key != null)
            {
                time = key.Time;
            }
        }


        // Die cancels the pending swap so a dying pawn stays on its animated skin. Any other
        // trigger schedules the swap 0.01 s after its duration, and a name that is not found gets
        // a duration of 0.
        if (trigger == CharacterTrigger.die.ToString())
        {
            Util.StopSafeCoroutine(this, m_triggerCoroutine);
        }
        else
        {
            this.WaitCoroutineUnique(ref m_triggerCoroutine, time + 0.01f, () =>
            {
                if (static_mesh != null)
                {
                    static_mesh.SetActive(true);

                    if (origin_skin != null)
                    {
                        origin_skin.SetActive(false);
                    }
                }
            });
        }

        m_endTime = Time.time + time;
        return time;
    }

    public virtual void StopAniTrigger()
    {
       StopAniTriggerMain();
    }

    protected void StopAniTriggerMain()
    {
        if (m_lastPram != null && m_animatorMain != null)
        {
            if (m_lastPram.type == AnimatorControllerParameterType.Bool)
            {
                m_animatorMain.SetBool(m_lastPram.name, false);
            }
            else
            {
                m_animatorMain.ResetTrigger(m_lastPram.name);
            }

            m_lastPram = null;
        }
    }

    public void Dead()
    {
        SetAniTrigger(CharacterTrigger.die);

        // Set only after the die trigger, because SetAniTrigger returns 0 without playing anything
        // once m_isDie is true.
        m_isDie = true;

        // Unity does not run coroutines on an inactive object, so an inactive pawn is recycled at
        // once instead of after the 2 s wait.
        if (!gameObject.activeInHierarchy)
        {
            SoulzPoolManager.Recycle(this);
            return;
        }

        this.WaitCoroutine(2, () =>
        {
            SoulzPoolManager.Recycle(this);
        });
    }
}
