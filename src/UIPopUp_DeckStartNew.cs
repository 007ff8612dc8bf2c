/*
 * Drives the arena deck popup. InitOnce wires the buttons, caches the text fields and builds the
 * timer and title bars, and it runs only once. ShowUI then fills up to seven deck slots from the
 * arena deck list, the win and ticket counts and the reset timer bar. The reset timer callbacks
 * switch between a countdown text and a new-pick-ready marker. A reset click either re-initialises
 * the arena at once or opens a priced ask panel. The start button connects to the arena battle
 * server behind a processing flag that ShowUI clears and SetInitArenaProcessing sets from outside.
 */
using static Net;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.ClientTable;

public class UIPopUp_DeckStartNew : UIPopupBase
{
    /// <summary>
    /// Set at the end of InitOnce. ShowUI calls InitOnce on every show, so without this flag every
    /// show would add duplicate click listeners and another RemainTimeListener component.
    /// </summary>
    bool m_inited = false;
    /// <summary>
    /// Slot parents, indexed by deck position 0 to 6, filled once in InitOnce.
    /// </summary>
    List<Transform> m_DeckCardRoot_List = new List<Transform>();
    /// <summary>
    /// Card UI objects currently shown. They are destroyed and the list is cleared on each reload
    /// and in HideUI.
    /// </summary>
    List<UICardBase_N> m_DeckCardList = new List<UICardBase_N>();
    Text m_ArenaWinCount;
    Text m_ArenaTicketCount;
    Text m_ArenaResetTime;
    GameObject m_NewPickReady;
    private GameObject m_btnStartRoot;
    private GameObject m_btnNoEnterRoot;
    UISoulzButton m_btnStart;
    Text m_startLeftTime;
    RemainTimeListener m_TimeListener;

	public override void InitOnce()
    {
        if (m_inited)
            return;

        m_TimeListener = gameObject.AddComponent<RemainTimeListener>();

        // 진입제한 버튼
        m_btnNoEnterRoot = transform.Find("DeckBuild_comp/NoEnter_button").gameObject;
        var btnNoEnter = m_btnNoEnterRoot.transform.FindChild<UISoulzButton>("btn_Area");
        btnNoEnter.onClick.AddListener(OnClick_NoEnter);

        // 시작버튼
        m_btnStartRoot = transform.Find("DeckBuild_comp/Start_button").gameObject;
        m_btnStart = m_btnStartRoot.transform.FindChild<UISoulzButton>("btn_Area");
        m_btnStart.onClick.AddListener(OnClick_Start);
        m_startLeftTime = m_btnStartRoot.transform.FindChild<Text>("Left_text");

        // 상금버튼
        var elems = transform.Find("ArenaReward_button").FindChild<UISoulzButton>("btnArea");
        elems.onClick.AddListener(OnClick_ArenaReward);
        transform.Find("ArenaReward_List").gameObject.AddComponent<UIArenaReward_List>();

        // 모드 선택 버튼
        var btnMode = transform.Find("Select_button").FindChild<UISoulzButton>("btnArea");
        btnMode.onClick.AddListener(OnClick_ModeSelect);

        // 카드그룹 로드
        var selectedCards = transform.FindChild<Transform>("DeckBuild_comp/SelectedCard/SelectedCards_grid");
        // Looks up the children "CardRoot (1)" to "CardRoot (7)". ReloadDeckCards uses the same
        // bound of seven, so both places must change together.
        for (int n = 0; n < 7; ++n)
        {
            m_DeckCardRoot_List.Add(selectedCards.FindChild<Transform>(Util.Format("CardRoot ({0})", n + 1)));
        }

        // 우측 정보판
        m_ArenaWinCount = transform.FindChild<Text>("DeckBuild_comp/SelectedCard/Text_comp/ArenaWinCount");
        m_ArenaWinCount.text = "0";
        m_ArenaTicketCount = transform.FindChild<Text>("DeckBuild_comp/SelectedCard/Text_comp/ArenaTicketCount");
        m_ArenaTicketCount.text = string.Empty;
        m_ArenaResetTime = transform.FindChild<Text>("DeckBuild_comp/SelectedCard/Text_comp/ArenaResetTime");
        m_ArenaResetTime.text = string.Empty;
        m_ArenaResetTime.gameObject.SetActive(true);
        m_NewPickReady = transform.FindChild<Transform>("DeckBuild_comp/SelectedCard/Text_comp/NewPickReady").gameObject;
        m_NewPickReady.SetActive(false);

        // The timer bar reports remaining seconds on each change, calls back once on completion,
        // and passes a value when clicked. These calls go to the three reset-timer handlers below.
        CreateTimerBar().InitOnce(
            (double _seconds) => { OnChanged_ResetTimer(_seconds); },
            () => { OnComplete_ResetTimer(); },
            (double _price) => { OnClick_ResetTimer(_price); }
        );
        CreateTitleTop().InitOnce(OnClick_Close, OnClick_Close, PopUp_SoulCashPanel, PopUp_HelpPanel);
        m_inited = true;
    }

