/*
 * Initialises a troop pawn: it stores its union and job ids and caches the root animator. When a
 * Static child exists, the pawn starts on that mesh. It also adds tint control and an
 * InvisibleAniCheat on the first child renderer.
 */
using System;
using UnityEngine;

[Serializable]
public class PawnTroop : PawnTroopBase
{
    protected int m_unionTid;
    protected eJobClass m_jobClass;

    public virtual void InitOnce(int _unionTid, eJobClass _jobClass)
    {
        m_unionTid = _unionTid;
        m_jobClass = _jobClass;

        m_animatorMain = transform.Find("root").GetComponent<Animator>();

        origin_skin = m_animatorMain.gameObject;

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

        // The cheat component is added only while the field is null, so reinitialising the same
        // object keeps a single one; with no renderer the field stays null.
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
}
