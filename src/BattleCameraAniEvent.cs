/*
 * Handles battle camera animation events: it switches the camera's field of view, skips ahead in
 * the playing animation, and shows or hides battle HUD parts. Each Hide method hides one HUD part
 * at once and starts a timed coroutine that shows it again, keeping the handle in the matching
 * field. The Set methods and StopAll stop those coroutines so a pending restore cannot override a
 * state set explicitly. The All variants apply the three single-part methods with the same
 * argument.
 */
using UnityEngine;
using Edelweiss.Coroutine;

public class BattleCameraAniEvent : MonoBehaviour
{
    private SafeCoroutine m_HideStatusBars;
    private SafeCoroutine m_HideUIHudTextManager;
    private SafeCoroutine m_HideUIBattleHudNew;

    /// <summary>
    /// -1 means not yet captured; the first FOV call records the camera's current field of view
    /// here, and it is never overwritten afterwards.
    /// </summary>
    private float fov_org = -1;
    public void SetToOldFOV()
    {
        if(fov_org < 0)
        {
            fov_org = this.GetComponent<Camera>().fieldOfView;
        }
        // SetToOldFOV forces 34 while SetToNewFOV restores the value captured before the first
        // switch.
        this.GetComponent<Camera>().fieldOfView = 34;//original value;
    }

    public void SetToNewFOV()
    {
        if (fov_org < 0)
        {
            fov_org = this.GetComponent<Camera>().fieldOfView;
        }
        this.GetComponent<Camera>().fieldOfView = fov_org;
    }

    public void SetDOF_Focus(string _target)
    {
    }

    public void SkipAnimationEnd()
    {
        return;
    }

    /// <summary>
    /// 프레임 씹기
    /// </summary>
    /// <param name="_time"></param>
    public void SkipAnimation(float _time)
    {
        Animation ani_window = this.GetComponent<Animation>();

        // Only the first state found playing is advanced by _time seconds; the break leaves any
        // other playing states untouched.
        foreach (AnimationState state in ani_window)
        {
            if (ani_window.IsPlaying(state.name))
            {
                state.time += _time;
                break;
            }
        }
    }

    #region Setter
    /// <summary>
    /// Any positive _active shows the bars and zero or less hides them; a pending restore from
    /// HideStatusBars is stopped afterwards.
    /// </summary>
    public void SetActiveStatusBars(int _active)
    {
        if(null != BoardManager.Instance)
        {
            BoardManager.Instance.SetActiveStatusBars(_active > 0);
        }

        this.StopSafeCoroutine(this.m_HideStatusBars);
    }

    public void SetActiveUIHudTextManager(int _active)
    {
        if(null != UIHudTextManager.Instance)
        {
            UIHudTextManager.Instance.SetActiveTextManager(_active >0);
        }

        this.StopSafeCoroutine(this.m_HideUIHudTextManager);
    }
    public void SetActiveUIBattleHudNew(int _active)
    {
        UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
        if(null != hud )
        {
            // m_show is set together with the ShowUI or HideUI call so the flag matches the
            // visible state.
            hud.m_show = _active > 0;

            if (_active > 0)
            {
                hud.ShowUI();
            }
            else
            {
                hud.HideUI();
            }
        }

        this.StopSafeCoroutine(this.m_HideUIBattleHudNew);
    }
    public void SetActiveAllHud(int _active)
    {
        this.SetActiveStatusBars(_active);
        this.SetActiveUIHudTextManager(_active);
        this.SetActiveUIBattleHudNew(_active);
    }
    #endregion
    #region Hider
    public void HideStatusBars(float _sec)
    {
        if(null != BoardManager.Instance)
        {
            BoardManager.Instance.SetActiveStatusBars(false);
        }
        // The field is passed by ref, so the handle stored there is the one the setters and
        // StopAll hand to StopSafeCoroutine.
        this.WaitCoroutineUnique(ref this.m_HideStatusBars, _sec, () => {

            if (null != BoardManager.Instance)
            {
                BoardManager.Instance.SetActiveStatusBars(true);
            }
        });
    }

    public void HideUIHudTextManager(float _sec)
    {
        if(null != UIHudTextManager.Instance)
        {
            UIHudTextManager.Instance.SetActiveTextManager(false);
        }
        this.WaitCoroutineUnique(ref this.m_HideUIHudTextManager, _sec, () =>{

            if(null != UIHudTextManager.Instance)
            {
                UIHudTextManager.Instance.SetActiveTextManager(true);
            }
        });
    }

    public void HideUIBattleHudNew(float _sec)
    {
        UIBattleHudNew hud = UIManager.Instance.GetUI_N<UIBattleHudNew>();
        UIBattleClickEvent clickEvent = UIManager.Instance.GetUI_N<UIBattleClickEvent>();

        if (null != hud)
        {
            hud.m_show = false;
            hud.HideUI();
        }
        if(null != clickEvent)
        {
            clickEvent.m_show = false;
            clickEvent.HideUI();
        }
            // The lambda reuses the hud and clickEvent found at call time, not ones looked up when
            // the timer ends.
            this.WaitCoroutineUnique(ref this.m_HideUIBattleHudNew, _sec, () => {

            if(null != hud)
            {
                hud.m_show = true;
                hud.ShowUI();
            }

            if(null != clickEvent)
            {
                clickEvent.m_show = true;
                // clickEvent is marked shown but only redisplayed when a pawn is selected, because
                // its ShowUI takes that pawn.
                if (null != BattlenetController.Instance.m_selectedPawn)
                {
                    clickEvent.ShowUI(BattlenetController.Instance.m_selectedPawn);
                }
            }
        });
    }

    public void HideAllHud(float _sec)
    {
        this.HideStatusBars(_sec);
        this.HideUIHudTextManager(_sec);
        this.HideUIBattleHudNew(_sec);
    }
    #endregion

    #region Canceler
    public void StopAll()
    {
        this.StopSafeCoroutine(this.m_HideStatusBars);
        this.StopSafeCoroutine(this.m_HideUIHudTextManager);
        this.StopSafeCoroutine(this.m_HideUIBattleHudNew);
    }
    #endregion
}
