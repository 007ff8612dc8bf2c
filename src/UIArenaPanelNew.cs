/*
 * Drives the lobby's arena panel. InitOnce, run at the start of ShowUI and guarded by m_inited,
 * finds child widgets by path, wires the buttons and creates the timer bar and title bar with this
 * panel's callbacks. UpdateUI shows either the deck-building section or the reset section,
 * depending on whether the user holds an arena ticket. It runs again on show, on ManagedRefresh
 * and after network calls that change the arena state. Every way out goes through HideProcess,
 * which hides the panel and tells LobbyController whether to restore the default lobby and what to
 * open next.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TBL.ClientTable;
using TBL.RewardTable;
using JetBrains.Annotations;

public class UIArenaPanelNew : UIPanelBase
{
    /// <summary>
    /// Keeps InitOnce to a single run, so listeners are not added twice when ShowUI repeats.
    /// </summary>
    bool m_inited = false;
    GameObject m_BuildNewDeck;
    GameObject m_Reset;
    Text m_Reset_TitleText;
    Text m_Reset_ArenaWinCount;

    UISoulzButton m_btnDeckBuild;

    public override void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        m_btnDeckBuild = transform.FindChild<UISoulzButton>("BuildNewDeck/Build_button/btn_Area");
        m_btnDeckBuild.onClick.AddListener(OnClick_BuildNewArenaDeck);

        m_BuildNewDeck = transform.Find("BuildNewDeck").gameObject;
        m_Reset = transform.Find("Reset").gameObject;

        // Reset
        m_Reset_TitleText = transform.FindChild<Text>("Reset/Title_text");
        GameUtil.SetDisableUITextLocalize(m_Reset_TitleText.gameObject);

        m_Reset_ArenaWinCount = transform.FindChild<Text>("Reset/ArenaWinCount (1)");
        // Cleared here; UpdateUI fills it only while no ticket is held.
        m_Reset_ArenaWinCount.text = string.Empty;

        CreateTimerBar().InitOnce(OnChanged_ResetTimer, OnComplete_ResetTimer, OnClick_ResetTimer);
        CreateTitleTop().InitOnce(OnClick_TopTitle_Exit, OnClick_TopTitle_Back, PopUp_SoulCashPanel, PopUp_HelpPanel);

        transform.FindChild<UISoulzButton>("ArenaReward_button/btnArea").onClick.AddListener(OnClick_ArenaReward);
        // The list component rebuilds its rows each time its object is enabled.
        transform.Find("ArenaReward_List").gameObject.AddComponent<UIArenaReward_List>();

        var btn_select = transform.FindChild<UISoulzButton>("Select_button/btnArea");
        btn_select.onClick.AddListener(OnClick_ModeSelect);

        m_inited = true;
    }

    private void OnClick_ModeSelect()
    {
        UIManager.Instance.ShowUI_N<UIPopUp_ArenaModeSelect>();
    }

    private void OnClick_ArenaReward()
    {
        var is_reward_active = transform.Find("ArenaReward_List").gameObject.activeSelf;

        // Cancels any pending auto-hide first, so a timer from an earlier opening cannot close a
        // freshly reopened list early.
        CancelInvoke("HideReward");

        if (is_reward_active)
        {
            transform.Find("ArenaReward_List").gameObject.SetActive(false);
        }
        else
        {
            var reward_table = TBL.Container<DefineManager, Define, string>.map["1"];
            transform.Find("ArenaReward_List").gameObject.SetActive(true);
            // Invoke calls the method by name, so renaming HideReward breaks the auto-hide without
            // a compile error; the delay in seconds comes from the define table.
            Invoke("HideReward", reward_table.WinQuestRewardDuration);
        }

    }

    void HideReward()
    {
        transform.Find("ArenaReward_List").gameObject.SetActive(false);
    }


    #region Util

    public static void ShowUIHelper()
    {
        LobbyController.Instance.HideLobbyDefaultPanel();
        UIManager.Instance.ShowUI_N<UIArenaPanelNew>();
    }
    #endregion


    #region UIBase
    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);
        UpdateUI();
    }
    public override void ShowUI_PostProcess()
    {
        // If the arena tutorial is cleared, tutorials are checked at once; otherwise they are
        // checked only after InitArena finishes, and only when the arena can be reset.
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIArenaPanel_DeckBuild, m_btnDeckBuild);
        if (TutorialManager.Instance.IsClearTutorial_Arena())
            TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyArenaPanel);
        else
        {
            if (SoulzData.canResetArena())
                Net.Instance.InitArena(false, false, () => { TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyArenaPanel); });
        }
    }
    #endregion

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        UpdateUI();
    }

    public void UpdateUI()
    {
        // The mode selector shows only when that content is unlocked and no ticket is held.
        transform.Find("Select_button").gameObject.SetActive(!ContentsManager.Instance.IsLocked(eTitleMenuID.Popup_ArenaModeSelect) && !SoulzData.HasArenaTicket());
        // An arena_pick_type of 1 selects one string-table ID; any other value selects the other.
        var current_mode = SoulzData.mainData.t_user.arena_pick_type == 1 ? 1100000895 : 1100000894;
        transform.FindChild<Text>("Select_button/NameTag/Text").text = TableUtil.GetString(current_mode);

        if (!SoulzData.HasArenaTicket())
        {
            m_BuildNewDeck.SetActive(false);
            m_Reset.SetActive(true);

            m_Reset_ArenaWinCount.text = SoulzData.mainData.t_user.arena_ticket_win.ToString();
        }
        else
        {
            m_BuildNewDeck.SetActive(true);
            m_Reset.SetActive(false);
        }

        m_TimerBarPanel.SetData(eTitleMenuID.Arena, SoulzData.mainData.t_user.arena_reset_time);
        m_TitleTopPanel.SetData(eTitleMenuID.Arena);
    }

    void OnChanged_ResetTimer(double _remain_time)
    {
        var resetTimeInfo = Util.ConvertSecondTimeToString(_remain_time);
        if (m_Reset_TitleText != null)
        {
            m_Reset_TitleText.text = Util.Format(TableUtil.GetString(1100000806), resetTimeInfo);
        }
    }

    void OnComplete_ResetTimer()
    {
        m_TimerBarPanel.SetActiveManualReset(true);
    }

    void OnClick_ResetTimer(double _remain_seconds)
    {
        // Three cases: if the timer has elapsed, the arena is reinitialised and the UI refreshed;
        // if a ticket is held, only a message is logged; otherwise a purchase prompt opens.
        if (0 >= _remain_seconds)
        {
            Net.Instance.InitArena(false, false, () =>
            {
                UpdateUI();
            });
        }
        else if (SoulzData.HasArenaTicket())
        {
            UIManager.Instance.LogSystemMsg(TableUtil.GetString(1100000809));
        }
        else
        {
            UIPopUp_AskPanel_General popup = null;
            var ask_type = GameUtil.ArenaResetPopupProcess(_remain_seconds, PopUp_SoulCashPanel, () =>
            {
                LobbyArrowManager.Instance.OnSuccessArenaResetTimer();
                UpdateUI();
            }, out popup);

            if (null != popup)
            {
                var hd = SoulzData.GetHotTime(DefineValue.HotTime.ARENA_COST);
                // Hot time is checked once here, and the captured hd is reused each time the popup
                // recomputes its prices.
                bool isHottime = hd == null ? false : true;

                // The popup calls this to refresh its prices through the ref parameters. The
                // source of the time price depends on ask_type, while the stone price always comes
                // from the timer bar's remaining time.
                popup.UpdateSoulTimePrice((ref double _price_soul_time, ref int _price_soul_stone) =>
                {
                    if (ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime)
                    {
                        m_TimerBarPanel.GetRemainTimeListener().UpdateProcess();
                        _price_soul_time = m_TimerBarPanel.GetRemainTimeListener().GetCurrentRemainTime();
                    }
                    else if (ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime)
                    {
                        SoulTimeBaseListener.Instance.UpdateProcess();
                        _price_soul_time = SoulTimeBaseListener.Instance.GetChargedTotalSeconds();
                    }

                    _price_soul_stone = GameUtil.SoulTimeSecond_To_SoulStone(m_TimerBarPanel.GetRemainTimeListener().GetCurrentRemainTime());
                    if (isHottime)
                    {
                        // Scales by the hot-time percentage: 30 stones with application_figures 20
                        // gives round(30*120/100), so 36.
                        _price_soul_stone = (int)Math.Round((_price_soul_stone * (100 + hd.application_figures) / 100f));
                    }
                });
                popup.setHottimeButton(isHottime);
            }
        }
    }


    [UsedImplicitly]
    void HideProcess(bool _activeLobbyDefault, eArenaPanelCloseOption _close_option)
    {
        // Hides the panel first, then lets LobbyController restore the lobby or open the next
        // screen according to _close_option.
        HideUISelf();
        LobbyController.Instance.OnHide_UIArenaPanel(_activeLobbyDefault, _close_option);
    }

    public override void HideUI()
    {
        // Arena notifications are cleared before the base hide runs.
        NotifyManager.Instance.RemoveNotifyArena();
        base.HideUI();
    }

    #region InputEffect

    public override void OnEscapeKeyPress()
    {
        // Escape, exit and back all ignore input during an input delay, then close back to the
        // default lobby.
        if (InputDelayManager.Instance.HasDelay())
        {
            return;
        }
        HideProcess(true, eArenaPanelCloseOption.None);
    }

    void OnClick_TopTitle_Exit()
    {
        if (InputDelayManager.Instance.HasDelay())
        {
            return;
        }
        HideProcess(true, eArenaPanelCloseOption.None);

    }
    void OnClick_TopTitle_Back()
    {
        if (InputDelayManager.Instance.HasDelay())
        {
            return;
        }
        HideProcess(true, eArenaPanelCloseOption.None);
    }

    void OnClick_BuildNewArenaDeck()
    {
        // There is no input-delay check here; the default lobby stays hidden, and the close option
        // asks the controller for the card-pick popup.
        HideProcess(false, eArenaPanelCloseOption.Popup_PickCardsNew);
    }

    #endregion
}
