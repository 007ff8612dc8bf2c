/*
 * Runs the lobby's bottom HUD. It shows the gold and stone counts, a switchable extra currency,
 * user info, a soul timer, a collapsible left quick menu (Hive grid, chat, event, hot deal,
 * play-games) and a daily win-quest widget. InitOnce finds every child by hierarchy path and wires
 * the button listeners once, guarded by m_Inited. ShowUI calls InitOnce, refreshes the hot-time
 * and limited-shop markers, then runs UpdateUI, which ManagedRefresh and TitleTopRefresh also call
 * to re-read SoulzData and table rows. A RemainTimeListener counts down to the next daily reset
 * and rearms itself when it completes. Shop buttons funnel into ShowCashShop_Process, which hides
 * the lobby default panel until the shop closes.
 */
using hive;
using System;
using System.Collections.Generic;
using TBL;
using TBL.ClientTable;
using TBL.DataTable;
using TBL.RewardTable;
using UnityEngine;
using UnityEngine.UI;
using Define = TBL.ClientTable.Define;

/// <summary>
/// Every child lookup below uses a fixed path inside the panel prefab, so renaming or moving a
/// child in the prefab requires updating the matching string here.
/// </summary>
public class UILobbyBottomPanel : UIPanelBase
{
	JMSpinCoinSprite		m_soulGold_icon;
	JMSpinCoinSprite		m_soulStone_icon;

	Text				m_SoulStone_text;
	Text				m_SoulGold_text;

    GameObject          m_HiveButtonRoot;
	GameObject			m_HiveGrid;
	List<TweenMain>		m_HiveGridTweenList = new List<TweenMain>();

    GameObject          m_PgsButtonRoot;

	UIUserInfo			m_uiUserInfo;
	UISoulTimeBase		m_uiSoulTimeBase;

	/// <summary>
	/// Created empty with the panel; InitOnce fills in its root, icons, menu entries and value
	/// labels before any method on it is used.
	/// </summary>
	UIEtcCurrency	m_etcCurrency = new UIEtcCurrency();

	/// <summary>
	/// Menu title row cached by ShowUI; UpdateUI syncs the extra-currency selection only when this
	/// is non-null.
	/// </summary>
	MenuTitle			m_tblTitleMenuLobby;

	GameObject			m_redDotQuickMenuBtn;

    RemainTimeListener  m_RemainTimeListener;
	/// <summary>
	/// Absolute daily reset moment in seconds on the same basis as the converted server time. It is
	/// kept so OnRemainTimer_Complete can make sure each new target lies strictly after the
	/// previous one.
	/// </summary>
	int					m_resetTargetSeconds;
	/// <summary>
	/// Labels rewritten on every countdown tick; InitOnce registers only the win-quest wait label.
	/// </summary>
	List<Text>			remainTimes = new List<Text>();

	GameObject			m_winQuest;
	GameObject			m_eventBtnRoot;
	GameObject			m_eventHandGuide;
	GameObject			m_chatBtnRoot;

	List<UnityEngine.UI.TweenMain> m_PgsGridTweenList = new List<UnityEngine.UI.TweenMain>();

	/// <summary>
	/// InitOnce adds components, button listeners and arrow registrations. Running it twice would
	/// add duplicates, and each click would then fire its handler more than once. This flag is set
	/// only at the very end of InitOnce.
	/// </summary>
	bool	m_Inited		= false;

	public override void  InitOnce()
	{

		if ( m_Inited == true )
			return;

		// Transform.Find returns null for a missing path, so reading .gameObject would throw here.
		// The soul timer's buy action is routed back into this panel's shop flow.
		m_uiSoulTimeBase = transform.Find("UISoulTimer").gameObject.AddComponent<UISoulTimeBase>();
		m_uiSoulTimeBase.InitOnce(OnClick_BuySoulTimeBase);

		m_soulGold_icon = SoulzUnityExtention.FindChild<JMSpinCoinSprite>(transform, "SoulGold/SoulGold_icon");

		m_soulGold_icon.Init();

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "SoulGold/btn_Area").onClick.AddListener(OnClick_SoulGold);
		m_SoulGold_text		= SoulzUnityExtention.FindChild<Text>(transform, "SoulGold/SoulGold_num");

		m_soulStone_icon = SoulzUnityExtention.FindChild<JMSpinCoinSprite>(transform, "SoulStone/SoulStone_icon");

