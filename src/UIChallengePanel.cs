/*
 * Drives the challenge popup: it splits challenge table rows into a basic list and a paged
 * challenge list, and lets the player switch tabs, pick a mission and start a single battle.
 * InitOnce must run first, and ShowUI calls it before anything else; it builds the tab buttons,
 * the grid and bridge components, both sorted lists and five hidden hand guides. ShowUI and
 * ManagedRefresh both go through UpdateUI, which deselects and then calls SetTab. SetTab works out
 * each mission's open state, drives the tutorial hand guides and guide text, and hands the same
 * list to the bridge and the grid. A mission click first selects the mission and then acts on a
 * repeated click, ending in the static Connect_Single_Process, which requests the battle and
 * closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengePanel : UIPopupBase
{
    /// <summary>
    /// Guards InitOnce so listeners, components and hand guides are built only once per panel
    /// instance.
    /// </summary>
    private bool m_Inited = false;

    /// <summary>
    /// Missions per challenge tab page; SetTab slices the challenge list in blocks of this size and
    /// GetMissoinTab divides by it to pick a page.
    /// </summary>
    private const int MAX_CELLVIEW_COUNT = 10;

    #region INITIALIZE
    private UIChallengePanelMissionBridge       m_MissionBridge;
    private UIChallengePanelMissionGridList     m_MissionGridList;

    /// <summary>
    /// Set only in OnLoadedPart once the matching part has loaded, so it can still be null;
    /// DeSelect checks for that.
    /// </summary>
    private UIChallengePanel_Award              m_SingleChallengeInfo;
    private UIChallengePanel_BattleTuto         m_BattleChallengeInfo;
    private Text                                m_GudieText;

    [SerializeField]
    private eTab                                m_CurrentTab;
    /// <summary>
    /// Close callback passed as the second ShowUI parameter and invoked from HideUI.
    /// </summary>
    private System.Action                       m_OnClose_Event;

    public enum eColorTag
    {
        mission_open_and_clear,
        mission_open,
        mission_close,
        shadow_selected,
    }

    /// <summary>
    /// Values 0 to 4 double as positions in m_CircularTap and, minus one, as page numbers of the
    /// challenge list; Basic has no page.
    /// </summary>
    public enum eTab
    {
        Basic,
        Challenge_0,
        Challenge_1,
        Challenge_2,
        Challenge_3,
    }

    /// <summary>
    /// These names are used both as child object names to find and as the part keys passed to
    /// LoadPart and received in OnLoadedPart.
    /// </summary>
    private struct PartUI
    {
        public const string Award = "Award";
        public const string BattleTuto = "BattleTuto";
    }
    #endregion

    #region VIRTUAL FUNCTION

    public override void InitOnce()
    {
        if (m_Inited == true)
            return;

        // The queue holds the tabs in enum order, so a tab cast to int is its position there,
        // which the prev and next handlers rely on.
        m_CircularTap.Clear();
        m_CircularTap.AddRange(new eTab[]
        {
            eTab.Basic,
            eTab.Challenge_0,
            eTab.Challenge_1,
            eTab.Challenge_2,
            eTab.Challenge_3,
        });

        m_TabBtnList.Clear();
        // Button paths are not in enum order; each button is keyed by the tab it opens, so the
        // dictionary key, not the child order, decides which tab a button selects.
        m_TabBtnList.Add(eTab.Basic         , transform.FindChild<UISoulzButton>("CategoryTap/Basic_tap/Button_root"));
        m_TabBtnList.Add(eTab.Challenge_0   , transform.FindChild<UISoulzButton>("CategoryTap/Battle_tap/Button_root"));
        m_TabBtnList.Add(eTab.Challenge_3   , transform.FindChild<UISoulzButton>("CategoryTap/Epic_tap/Button_root"));
        m_TabBtnList.Add(eTab.Challenge_2   , transform.FindChild<UISoulzButton>("CategoryTap/Strategy_tap/Button_root"));
        m_TabBtnList.Add(eTab.Challenge_1   , transform.FindChild<UISoulzButton>("CategoryTap/Tactic_tap/Button_root"));

        foreach (var item in m_TabBtnList)
        {
            // Copying the key into a local gives each listener its own tab value to pass to
            // OnClick_TabBtn.
            var key = item.Key;
            var value = item.Value;
            value.onClick.AddListener(() => OnClick_TabBtn(key));
        }

        m_MissionBridge = transform.Find("Bridge").gameObject.AddComponent<UIChallengePanelMissionBridge>();
        m_MissionBridge.InitOnce();

        m_MissionGridList = transform.Find("Missions").gameObject.AddComponent<UIChallengePanelMissionGridList>();
        m_MissionGridList.InitOnce(OnClick_TapPrev, OnClick_TapNext, OnClick_Mission);

        m_SingleModeDataList.Clear();
        foreach (var tbl in TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.list)
        {
            // Rows with DisplayNum zero or below never appear in either list.
            if (tbl.DisplayNum <= 0)
                continue;

            var mission = new Mission();
            mission.tbl = tbl;
            mission.activeTutorialMark = false;
            if (tbl.ModeTypeToEnum() == eSingleModeType.Basic)
            {
                // Only the first basic row seen for a given DisplayNum is kept, in table order;
                // later duplicates are dropped before sorting.
                if (m_BattleModeDataList.Exists(it => it.tbl.DisplayNum == tbl.DisplayNum) == true)
                    continue;
                mission.activeTutorialMark = true;
                m_BattleModeDataList.Add(mission);
            }
            else if (tbl.ModeTypeToEnum() == eSingleModeType.Challenge)
            {
                // 전략부터는 new태그 보여주지 않기로 했지만 게획은 기획에 따라 잘될수도 잘 안될수도 있으니 
                // 보여주는 조건으로 일단 코드 남겨둠
                if(mission.tbl.DisplayNum <= 3)  
                    mission.activeTutorialMark = true;

                m_SingleModeDataList.Add(mission);
            }
        }
        // Both lists are ordered by table ID, not DisplayNum, and SetTab's page slicing depends on
        // this order.
        m_BattleModeDataList.Sort((a, b) => a.tbl.ID.CompareTo(b.tbl.ID));
        m_SingleModeDataList.Sort((a, b) => a.tbl.ID.CompareTo(b.tbl.ID));

        m_GudieText = transform.FindChild<Text>("GudieText/Text");
        m_GudieText.text = string.Empty;

        CreateTitleTop().InitOnce(HideUISelf, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel);

        // Preselects a tab from progress; ShowUI sets it again on every show.
        m_CurrentTab = GetMissoinTab();


        m_handGuideList.ClearAndDestroy();
        // Five guides match the Challenge_0 check in SetTab, which shows the guide at index
        // single_tutorial_tid only while that value is below 5.
        for (int index = 0; index < 5; ++index)
        {
            var handguide = SoulzFactory.Instance.CreateUIPartHandGuide(transform).gameObject.AddComponent<UIHandGuide_Simple>();
            handguide.Hide();
            m_handGuideList.Add(handguide);
            
        }
        
        m_Inited = true;
    }

    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);

        // Each part gets its component only when its load finishes; OnClick_Mission uses these
        // fields after calling LoadPart.
        if (str == PartUI.Award)
        {
            m_SingleChallengeInfo = transform.Find(PartUI.Award).gameObject.AddComponent<UIChallengePanel_Award>();
        }
        else
        if (str == PartUI.BattleTuto)
        {
            m_BattleChallengeInfo = transform.Find(PartUI.BattleTuto).gameObject.AddComponent<UIChallengePanel_BattleTuto>();
        }
    }

    private void DeSelect()
    {
        // Clears the grid selection and hides whichever info panels have already been loaded.
        m_MissionGridList.DeSelectAll();

        if(m_SingleChallengeInfo != null)
        m_SingleChallengeInfo.gameObject.SetActive(false);

        if(m_BattleChallengeInfo != null)
        m_BattleChallengeInfo.gameObject.SetActive(false);
    }

    #endregion

    #region IOS_OPEN
    /// <summary>
    /// Hides the lobby default panel when a lobby exists, then shows this panel with the mode type
    /// and close callback packed as the ShowUI parameters.
    /// </summary>
    public static void ShowUIHelper(eSingleModeType _change_tab, System.Action _OnClose_Event)
    {
        if (LobbyController.Instance != null)
        {
            LobbyController.Instance.HideLobbyDefaultPanel();
        }

        UIManager.Instance.ShowUI_N<UIChallengePanel>(_change_tab, _OnClose_Event);
    }

    public override void ShowUI(params object[] _params)
    {
        // InitOnce runs before base.ShowUI so the components and lists exist for the first
        // UpdateUI.
        InitOnce();

        base.ShowUI();

        // Expects this order: params[0] an eSingleModeType and params[1] a System.Action; a
        // shorter array or other types throw here.
        var changeTab = (eSingleModeType)_params[0];
        m_OnClose_Event = (System.Action)_params[1];

        // Only Basic opens the basic tab; Challenge and any other value open the tab computed from
        // progress.
        if (changeTab == eSingleModeType.Basic)
        {
            m_CurrentTab = eTab.Basic;
        }
        else
        if (changeTab == eSingleModeType.Challenge)
        {
            m_CurrentTab = GetMissoinTab();
        }
        else
        {
            m_CurrentTab = GetMissoinTab();
        }
        UpdateUI();
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        UpdateUI();
    }

    private void UpdateUI()
    {
        DeSelect();
        SetTab(m_CurrentTab);
        m_TitleTopPanel.SetData(eTitleMenuID.Challenge);
    }

    /// <summary>
    /// Picks a challenge page from the cleared tid and the highest unlocked tid; the final +1 skips
    /// past Basic in the enum.
    /// </summary>
    private eTab GetMissoinTab()
    {
        int clearedChallengeTid = SoulzData.mainData.t_user.single_tutorial_tid;
        int maxUnlockedChallengeTutorialTid = ContentsManager.Instance.GetUnlockedSingleChallengeMax();

        int currentTabIndex = 0;

        // Cleared 20 with max 20 gives (20-1)/10 = 1, so Challenge_1; cleared 15 with max 20 gives
        // 15/10 = 1, also Challenge_1; cleared 0 leaves index 0, so Challenge_0.
        if (clearedChallengeTid >= maxUnlockedChallengeTutorialTid)
        {
            currentTabIndex = ((maxUnlockedChallengeTutorialTid - 1) / MAX_CELLVIEW_COUNT); //최대 열린보스 기준으로 탭 찾기
        }
        else
        {
            if (clearedChallengeTid > 0)
            {
                currentTabIndex = clearedChallengeTid / MAX_CELLVIEW_COUNT; //최초 연출 표현할때는 마지막 클리어기준으로 탭 찾기
            }
        }

        return (eTab)(currentTabIndex + 1);
    }

    #endregion

    #region BUTTON

    private void OnClick_TabBtn(eTab tab)
    {
        SetTab(tab);
    }

    #endregion

    #region FUNCTION

    /// <summary>
    /// Refuses a challenge tab whose page is empty or whose first mission is locked, leaving
    /// m_CurrentTab unchanged; otherwise records the tab and rebuilds guides, tab highlights,
    /// mission states and guide text.
    /// </summary>
    private void SetTab(eTab tab)
    {
        m_GudieText.text = string.Empty;
        var startIndex = 0;
        var clampEndIndex = 0;

        if (tab == eTab.Basic)
        {
        }
        else
        {
            // Page slice: Challenge_2 gives startIndex (3-1)*10 = 20 and clampEndIndex 30, so list
            // entries 20 to 29.
            startIndex = (int)(tab - 1) * MAX_CELLVIEW_COUNT;
            clampEndIndex = startIndex + MAX_CELLVIEW_COUNT;

            if (startIndex < 0 || startIndex >= m_SingleModeDataList.Count)
                return;

            var mission = m_SingleModeDataList[startIndex];

            // Only the first mission of the page is checked; if it is locked, the whole tab is
            // blocked and its lock message is shown.
            if (ContentsManager.Instance.GetSingleChallengeInfo(mission.tbl.DisplayNum).isLocked)
            {
                UIManager.Instance.LogSystemMsg(ContentsManager.Instance.GetSingleChallengeInfo(mission.tbl.DisplayNum).lockedMessage);
                return;
            }
        }

        m_CurrentTab = tab;

        // The hand guides below appear only when this tutorial check returns false.
        var tutoExcuteCompleted      = false;
        if (m_CurrentTab == eTab.Basic)
        {
            tutoExcuteCompleted = TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyChallenge_BattleMode);
        }
        else
        {
            tutoExcuteCompleted = TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyChallenge_SingleMode);
        }

        // All guides are hidden first so a guide from the previous tab never stays visible.
        m_handGuideList.ForEach(it => it.Hide());

        // 전투모드 선택 핸드가이드
        if (tutoExcuteCompleted == false && m_CurrentTab == eTab.Basic 
            && TutorialManager.Instance.IsClearTutorial_BattleChallenge(1) == false)
        {
            m_handGuideList[0].Show(true);
                Transform grid = m_MissionGridList.GetGrid(0);
                if (grid != null)
                {
                    m_handGuideList[0].transform.position = grid.transform.position;
                }
        }
        
        // 챌린지 스테이지 선택 핸드가이드
        if (tutoExcuteCompleted == false && m_CurrentTab == eTab.Challenge_0
            && (SoulzData.mainData.t_user.single_tutorial_tid <  5))
        {
            var tid = SoulzData.mainData.t_user.single_tutorial_tid;

            // Keeps the index inside the five created guides; the same value picks the grid cell
            // the guide moves onto.
            if (0 <= tid && tid < m_handGuideList.Count )
            {
                m_handGuideList[tid].Show(true);
                Transform grid = m_MissionGridList.GetGrid(tid);
                if (grid != null)
                {
                    m_handGuideList[tid].transform.position = grid.transform.position;
                }
            }
        }


        // 선택탭처리
        foreach (var item in m_TabBtnList)
        {
            if (item.Key == m_CurrentTab)
            {
                item.Value.SetSelect(true);
            }
            else
            {
                item.Value.SetSelect(false);
            }
        }

        // 미션 표시
        {
            // This list is new on each call, but the Mission objects in it are the shared ones, so
            // the states set below stay on them.
            var data_list = new List<Mission>();

            if (m_CurrentTab == eTab.Basic)
            {
                data_list.AddRange(m_BattleModeDataList);

                // Basic missions are Open or OpenAndCleared depending on tutorial clear state;
                // they are never set to Close here.
                for (int i = 0; i < data_list.Count; ++i)
                {
                    var item = data_list[i];
                    if(TutorialManager.Instance.IsClearTutorial_BattleChallenge(item.tbl.DisplayNum) == true)
                        item.state = Mission.eState.OpenAndCleared;
                    else
                        item.state = Mission.eState.Open;
                }

                m_GudieText.text = string.Empty;
            }
            else
            {
                // 보여줄 단일모드 리스트
                for (int index = startIndex; index < clampEndIndex; index++)
                {
                    // The last page may hold fewer than ten missions; the loop stops at the end of
                    // the list and skips null entries.
                    if (index >= m_SingleModeDataList.Count)
                        break;

                    if (m_SingleModeDataList[index] == null)
                        continue;

                    data_list.Add(m_SingleModeDataList[index]);
                }

                // 알아서 자동으로 열린곳도 표시되게 함
                int unlockLimit = 1;

                //도전모드 진행 최고 스테이지 본후 다음 스테이지 알려주기
                int clear_challenge_tid = SoulzData.GetClearedChallengeTid();
                TBL.ChallengeTable.Challenge clear_challenge_tbl = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(clear_challenge_tid);
                if (clear_challenge_tbl != null)
                {
                    unlockLimit = clear_challenge_tbl.DisplayNum + 1;   // 도전모드 진행 최고 스테이지 본후 다음 스테이지 알려주기
                }

                // 표시될 리스트 내 스테이지 오픈상태 설정
                for (int index = 0; index < data_list.Count; ++index)
                {
                    var item = data_list[index];
                    var currentTid = item.tbl.DisplayNum;
                    // With the highest cleared challenge at DisplayNum 7, unlockLimit is 8: stages
                    // 1 to 7 are OpenAndCleared, 8 is Open, and 9 onward are Close.
                    if (currentTid == unlockLimit)
                    {
                        item.state = Mission.eState.Open;
                    }
                    else if (currentTid < unlockLimit)
                    {
                        item.state = Mission.eState.OpenAndCleared;
                    }
                    else if (currentTid > unlockLimit)
                    {
                        item.state = Mission.eState.Close;
                    }

                    // A locked stage is forced to Close whatever its position relative to
                    // unlockLimit.
                    if (ContentsManager.Instance.GetSingleChallengeInfo(currentTid).isLocked)
                    {
                        item.state = Mission.eState.Close;
                    }
                }

                //도전모드 진행 최고 스테이지 본후 다음 스테이지 알려주기
                if (unlockLimit > 20)
                {
                    m_GudieText.text = string.Empty;
                }
                else
                {
                    m_GudieText.text = Util.Format(TableUtil.GetString(1100000708), unlockLimit);
                }
            }

            // Bridge and grid get the same list; the first connector is hidden on the basic tab
            // and the last on Challenge_3.
            m_MissionBridge.SetUI(data_list, tab == eTab.Basic, tab == eTab.Challenge_3);
            m_MissionGridList.SetUI(data_list, tab == eTab.Basic, tab == eTab.Challenge_3);
        }
    }

    #endregion

    /// <summary>
    /// Clears the challenge notification, hides the panel, and then runs the close callback given
    /// to ShowUI, if there is one.
    /// </summary>
    public override void HideUI()
    {
        // 기존에 노출된 대결모드 알림뱃지 해제 
        NotifyManager.Instance.RemoveNotify(eNotifyType.challenge);

        base.HideUI();
        m_OnClose_Event?.Invoke();
    }

    #region REGION

    /// <summary>
    /// Tabs in enum order, used for prev and next stepping.
    /// </summary>
    private CircularQueue<eTab> m_CircularTap = new CircularQueue<eTab>();
    private Dictionary<eTab, UISoulzButton> m_TabBtnList = new Dictionary<eTab, UISoulzButton>();

    /// <summary>
    /// Basic rows, one per DisplayNum, all shown together on the Basic tab.
    /// </summary>
    private List<Mission> m_BattleModeDataList = new List<Mission>();
    /// <summary>
    /// Challenge rows sorted by ID, paged ten per tab.
    /// </summary>
    private List<Mission> m_SingleModeDataList = new List<Mission>();

    List<UIHandGuide_Simple> m_handGuideList = new List<UIHandGuide_Simple>();

    /// <summary>
    /// First syncs the queue to the current tab, because tab buttons and SetTab change m_CurrentTab
    /// without moving the queue; if SetTab refuses the neighbour, the tab stays as it was.
    /// </summary>
    private void OnClick_TapPrev()
    {
        DeSelect();
        m_CircularTap.SetCurrentIndex((int)m_CurrentTab);
        SetTab(m_CircularTap.Prev());
    }

    private void OnClick_TapNext()
    {
        DeSelect();
        m_CircularTap.SetCurrentIndex((int)m_CurrentTab);
        SetTab(m_CircularTap.Next());
    }

    /// <summary>
    /// A first click selects the mission and fills the matching info panel. A click whose data
    /// equals the grid's last selection acts on it: a closed mission shows a cannot-proceed popup,
    /// and an open or cleared one goes on to Connect_Single_Process.
    /// </summary>
    private void OnClick_Mission(Mission _data)
    {
        if (_data.tbl == null)
        {
            UIManager.Instance.LogSystemMsg(eStringID.COMMING_SOON);
            return;
        }

        // A locked challenge mission stops here on every click, and the selection is cleared.
        if (_data.tbl.ModeTypeToEnum() == eSingleModeType.Challenge)
        {
            var challenge_info = ContentsManager.Instance.GetSingleChallengeInfo(_data.tbl.DisplayNum);

            if (challenge_info.isLocked)
            {
                UIManager.Instance.LogSystemMsg(challenge_info.lockedMessage);
                DeSelect();
                return;
            }
        }

        if (m_MissionGridList.m_LastSelectedData == _data)
        {
            if (_data.state == Mission.eState.Close)
            {
                var msg = TableUtil.GetString(eStringID.CAN_NOT_PROCEED_YET);
                UIPopUp_AskPanel_General.ShowUIHelper
                    (
                    UIPopUp_AskPanel_General.eOpenType.Ok,
                    msg,
                    null
                    );
            }
            else
            if (_data.state == Mission.eState.Open || _data.state == Mission.eState.OpenAndCleared)
            {
                var basic_or_single = ContentsManager.Instance.GetSingleChallengeInfo(_data.tbl.DisplayNum);

                if (_data.tbl.ModeTypeToEnum() == eSingleModeType.Challenge && 
                    basic_or_single.isLocked == true)
                {
                    if (_data.tbl.DisplayNum.IsBetween(6, MAX_CELLVIEW_COUNT) == true)
                    {
                        var isBattleChallengeTutoClear = false;
                            
                        if(LobbyController.Instance == null)
                        {
                            isBattleChallengeTutoClear = false;
                        }
                        else
                        if(TutorialManager.Instance.IsClearTutorial_BattleChallenge(1) == true)
                        {
                            isBattleChallengeTutoClear = true;
                        }

                        // A QuickBattle result acts only when a lobby exists: it hides this panel
                        // and starts the first-deck tutorial if that is not cleared, or a quick
                        // battle otherwise.
                        UIPopUp_AskPanel_Battle.ShowUIHelper(isBattleChallengeTutoClear, basic_or_single.lockedMessage, (UIPopUp_AskPanel_Battle.eResult __ask_ret) => {
                            if (__ask_ret == UIPopUp_AskPanel_Battle.eResult.QuickBattle)
                            {
                                if (LobbyController.Instance != null)
                                {
                                    HideUISelf();

                                    if (TutorialManager.Instance.IsClearTutorial_FirstDeckSelect() == false)
                                    {
                                        LobbyController.Instance.TutorialStart();
                                    }
                                    else
                                    {
                                        LobbyController.Instance.OnQuickBattle();
                                    }
                                }
                            }
                        });
                    }
                    else
                    {
                        UIPopUp_AskPanel_General.ShowUIHelper
                        (
                            UIPopUp_AskPanel_General.eOpenType.Ok,
                            basic_or_single.lockedMessage,
                            (__ask_ret) =>
                            {
                            }
                        );
                    }

                    return;
                }

                Connect_Single_Process(_data.tbl.ID, true);
            }
        }
        else
        {
            m_MissionGridList.SetSelected(_data);

            if (_data.tbl.ModeTypeToEnum() == eSingleModeType.Challenge)
            {
                if (partLoadList.Contains(PartUI.Award))
                {
                    LoadPart(PartUI.Award);
                }
                // Passing OnClick_Mission lets the info panel route its action back through this
                // method, and passing DeSelect lets it clear the selection.
                m_SingleChallengeInfo.SetUI(_data, OnClick_Mission, DeSelect);
            }
            else
            if (_data.tbl.ModeTypeToEnum() == eSingleModeType.Basic)
            {
                if (partLoadList.Contains(PartUI.BattleTuto))
                {
                    LoadPart(PartUI.BattleTuto);
                }
                m_BattleChallengeInfo.SetUI(_data, OnClick_Mission, DeSelect);
            }
        }
    }

    /// <summary>
    /// Starts the basic challenge with DisplayNum 1 if the table has one and does nothing
    /// otherwise; being static, it needs no open panel.
    /// </summary>
    public static void ConnectFirstBasicChallenge()
    {
        var challenge_tbl = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.list.Find(
           it => it.ModeTypeToEnum() == eSingleModeType.Basic && it.DisplayNum == 1);

        if (challenge_tbl == null)
            return;

        Connect_Single_Process(challenge_tbl.ID, true);
    }

    /// <summary>
    /// Starts a single battle for a challenge ID and does nothing for an unknown ID. With the flag
    /// set and a replay-from-file row, it hands off to ExcuteReplayChallenge instead of the
    /// network.
    /// </summary>
    public static void Connect_Single_Process(int _challenge_tid, bool _checkExcuteReplayChallenge)
    {
        var challenge_tbl = TBL.Container<TBL.ChallengeTable.ChallengeManager, TBL.ChallengeTable.Challenge, int>.GetData(_challenge_tid);
        if (challenge_tbl == null)
        {
            return;
        }

        if (_checkExcuteReplayChallenge && challenge_tbl.IsReplayFromFile())
        {
            SoulzMain.Instance.ExcuteReplayChallenge(_challenge_tid);
            return;
        }

        // After a successful battle request, the loading panel covers the single connect, and both
        // panels close in its callback whatever error code is reported; after a failed request,
        // both panels close at once.
        Net.Instance.ReqBattle(0, BattleNetMode.single, 0, (__result, __deck_uid, __ack) =>
        {
            if (__result == true)
            {
                UILoadingPanel.ShowUIHelper(eLoadingWaitType.WaitNetReq);
                BattleNet.Instance.ConnectSingle(__deck_uid, _challenge_tid, _server_error_code =>
                {
                    UILoadingPanel.HideUIHelper();
                    UIManager.Instance.HideUI_N<UIBattleWaitPanel>();
                    UIManager.Instance.HideUI_N<UIChallengePanel>();
                });
            }
            else
            {
                UIManager.Instance.HideUI_N<UIBattleWaitPanel>();
                UIManager.Instance.HideUI_N<UIChallengePanel>();
            }
        });
    }
    #endregion
    /// <summary>
    /// Escape is ignored while a tutorial is playing, so it cannot close the panel mid-tutorial.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
        if (TutorialManager.Instance.IsPlaying())
            return;

        base.OnEscapeKeyPress();
    }
}
