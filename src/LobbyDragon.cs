/*
 * Drives a lobby dragon's two Animators. The main one plays a landing chosen by the camera zone,
 * and the sub one plays a touch reaction when tapped while idle; each tap also logs a system
 * message built from the dragon's union. InitOnce must run before SetZone or OnClick, because it
 * caches both Animators and sets the TID used for the union lookup.
 */
using TBL;
using UnityEngine;
using StringTable = TBL.StringTable;

public class LobbyDragon : MonoBehaviour {
    public int TID;
    bool m_Inited = false;
    CameraZone m_zone;
    Animator m_ani_Main;
    Animator m_ani_Sub;
    InvisibleAniCheat m_InvisibleAniCheat;

    public void InitOnce(int tid) {
        if (m_Inited)
            return;

        TID = tid;
        m_ani_Main = GetComponent<Animator>();
        m_ani_Sub = GetComponent<JMAnimatorTrigger>().anim;

        if (m_InvisibleAniCheat == null) {
            // 카메라가 시야에서 벗어나있는 경우에도 애니메이션이 무한 플레이되는 버그 해결
            var renderer = GetComponentInChildren<Renderer>();
            if(renderer != null) {
                // The helper goes on the first child Renderer's object, not on the dragon, and is
                // pointed back at the dragon's transform.
                m_InvisibleAniCheat = renderer.gameObject.AddComponent<InvisibleAniCheat>();
                m_InvisibleAniCheat.SetTarget(transform);
            }            
        }

        m_Inited = true;
    }

    public void SetZone(CameraZone _zone) {
        m_zone = _zone;

        // All landing triggers are cleared on both Animators so a trigger left from an earlier
        // zone cannot fire. A zone other than Zone1 to Zone3 leaves the main Animator with no
        // trigger set.
        m_ani_Main.ResetTrigger("landing_A");
        m_ani_Main.ResetTrigger("landing_B");
        m_ani_Main.ResetTrigger("landing_C");

        m_ani_Sub.ResetTrigger("landing_A");
        m_ani_Sub.ResetTrigger("landing_B");
        m_ani_Sub.ResetTrigger("landing_C");

        if (m_zone == CameraZone.Zone1)
            m_ani_Main.SetTrigger("landing_A");
        else if (m_zone == CameraZone.Zone2)
            m_ani_Main.SetTrigger("landing_B");
        else if (m_zone == CameraZone.Zone3)
            m_ani_Main.SetTrigger("landing_C");
    }

    public void OnClick() {
        if (m_zone == CameraZone.Zone1) {
            // Touch triggers fire only from the zone's idle state on layer 0, so taps during a
            // reaction are ignored; the message below is logged on every tap.
            AnimatorStateInfo animatorStateInfo = m_ani_Sub.GetCurrentAnimatorStateInfo(0);
            if (animatorStateInfo.IsName("A_Idle") == true)
                m_ani_Sub.SetTrigger("touch_A");
        }
        else if (m_zone == CameraZone.Zone2) {
            AnimatorStateInfo animatorStateInfo = m_ani_Sub.GetCurrentAnimatorStateInfo(0);
            if (animatorStateInfo.IsName("B_Idle") == true)
                m_ani_Sub.SetTrigger("touch_B");
        }
        else if (m_zone == CameraZone.Zone3) {
            AnimatorStateInfo animatorStateInfo = m_ani_Sub.GetCurrentAnimatorStateInfo(0);
            if (animatorStateInfo.IsName("C_Idle") == true)
                m_ani_Sub.SetTrigger("touch_C");
        }

        // The Unions row keyed by TID supplies the union text that fills the format string fetched
        // by its numeric ID.
        string _msg = string.Format(TableUtil.GetString(1200003297), Container<StringTable.UnionsManager, StringTable.Unions, int>.map[TID].Union);
        UIManager.Instance.LogSystemMsg(_msg);
    }

	void OnEnable() {
        // m_ani_Main is set only by InitOnce, so an enable before initialisation does not replay a
        // landing.
        if (m_ani_Main != null) {
            SetZone(m_zone);
        }
    }
}