		m_soulStone_icon.Init();

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "SoulStone/btn_Area").onClick.AddListener(OnClick_SoulStone);
		m_SoulStone_text	= SoulzUnityExtention.FindChild<Text>(transform, "SoulStone/SoulStone_num");

		// "N0" formats with group separators and no decimals; for example, 1234567 shows as
		// "1,234,567" under an English culture. UpdateUI rewrites these same labels on every
		// refresh.
		m_SoulGold_text.text 	= UIManager.Instance.m_show_soul_gold.ToString("N0");
		m_SoulStone_text.text	= UIManager.Instance.m_show_soul_stone.ToString("N0");

		m_uiUserInfo = transform.Find("UserInfo").gameObject.AddComponent<UIUserInfo>();

		m_uiUserInfo.InitOnce();

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Fold_button/btnArena").onClick.AddListener(OnClick_QuickMenuFold);

		m_HiveButtonRoot = transform.Find("UIQMenuBar_Left/Hive_button").gameObject;


		// The outer Hive button opens the grid (fold = false), and the fold button inside the grid
		// closes it.
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/Hive_button/btnArea").onClick.AddListener(() => OnClick_Fold_Hive(false));
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/HiveGrid/Fold_button/btn_Area").onClick.AddListener(()=> OnClick_Fold_Hive(true));

		m_HiveGrid = transform.Find("UIQMenuBar_Left/HiveGrid").gameObject;

		// The grid starts collapsed, so the Hive button is the visible entry point until it is
		// pressed.
		m_HiveGrid.SetActive(false);

        // Passing true includes inactive children, which matters because the grid was deactivated
        // just above.
        m_HiveGrid.GetComponentsInChildren<TweenMain>(true, m_HiveGridTweenList);

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/HiveGrid/Buttons/Forum/btnArea").onClick.AddListener(() => OnClick_HiveMenu(eHiveMenu.Forum));
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/HiveGrid/Buttons/Notification/btnArea").onClick.AddListener(() => OnClick_HiveMenu(eHiveMenu.Notice));
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/HiveGrid/Buttons/Message/btnArea").onClick.AddListener(()=>OnClick_HiveMenu(eHiveMenu.Message));
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/HiveGrid/Buttons/Help_button/btnArea").onClick.AddListener(()=>OnClick_HiveMenu(eHiveMenu.Help));

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/Days14_button/btnArea").onClick.AddListener(()=>
		{
			UIPopUp_14DaysPack.ShowUIHelper(85);
		});
        
        m_chatBtnRoot = transform.Find("UIQMenuBar_Left/Chat_button").gameObject;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/Chat_button/btnArea").onClick.AddListener(() =>
        {
            // The chat popup is reused if it already exists; otherwise it is shown and fetched
            // again. The second null check covers the case where it still could not be obtained.
            var __chatPanel = UIManager.Instance.GetUI_N<UIPopUp_Chat>();

            if (__chatPanel == null)
            {
                UIPopUp_Chat.ShowUIHelper();
                __chatPanel = UIManager.Instance.GetUI_N<UIPopUp_Chat>();
            }

            if (__chatPanel != null)
            {
                __chatPanel.ShowMainChat();
            }
        });

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/Event/btnArea").onClick.AddListener(() => {

            // Pending guide quests take priority and open the guide tab directly. Otherwise the
            // promotion news is attempted once per wasShownEvent flag, and the event panel opens
            // without waiting for the ping result.
            if (SoulzData.RemainGuideQuest() == true)
            {
                UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.GuideMission);
            }
            else
            {
                if (SoulzData.hiveData.wasShownEvent == false)
                {
                    Net.Instance.SendPingToSoulzServer((__successPing) => {
                        if (__successPing)
                        {
                            NewHiveManager.Instance.ShowPromotionNews(true, null);
                            // The flag is set only after a successful ping, so a failed ping lets
                            // the next click try the promotion news again.
                            SoulzData.hiveData.wasShownEvent = true;
                        }
                        else
                        {
                            UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
                        }
                    });
                }

                // Opens the hot-time tab when any hot time is active, and the daily-reward tab
                // otherwise.
                if (SoulzData.GetHotTime(DefineValue.HotTime.ANY) != null)
                    UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.HotTime);
                else
                    UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.DailyReward28);
            }
		});
	
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/HotDeal_button/btnArea").onClick.AddListener(OnClick_CashShop);

        m_PgsButtonRoot = transform.Find("UIQMenuBar_Left/PGS_button").gameObject;

        // The play-games button is shown, and its listener added, only in the editor or on
        // Android.
        if (EnablePlayGameService())
        {
            m_PgsButtonRoot.SetActive(true);

            SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIQMenuBar_Left/PGS_button/btnArea").onClick.AddListener(OnClick_PlayGameService);
        }
        else
        {
            m_PgsButtonRoot.SetActive(false);
        }

		// Each of the three extra currencies gets an icon in the SoulMedal strip, a row in
		// Etc_List and a value label in that row. Dictionary.Add throws on a repeated key, so each
		// currency is added once per dictionary. Medal is the starting type.
		m_etcCurrency.m_rootObject = transform.Find("Etc_List").gameObject;
		m_etcCurrency.m_type = eEtcCurrency.Medal;
		m_etcCurrency.m_valueIconDic = new Dictionary<eEtcCurrency, GameObject>();
		m_etcCurrency.m_valueIconDic.Add(eEtcCurrency.Essen, transform.Find("SoulMedal/Essence_icon").gameObject);
		m_etcCurrency.m_valueIconDic.Add(eEtcCurrency.HeroSoul, transform.Find("SoulMedal/HeroSoul_icon").gameObject);
		m_etcCurrency.m_valueIconDic.Add(eEtcCurrency.Medal, transform.Find("SoulMedal/SoulMedal_icon").gameObject);
		m_etcCurrency.m_value = SoulzUnityExtention.FindChild<Text>(transform, "SoulMedal/SoulMedal_num");
		m_etcCurrency.m_menuObjectDic = new Dictionary<eEtcCurrency, GameObject>();
		m_etcCurrency.m_menuObjectDic.Add(eEtcCurrency.Essen, transform.Find("Etc_List/Essence").gameObject);
		m_etcCurrency.m_menuObjectDic.Add(eEtcCurrency.HeroSoul, transform.Find("Etc_List/HeroSoul").gameObject);
		m_etcCurrency.m_menuObjectDic.Add(eEtcCurrency.Medal, transform.Find("Etc_List/SoulMedal").gameObject);
		m_etcCurrency.m_menuValueDic = new Dictionary<eEtcCurrency, Text>();
		m_etcCurrency.m_menuValueDic.Add(eEtcCurrency.Essen, SoulzUnityExtention.FindChild<Text>(transform, "Etc_List/Essence/Essence_num"));
		m_etcCurrency.m_menuValueDic.Add(eEtcCurrency.HeroSoul, SoulzUnityExtention.FindChild<Text>(transform, "Etc_List/HeroSoul/HeroSoul_num"));
		m_etcCurrency.m_menuValueDic.Add(eEtcCurrency.Medal, SoulzUnityExtention.FindChild<Text>(transform, "Etc_List/SoulMedal/SoulMedal_num"));

		// Tapping the strip opens the list, and tapping a row picks that currency. The list's own
		// background area passes eEtcCurrency.None.
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "SoulMedal/btn_Area").onClick.AddListener(m_etcCurrency.OnClick_Etc_Show);
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Etc_List/HeroSoul/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.HeroSoul); });
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Etc_List/SoulMedal/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.Medal); });
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Etc_List/Essence/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.Essen); });
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Etc_List/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.None); });

		m_redDotQuickMenuBtn = transform.Find("Fold_button/ArrowMarker").gameObject;

		// Markers are registered with LobbyArrowManager only once, because of the init guard. The
		// Hive button and Hive message markers also pass a Text that shows a count.
		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.quick_menu_btn, m_redDotQuickMenuBtn, null, null));

		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.event_panel, transform.Find("UIQMenuBar_Left/Event/ArrowMarker").gameObject, null, null));
        
		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.bottom_panel_hive_btn, transform.Find("UIQMenuBar_Left/Hive_button/ArrowMarker").gameObject, SoulzUnityExtention.FindChild<Text>(transform, "UIQMenuBar_Left/Hive_button/ArrowMarker/UIPart_PointMarker/Count_num"), null));
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.hiveMsg, transform.Find("UIQMenuBar_Left/HiveGrid/Buttons/Message/ArrowMarker").gameObject, SoulzUnityExtention.FindChild<Text>(transform, "UIQMenuBar_Left/HiveGrid/Buttons/Message/ArrowMarker/UIPart_PointMarker/Count_num"), null));
		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.hiveNewOrNotice, SoulzUnityExtention.FindChild<Transform>(transform, "UIQMenuBar_Left/HiveGrid/Buttons/Notification/ArrowMarker").gameObject, null, null));

        m_winQuest = transform.Find("Win_Quest").gameObject;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Win_Quest/btn_Arena").onClick.AddListener(OnWin_Quest);

        m_RemainTimeListener = gameObject.AddComponent<RemainTimeListener>();

		// Computes the next daily reset. ServerTime is in milliseconds, so it becomes a TimeSpan
		// and is shifted by UTC2KST. Then cur.Days + 1 whole days is the start of the following
		// day in that shifted time, which KST2UTC shifts back. For example, a shifted time of
		// 19000 days 5 hours gives 19001 days 0 hours before shifting back.
		var cur = Util.UTC2KST(TimeSpan.FromMilliseconds(SoulzData.ServerTime));
		var day = TimeSpan.FromDays(cur.Days + 1);
		var utc = Util.KST2UTC(day);

		// The listener is given the absolute reset moment in seconds. When it completes, the next
		// reset moment is computed and the listener is started again.
		m_resetTargetSeconds = (int) utc.TotalSeconds;
		m_RemainTimeListener.Init(OnRemainTimer_Changed, OnRemainTimer_Complete, m_resetTargetSeconds);

        remainTimes.Add(SoulzUnityExtention.FindChild<Text>(transform, "Win_Quest/Wait/LeftTime_num"));

		m_eventBtnRoot = transform.Find("UIQMenuBar_Left/Event").gameObject;
		m_eventHandGuide = transform.Find("UIQMenuBar_Left/Event/UIPart_HandGuide").gameObject;
		// Starts hidden; UpdateUI decides on each refresh whether the hand guide appears.
		m_eventHandGuide.SetActive(false);

		m_Inited	= true;
	}

	public Vector3 GetExpPotion()
	{
		// Gives the same world position that GetCurrencyIconPosition returns for PriceType.Exp.
		return transform.Find("UserInfo/UserGrade_icon").position;
	}

	public static void ShowUIHelper(bool _ShowUnlockedContentsMessage)
	{
		// The flag travels as the first params element and is read back by ShowUI.
		UIManager.Instance.ShowUI_N<UILobbyBottomPanel>(_ShowUnlockedContentsMessage);
	}

    GameObject hottime_obj = null;
    /// <summary>
    /// When the longest remaining hot time is zero or less, this destroys the event-button marker,
    /// hides the win-quest hot-time marker and returns. Otherwise the marker is created once under
    /// the Event button, and its AutoDestoryVariable lifetime is reset to the current remaining
    /// time on every call.
    /// </summary>
    public void ShowHotTimeEvent()
    {
        float remainTime = SoulzData.remainMaxHotTime();
        if(remainTime <= 0)
        {
            GameObject.Destroy(hottime_obj);

            GameObject hiddenHotTimeMarker = transform.Find("Win_Quest/Reward/RewardGrid/HotTime_marker").gameObject;
            hiddenHotTimeMarker.SetActive(false);

            return;
        }

        if (hottime_obj == null)
        {
            Transform ladderArrow = transform.Find("UIQMenuBar_Left/Event/HotTime_marker");
            hottime_obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UIPart_HotTime_marker");
            hottime_obj.transform.SetParent(ladderArrow, false);
            hottime_obj.AddComponent<AutoDestoryVariable>();
        }

        hottime_obj.GetComponent<AutoDestoryVariable>().fLife = remainTime;


        //배틀 승수 2배 

        Net.Hottime hotEvent =  SoulzData.GetHotTime(DefineValue.HotTime.WIN_QUEST_DOUBLE_RATE);
        // The win-quest marker appears only while the double-rate hot time exists. Its text is
        // application_figures followed by "%", so a value of 100 shows "100%".
        bool active = (hotEvent != null);

        GameObject HotTime_marker = transform.Find("Win_Quest/Reward/RewardGrid/HotTime_marker").gameObject;
        HotTime_marker.SetActive(active);

        if (hotEvent != null)
        {
            SoulzUnityExtention.FindChild<Text>(transform, "Win_Quest/Reward/RewardGrid/HotTime_marker/HotTime_text").text = hotEvent.application_figures + "%";
        }
    }


    public void ShowLimitCashShop()
    {
        // The hot-deal button is visible when at least one limited item still has a count above
        // zero and its cash-shop row has ListingType 6 or 7.
        bool hasList = SoulzData.limited_items.Exists((x) =>
        {
            if (x.count <= 0)
                return false;

            var shopData = Container<CashShopManager, CashShop, int>.GetData(x.soul_shop_tid);

            return (shopData.ListingType == 6 || shopData.ListingType == 7);
        });


        //UI의 최상위 게임 오브젝트가 켜진/꺼짐 상태임. 하위 객체인 배경 오브젝트 Active state 안걸려있음.
        var bgo = transform.Find("UIQMenuBar_Left/HotDeal_button").gameObject;
        bgo.SetActive(hasList);

    }

    void OnClick_CashShop()
    {
        // Opens the special tab only if a ListingType 6 item is in stock. Stock with only
        // ListingType 7 items still shows the button (see ShowLimitCashShop), but the click opens
        // the spot tab.
        bool hasList = SoulzData.limited_items.Exists((x) =>
        {
            if (x.count <= 0)
                return false;

            var shopData = Container<CashShopManager, CashShop, int>.GetData(x.soul_shop_tid);

            return (shopData.ListingType == 6);
        });


        if (hasList == true)
        {
            ShowCashShop_Process(eMarketMenu.Cash_Special);
        }
        else
        {
            ShowCashShop_Process(eMarketMenu.Cash_Spot);
        }
    }

	public override void  ShowUI(params object[] _params)
	{
		// Calling InitOnce here lets the first show build the panel; on later shows the guard
		// makes the call return at once.
		InitOnce();

		base.ShowUI();

        //이벤트 핫타임 미션
        ShowHotTimeEvent();

        //할인 이벤트 마킹 
        ShowLimitCashShop();



        // Defaults to true when no arguments are passed. A non-bool first argument makes the cast
        // throw InvalidCastException.
        bool __showUnlockedContentsMessage = true;
		if ( _params.Length > 0 )
		{
			__showUnlockedContentsMessage = (bool) _params[0];
		}

		// Collapses the extra-currency list each time the panel is shown.
		m_etcCurrency.HideUI();

		m_tblTitleMenuLobby = Container<MenuTitleManager, MenuTitle, int>.GetData(19);

		UpdateUI();
		

		if ( __showUnlockedContentsMessage )
		{
			// After the unlocked-content message, the guide-mission tab opens only if all of these
			// hold: no lobby tutorial started, the first-battle tutorial is cleared, guide quests
			// remain, and the guide-mission tutorial is not yet cleared.
			ContentsManager.Instance.ShowUnlockedContentsMessage(() =>
			{
				bool __activatedTutorial = TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.Lobby);

                if (__activatedTutorial == false &&
                    TutorialManager.Instance.IsClearTutorial_FirstBattle() &&
                    SoulzData.RemainGuideQuest() &&
                    TutorialManager.Instance.IsClearTutorial_GuideMission() == false)
                {
                    UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.GuideMission);
                }
			});
		}
	}

	public override void ManagedRefresh()  
	{
		UpdateUI();
	}

	public override void TitleTopRefresh()
	{
		UpdateUI();
	}

	public void UpdateUI()  
	{
		if ( ContentsManager.Instance.IsLocked(eTitleMenuID.Event) )
		{
			m_eventBtnRoot.SetActive(false);
		}
		else
		{
			m_eventBtnRoot.SetActive(true);

			// The hand guide points at the Event button only while the promotion has not been
			// shown, guide quests remain and the user has played at least two battles.
			if (SoulzData.hiveData.wasShownEvent == false
            && SoulzData.RemainGuideQuest()
            && SoulzData.mainData.t_user.battle_game_count >= 2)
			{
				m_eventHandGuide.SetActive(true);
			}
			else
			{
				m_eventHandGuide.SetActive(false);
			}
		}

        if(ContentsManager.Instance.IsLocked(eTitleMenuID.Chat))
        {
            m_chatBtnRoot.SetActive(false);
        }
        else
        {
            m_chatBtnRoot.SetActive(true);
        }

		m_uiSoulTimeBase.UpdateUI();
        m_uiUserInfo.UpdateUI(OnClick_UserName);

		m_SoulGold_text.text 	= UIManager.Instance.m_show_soul_gold.ToString("N0");
		m_SoulStone_text.text	= UIManager.Instance.m_show_soul_stone.ToString("N0");

		// SoulzMain keeps the chosen extra currency across panels. If nothing is stored yet
		// (None), the table's default is used; otherwise the value is taken from this panel's
		// current m_etcCurrency type. SetData then applies whichever value was stored.
		if ( m_tblTitleMenuLobby != null )
		{
			if ( SoulzMain.Instance.m_lastLobbyEtcCurrenty == eEtcCurrency.None )
			{
				SoulzMain.Instance.m_lastLobbyEtcCurrenty = m_tblTitleMenuLobby.GetEtcCurrency();
			}
			else
			{
				SoulzMain.Instance.m_lastLobbyEtcCurrenty = m_etcCurrency.m_type;
			}

			m_etcCurrency.SetData(SoulzMain.Instance.m_lastLobbyEtcCurrenty);
		}

        bool isLocked = ContentsManager.Instance.IsLocked(eTitleMenuID.WinQuest);

        if (isLocked)
        {
            m_winQuest.SetActive(false);
        }
        else
        {
            m_winQuest.SetActive(true);
        }

		// Wins earned today that have not yet been turned into rewards.
		int __winCount = SoulzData.mainData.t_user.daily_battle_win_count - SoulzData.mainData.t_user.daily_battle_win_reward;

		// Switches to the Wait state once rewarded wins reach WinMissionGetMax ×
		// WinMissionRequire. For example, with Require 3 and GetMax 2, the sixth rewarded win
		// shows Wait with the reset countdown.
		if ( SoulzData.mainData.t_user.daily_battle_win_reward  >= Container<InitDataManager, InitData, int>.map[1].WinMissionGetMax * Container<InitDataManager, InitData, int>.map[1].WinMissionRequire )
		{
			transform.Find("Win_Quest/Wait").gameObject.SetActive(true);
			transform.Find("Win_Quest/Progress").gameObject.SetActive(false);
			transform.Find("Win_Quest/Completed").gameObject.SetActive(false);
		}
		else
		{
			transform.Find("Win_Quest/Wait").gameObject.SetActive(false);
			transform.Find("Win_Quest/Progress").gameObject.SetActive(true);

			// Completed shows only when the unrewarded wins equal Require exactly. The three step
			// cells below are fixed to thresholds 1, 2 and 3.
			transform.Find("Win_Quest/Completed").gameObject.SetActive(__winCount == Container<InitDataManager, InitData, int>.map[1].WinMissionRequire);

			transform.Find("Win_Quest/Progress/ProgressFlow/UICell_WinQuest1/Completed").gameObject.SetActive(__winCount >= 1);
			transform.Find("Win_Quest/Progress/ProgressFlow/UICell_WinQuest2/Completed").gameObject.SetActive(__winCount >= 2);
			transform.Find("Win_Quest/Progress/ProgressFlow/UICell_WinQuest3/Completed").gameObject.SetActive(__winCount >= 3);

			transform.Find("Win_Quest/Progress/ProgressFlow/CompletedQuest/Completed").gameObject.SetActive(__winCount >= 3);
		}
		

		// The reward preview is chosen by the user's ladder_grade row in the WinQuest table, and
		// that row's basic box supplies the item slots.
		int __basicBoxID = Container<WinQuestManager, WinQuest, int>.map[SoulzData.mainData.t_user.ladder_grade].BasicBoxID;

		string __reward = TableUtil.GetString(Container<WinQuestManager, WinQuest, int>.map[SoulzData.mainData.t_user.ladder_grade].RewardStringID);

		SoulzUnityExtention.FindChild<Text>(transform, "Win_Quest/Reward/RewardGrid/Grade/Help_text").text = __reward;

		UseItem __box = Container<UseItemManager, UseItem, int>.map[__basicBoxID];

		// Box slots 1 to 3 map to Reward1 to Reward3. An item id of 0 hides the slot. Amounts show
		// as "min~max", so 5 and 10 display "5~10".
		for ( int i = 1; i <= 3; ++i )
		{
			var child = transform.Find( "Win_Quest/Reward/RewardGrid/Reward" + i );

			__box.GetInBox(i, out int __itemID, out int __min, out int __max);

			child.gameObject.SetActive( __itemID != 0 );

			if ( __itemID == 0 )
				continue;

			SoulzUnityExtention.FindChild<Image>( child, "Item_icon" ).sprite = AssetBundleManager.Instance.GetSprite( AtlasType.Item_Icon, SoulzData.GetMailIconPath( __itemID ) );

			SoulzUnityExtention.FindChild<Text>( child, "Amout_Num" ).text = __min.ToString() + '~' + __max.ToString();
		}

	}

	/// <summary>
	/// Handles three cases. When every reward for today is taken, it shows a system message with
	/// the time left until reset. When enough unrewarded wins exist, it requests the rewards from
	/// the server. Otherwise it toggles the reward preview.
	/// </summary>
	void OnWin_Quest()
    {
		int __winCount = SoulzData.mainData.t_user.daily_battle_win_count - SoulzData.mainData.t_user.daily_battle_win_reward;

		if ( SoulzData.mainData.t_user.daily_battle_win_reward >= Container<InitDataManager, InitData, int>.map[1].WinMissionGetMax * Container<InitDataManager, InitData, int>.map[1].WinMissionRequire )
		{
			string __remainTime	= Util.ConvertSecondTimeToString(m_RemainTimeListener.GetCurrentRemainTime());
			string __msg		= Util.Format(TableUtil.GetString(1200003278), new object[] { __remainTime });
			UIManager.Instance.LogSystemMsg( __msg );
		}
		else if ( __winCount >= Container<InitDataManager, InitData, int>.map[1].WinMissionRequire )
		{
			Net.Instance.BattleRewardsReq(null);
		}
		else
        {
			bool resultActive = transform.Find( "Win_Quest/Reward" ).gameObject.activeSelf;

			// Cancelling first stops a hide queued by an earlier open from closing a preview that
			// has just been reopened.
			CancelInvoke("HideReward");

			if (resultActive)
			{
				transform.Find("Win_Quest/Reward").gameObject.SetActive(false);
			}
			else
			{
				transform.Find("Win_Quest/Reward").gameObject.SetActive(true);
				// Invoke takes seconds, so the preview closes by itself after
				// WinQuestRewardDuration seconds unless it is toggled off first.
				Invoke("HideReward", Container<DefineManager, Define, string>.map["1"].WinQuestRewardDuration);
			}
        }
    }

	void HideReward()
	{
		transform.Find("Win_Quest/Reward").gameObject.SetActive(false);
	}

	public override bool CanEscapeKeyPress()
	{
		// Returning false together with the empty handler below means the Escape key does nothing
		// on this panel.
		return false;
	}

	public override void OnEscapeKeyPress()
	{
	}

	/// <summary>
	/// Returns the left menu to its collapsed layout. The play-games button is re-shown only where
	/// EnablePlayGameService allows it.
	/// </summary>
	void FoldLeftMenu_All()
	{
		m_HiveGrid.SetActive(false);

        m_HiveButtonRoot.gameObject.SetActive(true);

        if (EnablePlayGameService())
        {
            m_PgsButtonRoot.gameObject.SetActive(true);
        }
    }

	void OnClick_Fold_Hive(bool _fold)
	{
		if (LobbyController.Instance.EnableInput() == false)
			return;

		// Collapsing first means opening always starts from the same layout. Opening then
		// immediately runs the Notice menu, which pings and shows promotion news.
		FoldLeftMenu_All();

		if (_fold == false)
		{
			m_HiveGrid.SetActive(true);

			m_HiveButtonRoot.gameObject.SetActive(false);

            OnClick_HiveMenu(eHiveMenu.Notice);
		}
	}

	enum eHiveMenu
	{
		Notice,
		Forum,
		Message,
		Help
	}

	void OnClick_HiveMenu(eHiveMenu _menu)
	{
		if (LobbyController.Instance.EnableInput() == false)
			return;

		// Help skips the server ping. The other entries ping first and show the network-unstable
		// popup if the ping fails.
		if ( _menu == eHiveMenu.Help )
		{
			LobbyController.Instance.TryShowQuickMenu(eTitleMenuID.Help);
		}
		else
		{
            Net.Instance.SendPingToSoulzServer((__successPing) =>
            {
                if (__successPing == false)
                {
                    UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
                    return;
                }

                if (_menu == eHiveMenu.Notice)
                {
                    // The Hive news notification is cleared only when the promotion view reports
                    // success.
                    NewHiveManager.Instance.ShowPromotionNews(true, (success) => { if (success == true) { NotifyManager.Instance.RemoveNotify(eNotifyType.HiveNewsOrNotice); } });
                }
                else if (_menu == eHiveMenu.Forum)
                {
                    NewHiveManager.Instance.ShowCustomWebview("300002");
                }
                else if (_menu == eHiveMenu.Message)
                {
                    // Guest accounts get the ask panel instead of the message dialog.
                    if (SoulzData.hiveData.IsGuest())
                    {
                        UIPopUp_AskPanel_Hive.ShowUIHelper(null);
                    }
                    else
                    {
                        NewHiveManager.Instance.ShowHiveDialog(HiveDialogType.MESSAGE);
                    }
                }
            });			
		}
	}

    void OnClick_PlayGameService()
    {
		if (LobbyController.Instance.EnableInput() == false)
			return;

		if (EnablePlayGameService() == false)
        {
            return;
        }

        // The quest activity opens only after sign-in reports success.
        GooglePlayManager.getInstance().SignIn((__pgsLoginSuccess) =>
        {
            if (__pgsLoginSuccess == true)
            {
                GooglePlayManager.getInstance().ShowQuestActivity();
            }
        });
    }

	void OnClick_UserName()
    {
        UIPopUp_UserInfoNew.ShowUIHelper(SoulzData.mainData.t_user.user_uid, null);
    }

	void OnClick_QuickMenuFold()
	{
		// Clicks are ignored while the lobby is changing zone. This is the one handler here that
		// also checks LobbyController.Instance for null.
		if (LobbyController.Instance != null && LobbyController.Instance.IsChangingZone())
			return;

		// Acts as a toggle: it shows the quick menu when it is hidden and hides it when it is
		// active.
		if (UIManager.Instance.IsActiveUI<UIQMenuPanel>() == false)
			UIQMenuPanel.ShowUIHelper();
		else
			UIManager.Instance.HideUI_N<UIQMenuPanel>();
    }

    void OnClick_SoulGold()
    {
        ShowCashShop_Process(eMarketMenu.Cash_Price_Gold);
    }

    void OnClick_SoulStone()
    {
        ShowCashShop_Process(eMarketMenu.Cash_Price);
    }

	void OnClick_BuySoulTimeBase()
	{
		if (m_uiSoulTimeBase == null)
			return;

		// The soul timer decides the market menu and calls back into ShowCashShop_Process with it.
		m_uiSoulTimeBase.BuySoulTimeBase(ShowCashShop_Process);
	}

	void ShowCashShop_Process(eMarketMenu _marketMenu)
	{
		// A locked shop menu leaves the lobby untouched. Otherwise the lobby default panel is
		// hidden, and the last argument is a callback that shows it again with the current zone.
		if ( LobbyController.IsLockedSoulShop(_marketMenu) )
			return;

		LobbyController.Instance.HideLobbyDefaultPanel();

        UIPopUp_CashShop.ShowUIHelper(_marketMenu,
            true,
            false,
            ()=>
            {
                LobbyController.Instance.ShowLobbyDefaultPanelWithCurrentZone();
            });
	}

    bool EnablePlayGameService()
    {
        // True in the editor or on Android; both the button visibility and its click handler
        // depend on it.
        return (Application.isEditor || Application.platform == RuntimePlatform.Android);
    }

	bool EnableCurrentMission()
	{
		return !ContentsManager.Instance.IsLocked(eTitleMenuID.CurrentQuest);
	}

	void OnClick_GuideQuest()
	{
	}

	void OnRemainTimer_Changed( double remain_total_seconds )
	{
        foreach(var item in remainTimes)
        {
            // Every registered label gets the same formatted remaining time on each tick.
            item.text = Util.ConvertSecondTimeToString(remain_total_seconds);
        }
    }

	/// <summary>
	/// Recomputes the next reset in the same way as InitOnce. If that moment is not later than the
	/// previous target (for example, when completion fires while the converted server time is still
	/// in the old day), the target moves forward by exactly 86400 seconds, so the listener never
	/// restarts on a moment that has already passed.
	/// </summary>
	void OnRemainTimer_Complete()
	{
		var cur = Util.UTC2KST(TimeSpan.FromMilliseconds(SoulzData.ServerTime));
		int next = (int) Util.KST2UTC(TimeSpan.FromDays(cur.Days + 1)).TotalSeconds;
		if ( next <= m_resetTargetSeconds )
			next = m_resetTargetSeconds + (int) TimeSpan.FromDays(1).TotalSeconds;
		m_resetTargetSeconds = next;
		m_RemainTimeListener.Init(OnRemainTimer_Changed, OnRemainTimer_Complete, m_resetTargetSeconds);
	}

    /// <summary>
    /// Returns the world position of the gold icon, the stone icon or the user grade icon (for
    /// Exp). Any other type returns false and leaves _position unchanged.
    /// </summary>
    public override bool GetCurrencyIconPosition(PriceType _type, ref Vector3 _position)
    {
		if (_type == PriceType.Gold)
		{
			_position = m_soulGold_icon.transform.position;
			return true;
		}
		else if (_type == PriceType.Stone)
		{
			_position = m_soulStone_icon.transform.position;
			return true;
		}


		else if (_type == PriceType.Exp)
        {
            _position = transform.Find("UserInfo/UserGrade_icon").position;
            return true;
        }

        return false;
    }

    public void SetScale_QuickMenuBtn_RedDot(bool _isActive)
    {
        if (m_redDotQuickMenuBtn == null)
            return;

        // The red dot is hidden by shrinking it to 0.001 scale rather than deactivating it, so the
        // object stays active.
        if (_isActive)
            m_redDotQuickMenuBtn.transform.localScale = Vector3.one;
        else
            m_redDotQuickMenuBtn.transform.localScale = Vector3.one * 0.001f;
    }

    public bool IsNormalScale_QuickMenuBtn_RedDot()
    {
        if (m_redDotQuickMenuBtn == null)
            return false;

        // Reports true only at full scale; a missing marker counts as not shown.
        return (m_redDotQuickMenuBtn.transform.localScale.x >= 1.0f);
    }
}
