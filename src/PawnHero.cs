/*
 * Drives a hero pawn on top of the trigger logic in PawnTroopBase. InitOnce wires the root
 * animator, an optional soul-item effect, and the tint, effect and invisibility components. It
 * also gives the HeroAniEvent component delegates to MoveTarget and ReturnMove. Each of those
 * starts the one move coroutine, which slides the hero to m_targetTile in world space or back to
 * local zero. Any trigger except die cancels that move and snaps the hero to local zero before the
 * base trigger runs.
 */
using System;
using Edelweiss.Coroutine;
using System.Collections;
using UnityEngine;

[Serializable]
public class PawnHero : PawnTroopBase
{
    public int m_heroTid = 0;
    public EffectController m_effectController;
    public GameObject m_soulItemEffect;
    /// <summary>
    /// World-space destination for coMoveTarget; when it is null the coroutine ends at once and the
    /// hero stays put.
    /// </summary>
    public Transform m_targetTile;
    /// <summary>
    /// The one move in flight; both move starters and SetAniTrigger stop it first, so two slides
    /// never drive the transform together.
    /// </summary>
    private SafeCoroutine m_MoveCoroutine;

    public void InitOnce(int _heroTid, bool _soulItem)
    {
        m_heroTid = _heroTid;

        //객체 참조
        m_animatorMain = transform.Find("root").GetComponent<Animator>();

        // Each component below is looked up before being added, so calling InitOnce again on a
        // reused object does not stack duplicates.
        HeroAniEvent ev = m_animatorMain.gameObject.GetComponent<HeroAniEvent>();
        if (ev == null)
        {
            ev = m_animatorMain.gameObject.AddComponent<HeroAniEvent>();
        }
        // The effect is created only when the flag is set and none exists, and destroyed when the
        // flag is cleared, so repeated calls follow the current flag.
        if(_soulItem)
        {
            if(m_soulItemEffect == null)
            {
                m_soulItemEffect = EffectInstance.Instance.FireLocal(1000, transform, Vector3.zero, false);
                var atr = m_soulItemEffect.GetComponent<AutoDestory>();
                atr.enableLiftTime = false;
                m_soulItemEffect.GetComponent<PSMeshRendererUpdater>().MeshObject = m_animatorMain.gameObject;
                m_soulItemEffect.GetComponent<PSMeshRendererUpdater>().UpdateMeshEffect();
            }
        }
        else
        {
            if(m_soulItemEffect != null)
            {
                GameObject.Destroy(m_soulItemEffect);
                m_soulItemEffect = null;
            }
        }

        origin_skin = m_animatorMain.gameObject;

        // With a Static child the hero starts on the static mesh; SetAniTrigger switches to the
        // skinned one while an animation plays.
        if (transform.Find("Static") != null)
        {
            static_mesh = transform.Find("Static").gameObject;
            origin_skin.SetActive(false);
            static_mesh.SetActive(true);
        }

        ChildTintColorControl colora = m_animatorMain.gameObject.GetComponent<ChildTintColorControl>();
        if (colora == null)
        {
            colora = m_animatorMain.gameObject.AddComponent<ChildTintColorControl>();
        }
        colora.Init();
        ev.m_MoveTarget = MoveTarget;
        ev.m_ReturnMove = ReturnMove;

        m_effectController = gameObject.GetComponent<EffectController>();
        if (m_effectController == null)
        {
            m_effectController = gameObject.AddComponent<EffectController>();
        }

        if (m_InvisibleAniCheat == null)
        {
            Renderer render = GetComponentInChildren<Renderer>();
            if (render != null)
            {
                m_InvisibleAniCheat = render.gameObject.AddComponent<InvisibleAniCheat>();
                m_InvisibleAniCheat.SetTarget(transform);
            }
        }
    }

    public void MoveTarget(float _duration)
    {
        Util.StopSafeCoroutine(this, m_MoveCoroutine);
        m_MoveCoroutine = null;
        m_MoveCoroutine = Util.StartSafeCoroutine(this, coMoveTarget(_duration));
    }

    public IEnumerator coMoveTarget(float _duration)
    {
        if (m_targetTile == null)
            yield break;

        var endTime = Time.time + _duration;
        var startPos = transform.position;
        var targetPos = m_targetTile.transform.position;

        while (Time.time < endTime)
        {
            // The fraction runs from 1 down to 0, so the lerp goes from start to target; with a
            // 0.5 s duration, 0.25 s in the fraction is 0.5 and the hero sits midway. A zero
            // duration skips the loop, and the final line snaps to the target.
            transform.position = Vector3.Lerp(targetPos, startPos, (endTime - Time.time) / _duration);
            yield return null;
        }
        transform.position = targetPos;
    }

    public void ReturnMove(float _duration)
    {
        Util.StopSafeCoroutine(this, m_MoveCoroutine);
        m_MoveCoroutine = null;
        m_MoveCoroutine = Util.StartSafeCoroutine(this, coReturnMove(_duration));
    }

    public override float SetAniTrigger(string trigger)
    {
        if (trigger != CharacterTrigger.die.ToString())
        {
            Util.StopSafeCoroutine(this, m_MoveCoroutine);
            m_MoveCoroutine = null;
            transform.localPosition = Vector3.zero;
        }


        return base.SetAniTrigger(trigger);
    }

    public IEnumerator coReturnMove(float _duration)
    {
        var endTime = Time.time + _duration;
        var startPos = transform.localPosition;
        var targetPos = Vector3.zero;

        while (Time.time < endTime)
        {
            transform.localPosition = Vector3.Lerp(targetPos, startPos, (endTime - Time.time) / _duration);
            yield return null;
        }
        transform.localPosition = targetPos;
    }
}