    private void OnClick_ModeSelect()
    {
        UIManager.Instance.ShowUI_N<UIPopUp_ArenaModeSelect>();
    }

    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI_N<UIPopUp_DeckStartNew>();
    }

    public override void ShowUI(params object[] _params)
	{
		InitOnce ();

		base.ShowUI ();

		// 신규튜토리얼 2017-11-02
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIArenaDeckPanel_Start, m_btnStart);
		TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyArenaDeckPanel);
        // Clears the start guard each time the panel is shown, so a value left from an earlier
        // connect attempt does not block the start button.
        m_isInitArenaProcessing = false;

		ReloadDeckCards ();
		
		m_ArenaWinCount.text = SoulzData.mainData.t_user.arena_ticket_win.ToString ();
		// The maximum is fixed at five for display only; three tickets show as "3/5".
		int maxCount = 5;
		string count = string.Format ("{0}/{1}", SoulzData.mainData.t_user.arena_ticket, maxCount);
		m_ArenaTicketCount.text = count;

        m_TitleTopPanel.SetData(eTitleMenuID.Arena);

        UpdateUI_TimeBar();
		
		// 제한시간 체크
		CheckArenaTime();
	}

	/// <summary>
	/// Destroys the current cards, then creates at most seven new ones, taking min(7,
	/// pickArray.Count). For example, four picks fill slots 0 to 3 and leave slots 4 to 6 empty.
	/// </summary>
	private void ReloadDeckCards()
	{
		// 현재 보여지는 카드 삭제
		SoulzUnityExtention.ClearAndDestroy<UICardBase_N>(m_DeckCardList);

		// 덱에 넣어놓은 카드 보여줌
		var pickArray = SoulzData.GetArenaDeckCardList ();
		for (int n = 0; n < 7; ++n) {
			if (n >= pickArray.Count)
				break;

			var data = pickArray [n];
			var uiCard = SoulzFactory.Instance.CreateUICard_Nx2 (m_DeckCardRoot_List [n], data);
			uiCard.m_clickData = OnClick_UICard_Deck;
			uiCard.gameObject.SetActive (true);
			m_DeckCardList.Add (uiCard);
		}
        // 모드 선택표시를 할지 여부
        bool modeSelect = !ContentsManager.Instance.IsLocked(eTitleMenuID.Popup_ArenaModeSelect);
        transform.Find("Select_button").gameObject.SetActive(modeSelect);

        // Picks the label string id by pick type: LIGHT selects 1100000895 and any other type
        // selects 1100000894.
        int modeTid = SoulzData.mainData.t_user.arena_pick_type != BattleNetType.eArenaPickType.LIGHT ? 1100000894 : 1100000895;
        transform.FindChild<Text>("Select_button/NameTag/Text").text = TableUtil.GetString(modeTid);
    }

    /// <summary>
    /// Rebuilds only the deck cards and mode button; the counts and the timer bar are left as they
    /// were.
    /// </summary>
    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        ReloadDeckCards();
    }

    /// <summary>
    /// Always shows the start button, hides the no-entry button and clears the left-time text.
    /// </summary>
    private void CheckArenaTime()
    {
		m_btnStartRoot.SetActive (true);
		m_btnNoEnterRoot.SetActive (false);
		m_startLeftTime.text = string.Empty;
    }

	/// <summary>
	/// Fills the table format string 1100000887 with the remaining time converted to text.
	/// </summary>
	void OnTime_Changed(double remain_total_seconds)
	{
		m_startLeftTime.text = string.Format(TableUtil.GetString(1100000887), Util.ConvertSecondTimeToString(remain_total_seconds));
	}

    private void UpdateUI_TimeBar()
    {
        m_TimerBarPanel.SetData(eTitleMenuID.Arena, SoulzData.mainData.t_user.arena_reset_time);
    }


    void OnClick_UICard_Deck(int _tid, CardData _data)
    {
        UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.DeckPanel, _tid, _data);
    }

    /// <summary>
    /// Writes the countdown on every tick. If the ready marker is showing from an earlier
    /// completion, it switches back to the countdown, as happens after a reset restarts the timer.
    /// </summary>
    void OnChanged_ResetTimer(double _remain_total_seconds)
    {
        m_ArenaResetTime.text = Util.ConvertSecondTimeToDigitString(_remain_total_seconds);

        if (m_NewPickReady.activeSelf)
        {
            m_ArenaResetTime.gameObject.SetActive(true);
            m_NewPickReady.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When the countdown finishes, the countdown text is replaced by the ready marker and the
    /// timer bar's manual reset is enabled.
    /// </summary>
    void OnComplete_ResetTimer()
    {
        m_ArenaResetTime.gameObject.SetActive(false);
        m_NewPickReady.gameObject.SetActive(true);

        m_TimerBarPanel.SetActiveManualReset(true);
    }

    void OnClick_ResetTimer(double _remain_seconds)
    {
        // No remaining time means the reset needs no purchase, so InitArena is requested directly.
        // Otherwise the helper picks the ask type and may return a panel to price.
        if (_remain_seconds <= 0)
        {
            Net.Instance.InitArena(false, false, 
                () =>
                {
                    OnSuccessArenaResetTimer();
                });
        }
        else
        {
            UIPopUp_AskPanel_General.eOpenType askType =
                GameUtil.ArenaResetPopupProcess(_remain_seconds, __marketMenu => PopUp_SoulCashPanel(__marketMenu),
                        () => { OnSuccessArenaResetTimer(); },
                        out UIPopUp_AskPanel_General resultAsk);

            if (resultAsk != null)
            {
                Hottime hd = SoulzData.GetHotTime(DefineValue.HotTime.ARENA_COST);
                bool isHottime = hd == null ? false : true;

                // The ask panel calls this to recompute prices. The time price comes from the
                // timer bar's listener or from the global soul-time listener, depending on the ask
                // type. The stone price is always based on the timer bar's remaining time.
                resultAsk.UpdateSoulTimePrice(
                    (ref double _price_soul_time, ref int _price_soul_stone) =>
                    {
                        if (askType == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime)
                        {
                            m_TimerBarPanel.GetRemainTimeListener().UpdateProcess();
                            _price_soul_time = m_TimerBarPanel.GetRemainTimeListener().GetCurrentRemainTime();                            
                        }
                        else if (askType == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime)
                        {
                            SoulTimeBaseListener.Instance.UpdateProcess();
                            _price_soul_time = SoulTimeBaseListener.Instance.GetChargedTotalSeconds();
                        }

                        _price_soul_stone = GameUtil.SoulTimeSecond_To_SoulStone(m_TimerBarPanel.GetRemainTimeListener().GetCurrentRemainTime());

                        // Scales the price by the hot-time percentage and rounds it. A price of
                        // 100 with application_figures of -20 gives round(100*80/100.0)=80, and
                        // with 10 it gives 110.
                        if (isHottime) _price_soul_stone = (int)Math.Round(_price_soul_stone * (100 + hd.application_figures) / 100.0f);
                    });

                resultAsk.setHottimeButton(isHottime);
            }
        }
    }

    /// <summary>
    /// After a successful reset, a deck that is not ready closes this panel and passes
    /// Popup_ArenaPanelNew to the lobby controller. A ready deck only reloads the timer bar with
    /// the new reset time.
    /// </summary>
    void OnSuccessArenaResetTimer()
    {
        LobbyArrowManager.Instance.OnSuccessArenaResetTimer();

        if (!SoulzData.IsReadyArenaDeck())
        {
            HideProcess(false, eArenaPanelCloseOption.Popup_ArenaPanelNew);
        }
        else
        {
            UpdateUI_TimeBar();
        }
    }

    public override void HideUI()
    {
        NotifyManager.Instance.RemoveNotifyArena();

        // Cards are destroyed on hide so that hidden popups keep no card objects; the next ShowUI
        // builds them again.
        SoulzUnityExtention.ClearAndDestroy<UICardBase_N>(m_DeckCardList);

        base.HideUI();
    }

    /// <summary>
    /// Hides this popup first, then tells the lobby controller. Close and escape both pass true
    /// with option None.
    /// </summary>
    void HideProcess(bool _activeLobbyDefault, eArenaPanelCloseOption _close_option)
    {
        HideUISelf();

        LobbyController.Instance.OnHide_UIArenaPanel(_activeLobbyDefault, _close_option);
    }

    public override void OnEscapeKeyPress()
    {
        HideProcess(true, eArenaPanelCloseOption.None);
    }

    public void OnClick_Close()
    {
        HideProcess(true, eArenaPanelCloseOption.None);
    }

    private void OnClick_NoEnter()
    {
        UIPopUp_ArenaEnterGuide.ShowUIHelper();
    }

    private void OnClick_Start()
    {
        Connect_Arena_Process();
    }

    private void OnClick_ArenaReward()
    {
        bool active = transform.Find("ArenaReward_List").gameObject.activeSelf;
        // Cancels any pending auto-hide so a timer from an earlier open cannot close a list that
        // was reopened.
        CancelInvoke("HideReward");

        if (active)
        {
            transform.Find("ArenaReward_List").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("ArenaReward_List").gameObject.SetActive(true);
            // 시간이 있으면 자동으로 숨김
            Invoke("HideReward", TableUtil.Define.WinQuestRewardDuration);
        }
    }

    void HideReward()
    {
        transform.Find("ArenaReward_List").gameObject.SetActive(false);
    }

    private bool m_isInitArenaProcessing = false;
    private void Connect_Arena_Process()
    {
        // Does nothing while a connect is marked in progress. This flag is only set through
        // SetInitArenaProcessing and is cleared by ShowUI.
        if (m_isInitArenaProcessing)
        {
            return;
        }

        // Cancelling the wait panel sends a battle logout, disconnects and hides the wait panel.
        UIBattleWaitPanel.ShowUIHelper(BattleNetMode.arena, () =>
        {
            BattleNet.Instance.Send(BattleNetPacketSend.BattleLogout);
            BattleNet.Instance.Disconnect();
            UIBattleWaitPanel.HideUIHelper();
        });

        // The error callback only hides the wait panel; success handling is outside this method.
        BattleNet.Instance.ConnectArena(
           (int _server_error_code) =>
           {
               UIBattleWaitPanel.HideUIHelper();
           });
    }

    /// <summary>
    /// Lets other code mark an arena connect as in progress, so repeated start clicks are ignored
    /// until the next ShowUI.
    /// </summary>
    public void SetInitArenaProcessing(bool _processing)
    {
        m_isInitArenaProcessing = _processing;
    }
}
