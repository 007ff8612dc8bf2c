/*
 * Event popup with a row of tab buttons, each mapped by eTabPageMain to a page deriving from
 * UIEventPageBase. InitOnce binds the buttons, but pages are not created up front. A page is
 * loaded through LoadPart the first time its tab is chosen, and OnLoadedPart attaches its
 * component and registers it in m_pageList. ShowUI works out which tabs are visible, then waits
 * for the attendance response before calling SetTab. SetTab highlights the chosen button, loads
 * its page if needed and shows only that page.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEventPanel : UIPopupBase {
    public enum eTabPageMain {
        None,
        DailyReward28,
        DailyReward,
        GuideMission,
        LevelUp,
        HotTime,
        ReturnReward,
    }

    private bool is_inited = false;

    /// <summary>
    /// Set from the attendance response; when true, SetTab keeps the DailyReward tab button hidden.
    /// </summary>
    private bool m_notExistDailyReward;
    private GameObject m_dailyRewardBtnRoot;



    /// <summary>
    /// Serialized default only; every SetTab call overwrites it, and ManagedRefresh reuses it.
    /// </summary>
    [SerializeField]
    private eTabPageMain m_current_tab = eTabPageMain.DailyReward;

    /// <summary>
    /// Both dictionaries are keyed by tab; m_pageList holds only pages already loaded, so it grows
    /// as tabs are opened for the first time.
    /// </summary>
    private Dictionary<eTabPageMain, UISoulzButton> m_tabBtnList = new Dictionary<eTabPageMain, UISoulzButton>();
    private Dictionary<eTabPageMain, UIEventPageBase> m_pageList = new Dictionary<eTabPageMain, UIEventPageBase>();

    public override void InitOnce() {
        if( is_inited == true ) {
            return;
        }

        CreateTitleTop().InitOnce(
                () => OnClick_TopTitle_Exit(),
                () => OnClick_TopTitle_Exit(),
                delegate { PopUp_SoulCashPanel(); },
                delegate { PopUp_HelpPanel(); } );

        // Dictionary.Add throws on a duplicate key, so this runs only behind the is_inited guard
        // and after Clear; each lambda passes a fixed enum value.
        m_tabBtnList.Clear();
        m_tabBtnList.Add(eTabPageMain.DailyReward28, transform.FindChild<UISoulzButton>("ListTab/28DailyReward/btn_Area"));
        m_tabBtnList[eTabPageMain.DailyReward28].onClick.AddListener(() => { OnClick_TabBtn(eTabPageMain.DailyReward28); });
        m_tabBtnList.Add(eTabPageMain.DailyReward, transform.FindChild<UISoulzButton>("ListTab/DailyReward/btn_Area"));
        m_tabBtnList[eTabPageMain.DailyReward].onClick.AddListener(() => { OnClick_TabBtn(eTabPageMain.DailyReward); });
        m_tabBtnList.Add(eTabPageMain.GuideMission, transform.FindChild<UISoulzButton>("ListTab/GuideMisssion/btn_Area"));
        m_tabBtnList[eTabPageMain.GuideMission].onClick.AddListener(() => { OnClick_TabBtn(eTabPageMain.GuideMission); });
        m_tabBtnList.Add(eTabPageMain.LevelUp, transform.FindChild<UISoulzButton>("ListTab/LevelUp/btn_Area"));
        m_tabBtnList[eTabPageMain.LevelUp].onClick.AddListener(() => { OnClick_TabBtn(eTabPageMain.LevelUp); });
        m_tabBtnList.Add(eTabPageMain.HotTime, transform.FindChild<UISoulzButton>("ListTab/HotTime/btn_Area"));
        m_tabBtnList[eTabPageMain.HotTime].onClick.AddListener(() => { OnClick_TabBtn(eTabPageMain.HotTime); });
        m_tabBtnList.Add(eTabPageMain.ReturnReward, transform.FindChild<UISoulzButton>("ListTab/ReturnReward/btn_Area"));
        m_tabBtnList[eTabPageMain.ReturnReward].onClick.AddListener(() => { OnClick_TabBtn(eTabPageMain.ReturnReward); });

        m_dailyRewardBtnRoot = transform.Find("ListTab/DailyReward").gameObject;

        m_pageList.Clear();
      
     

        transform.FindChild<UISoulzButton>("Exit_button/btn_Area").onClick.AddListener(OnClick_TopTitle_Exit);

        is_inited = true;
    }

    /// <summary>
    /// Receives the name passed to LoadPart. Each name must match the child object name and the
    /// string used in SetTab, or the page is never registered and its tab shows nothing.
    /// </summary>
    public override void OnLoadedPart(string str) {
        base.OnLoadedPart(str);

        if (str == "28DailyReward")
        {
            m_pageList[eTabPageMain.DailyReward28] = transform.Find("28DailyReward").gameObject.AddComponent<UIEvent_28DailyReward>();
        }
        else if (str == "DailyReward")
        {
            m_pageList[eTabPageMain.DailyReward] = transform.Find("DailyReward").gameObject.AddComponent<UIEvent_DailyReward>();
        }
        else if (str == "GuideMission")
        {
            m_pageList[eTabPageMain.GuideMission] = transform.Find("GuideMission").gameObject.AddComponent<UIEvent_GuideMission>();
        }
        else if (str == "LevelUp")
        {
            m_pageList[eTabPageMain.LevelUp] = transform.Find("LevelUp").gameObject.AddComponent<UIEvent_LevelUp>();
        }
        else if (str == "HotTime")
        {
            m_pageList[eTabPageMain.HotTime] = transform.Find("HotTime").gameObject.AddComponent<UIEvent_HotTime>();
        }
        else if (str == "ReturnReward")
        {
            m_pageList[eTabPageMain.ReturnReward] = transform.Find("ReturnReward").gameObject.AddComponent<UIEvent_ReturnReward>();
        }

    }

    /// <summary>
    /// Entry point for opening the panel on a tab. It first removes UIFriendPanelNew2 from the
    /// inactive list, and a request for DailyReward opens DailyReward28 instead.
    /// </summary>
    public static void ShowUIHelper(eTabPageMain _tab)
    {
        UIManager.Instance.RemoveAndHide_InActiveList<UIFriendPanelNew2>();

        if (_tab == eTabPageMain.DailyReward)
        {
            UIManager.Instance.ShowUI<UIEventPanel>(eTabPageMain.DailyReward28);
        }
        else
        {
            UIManager.Instance.ShowUI<UIEventPanel>(_tab);
        }
    }

    public override void ShowUI(params object[] _params) {
        InitOnce();
        base.ShowUI(_params);

        // _params[0] must be an eTabPageMain: the cast throws on any other type, and an empty
        // array throws on the index.
        var newStep = (eTabPageMain)_params[0];


        var guideMission = transform.Find("ListTab/GuideMisssion");
        // Tab visibility is recomputed on every show: GuideMission appears only while guide quests
        // remain, ReturnReward only while a return reward exists.
        guideMission.gameObject.SetActive(SoulzData.RemainGuideQuest());


        var returnReward = transform.Find("ListTab/ReturnReward");
        returnReward.gameObject.SetActive(SoulzData.isExistReturnReward());
       
        m_TitleTopPanel.SetData( eTitleMenuID.Event );

        // The DailyReward tab stays hidden until the attendance response arrives; SetTab then
        // restores it only if the event exists.
        m_dailyRewardBtnRoot.SetActive(false);

        // The tab is applied only inside this callback, so no page is shown until the server
        // answers.
        Net.Instance.GetAttendanceData((bool notExistEvent, Net.Attendance attendance) =>
        {
            m_notExistDailyReward = notExistEvent;

            SetTab(newStep);
        });     
    }

    public override void ShowUI_PostProcess() {
    }

    /// <summary>
    /// Re-applies the current tab, which calls ShowUI on its page again and so reruns that page's
    /// data loading.
    /// </summary>
    public override void ManagedRefresh() {
        base.ManagedRefresh();

        OnClick_TabBtn(m_current_tab);
    }

    public override void HideUI() {
        // Clears the Event notification before the popup hides.
        NotifyManager.Instance.RemoveNotify( eNotifyType.Event );
        base.HideUI();
    }

    void OnClick_TabBtn(eTabPageMain tab)
    {
        SetTab(tab);
    }


    /// <summary>
    /// Public so callers can switch tabs directly; OnClick_TabBtn and the attendance callback in
    /// ShowUI also route here.
    /// </summary>
    public void SetTab(eTabPageMain tab)
    {
        m_current_tab = tab;

        foreach (var it in m_tabBtnList)
        {
            // The selected tab's button gets SetLayoutActive(false) and every other button gets
            // true.
            it.Value.SetLayoutActive(it.Key != m_current_tab);
        }

        if (m_notExistDailyReward)
        {
            m_dailyRewardBtnRoot.SetActive(false);
        }
        else
        {
            m_dailyRewardBtnRoot.SetActive(true);
        }

        // A page missing from m_pageList is loaded by part name; eTabPageMain.None has no part and
        // loads nothing.
        if (m_pageList.ContainsKey(m_current_tab) == false)
        {
            if (m_current_tab == eTabPageMain.DailyReward28)
            {
                LoadPart("28DailyReward");
            }
            else if (m_current_tab == eTabPageMain.DailyReward)
            {
                LoadPart("DailyReward");
            }
            else if (m_current_tab == eTabPageMain.GuideMission)
            {
                LoadPart("GuideMission");
            }

            else if (m_current_tab == eTabPageMain.HotTime)
            {
                LoadPart("HotTime");
            }
            else if (m_current_tab == eTabPageMain.LevelUp)
            {
                LoadPart("LevelUp");
            }
            else if (m_current_tab == eTabPageMain.ReturnReward)
            {
                LoadPart("ReturnReward");
            }
        }

        // Only registered pages are shown or hidden here. The chosen page gets ShowUI, which runs
        // its InitOnce and refresh, and every other page gets HideUI.
        foreach (var it in m_pageList)
        {
            if (it.Key == tab)
            {
                it.Value.ShowUI();
            }
            else
            {
                it.Value.HideUI();
            }
        }

        // Runs the guide-mission tutorial check each time that tab is selected.
        if (m_current_tab == eTabPageMain.GuideMission)
        {
            TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyEventPanel_GuideMission);
        }
    }

    void OnClick_TopTitle_Exit() {
        HideUISelf();
    }
}
