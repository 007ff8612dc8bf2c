/*
 * Hosts the clan screen and switches between two tab sets depending on whether the user belongs to
 * a clan (clan_uid > 0). InitOnce wires the tab buttons of both sets and creates the search and
 * rank pages at once. Every other page is created on demand: SetTab asks LoadPart for a missing
 * page, and OnLoadedPart attaches the component and registers it in m_pageList. SetTab then shows
 * the chosen page, hides every other registered page, and asks the open page to refresh its clan
 * info, fetching fresh data from the server first when the cached copy is missing or older than
 * the configured interval.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TBL;

public class UIClanPanel : UIPanelBase
{
    private bool is_inited = false;

    // tab
     public enum eTabPageMain
    {
        None,
        // noClan
        ClanFound,
        ClanRank,
        ClanSearch,
        // Clan
        ClanBoard,
        ClanInfo,
        ClanWait,
        ClanInvite,
        ClanManagement,
        ClanBattle,
        ClanCard
    }
    /// <summary>
    /// Holds the tab most recently passed to SetTab, whether or not that page has been created yet.
    /// </summary>
    public eTabPageMain current_tab;
    /// <summary>
    /// Buttons for the in-clan tab set. ClanRank appears in both button sets, and ClanManagement
    /// has no button in either, so it can only be opened by calling SetTab directly.
    /// </summary>
    private Dictionary<eTabPageMain, UISoulzButton> m_tabBtnClanList = new Dictionary<eTabPageMain, UISoulzButton>();
    private Dictionary<eTabPageMain, UISoulzButton> m_tabBtnNoClanList = new Dictionary<eTabPageMain, UISoulzButton>();
    /// <summary>
    /// Holds only pages that already exist. It starts with ClanSearch and ClanRank, and
    /// OnLoadedPart adds the rest, so callers must check ContainsKey or TryGetValue before using a
    /// page.
    /// </summary>
    private Dictionary<eTabPageMain, UIClanPageBase> m_pageList = new Dictionary<eTabPageMain, UIClanPageBase>();

    private Text m_clanCardExpNum;
    private Slider m_clanCardExpFill;

    private GameObject m_clanTabRoot;
    private GameObject m_noclanTabRoot;
    private GameObject m_waitClanRoot;

    public override void InitOnce()
    {
        if (is_inited)
            return;

        // OnClick_TopTitle_Exit is passed for two separate callbacks, so both close the panel.
        CreateTitleTop().InitOnce(OnClick_TopTitle_Exit, OnClick_TopTitle_Exit , delegate { PopUp_SoulCashPanel(); }, PopUp_HelpPanel);

        // clanTap
        m_clanTabRoot = transform.Find("ClanListTab").gameObject;
        // Add throws on a duplicate key, so each dictionary is emptied before it is filled.
        m_tabBtnClanList.Clear();
        m_tabBtnClanList.Add(eTabPageMain.ClanBoard, transform.FindChild<UISoulzButton>("ClanListTab/ClanBoard/btn_Area"));
        m_tabBtnClanList[eTabPageMain.ClanBoard].onClick.AddListener(() => { OnClick_TabClanBtn(eTabPageMain.ClanBoard); });
        m_tabBtnClanList.Add(eTabPageMain.ClanInfo, transform.FindChild<UISoulzButton>("ClanListTab/ClanInfo/btn_Area"));
        m_tabBtnClanList[eTabPageMain.ClanInfo].onClick.AddListener(() => { OnClick_TabClanBtn(eTabPageMain.ClanInfo); });
        m_tabBtnClanList.Add(eTabPageMain.ClanInvite, transform.FindChild<UISoulzButton>("ClanListTab/InviteClan/btn_Area"));
        m_tabBtnClanList[eTabPageMain.ClanInvite].onClick.AddListener(() => { OnClick_TabClanBtn(eTabPageMain.ClanInvite); });
        m_tabBtnClanList.Add(eTabPageMain.ClanBattle, transform.FindChild<UISoulzButton>("ClanListTab/ClanBattle/btn_Area"));
        m_tabBtnClanList[eTabPageMain.ClanBattle].onClick.AddListener(() => { OnClick_TabClanBtn(eTabPageMain.ClanBattle); });
        m_tabBtnClanList.Add(eTabPageMain.ClanCard, transform.FindChild<UISoulzButton>("ClanListTab/ClanCard/btn_Area"));
        m_tabBtnClanList[eTabPageMain.ClanCard].onClick.AddListener(() => { OnClick_TabClanBtn(eTabPageMain.ClanCard); });
        m_tabBtnClanList.Add(eTabPageMain.ClanRank, transform.FindChild<UISoulzButton>("ClanListTab/ClanRank/btn_Area"));
        m_tabBtnClanList[eTabPageMain.ClanRank].onClick.AddListener(() => { OnClick_TabClanBtn(eTabPageMain.ClanRank); });
        m_clanCardExpNum = transform.FindChild<Text>("ClanListTab/ClanCard/EXP_num");
        m_clanCardExpFill = transform.FindChild<Slider>("ClanListTab/ClanCard/EXPGuage");

        // noClanTap
        m_noclanTabRoot = transform.Find("NoClanListTab").gameObject;
        m_tabBtnNoClanList.Clear();
        m_tabBtnNoClanList.Add(eTabPageMain.ClanFound, transform.FindChild<UISoulzButton>("NoClanListTab/FoundClan/btn_Area"));
        m_tabBtnNoClanList[eTabPageMain.ClanFound].onClick.AddListener(() => { OnClick_TabNoClanBtn(eTabPageMain.ClanFound); });
        m_tabBtnNoClanList.Add(eTabPageMain.ClanRank, transform.FindChild<UISoulzButton>("NoClanListTab/ClanRank/btn_Area"));
        m_tabBtnNoClanList[eTabPageMain.ClanRank].onClick.AddListener(() => { OnClick_TabNoClanBtn(eTabPageMain.ClanRank); });
        m_tabBtnNoClanList.Add(eTabPageMain.ClanSearch, transform.FindChild<UISoulzButton>("NoClanListTab/ClanSearch/btn_Area"));
        m_tabBtnNoClanList[eTabPageMain.ClanSearch].onClick.AddListener(() => { OnClick_TabNoClanBtn(eTabPageMain.ClanSearch); });
        m_tabBtnNoClanList.Add(eTabPageMain.ClanWait, transform.FindChild<UISoulzButton>("NoClanListTab/AppliedClan/btn_Area"));
        m_tabBtnNoClanList[eTabPageMain.ClanWait].onClick.AddListener(() => { OnClick_TabNoClanBtn(eTabPageMain.ClanWait); });
        m_waitClanRoot = transform.Find("NoClanListTab/AppliedClan").gameObject;

        // base pages
        m_pageList.Clear();
        // These two pages are created here; the other pages are created only in OnLoadedPart.
        m_pageList.Add(eTabPageMain.ClanSearch, transform.Find("ClanSearch").gameObject.AddComponent<UIClan_ClanSearch>());
        m_pageList.Add(eTabPageMain.ClanRank, transform.Find("ClanRank").gameObject.AddComponent<UIClan_ClanRank>());

        is_inited = true;
    }

    /// <summary>
    /// Takes the same names that SetTab passes to LoadPart and adds the matching page component
    /// under its tab key. Assigning through the indexer replaces any existing entry, and names not
    /// listed here are ignored.
    /// </summary>
    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);

        switch (str)
        {
            case "ClanBattle":
                m_pageList[eTabPageMain.ClanBattle] = transform.Find("ClanBattle").gameObject.AddComponent<UIClan_ClanBattle>();
                break;
            case "ClanFound":
                m_pageList[eTabPageMain.ClanFound] = transform.Find("ClanFound").gameObject.AddComponent<UIClan_ClanFound>();
                break;
            case "ClanInfo":
                m_pageList[eTabPageMain.ClanInfo] = transform.Find("ClanInfo").gameObject.AddComponent<UIClan_ClanInfo>();
                break;
            case "ClanManagement":
                m_pageList[eTabPageMain.ClanManagement] = transform.Find("ClanManagement").gameObject.AddComponent<UIClan_ClanManagement>();
                break;
            case "ClanBoard":
                m_pageList[eTabPageMain.ClanBoard] = transform.Find("ClanBoard").gameObject.AddComponent<UIClan_ClanBoard>();
                break;
            case "ClanInvite":
                m_pageList[eTabPageMain.ClanInvite] = transform.Find("ClanInvite").gameObject.AddComponent<UIClan_ClanInvite>();
                break;
            case "ClanCard":
                m_pageList[eTabPageMain.ClanCard] = transform.Find("ClanCard").gameObject.AddComponent<UIClan_ClanCard>();
                break;
            case "ClanWait":
                m_pageList[eTabPageMain.ClanWait] = transform.Find("ClanWait").gameObject.AddComponent<UIClan_ClanWait>();
                break;
        }
    }
    
    public static void ShowUIHelper()
    {
        UIManager.Instance.ShowUI<UIClanPanel>();
    }

    public override void ShowUI(params object[] _params)
    {
        // Runs before the tutorial calls below, because they index m_tabBtnClanList, which
        // InitOnce fills.
        InitOnce();
        base.ShowUI(_params);
        
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIClanPanel_Tab_ClanInfo  , m_tabBtnClanList[eTabPageMain.ClanInfo]);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIClanPanel_Tab_ClanBattle , m_tabBtnClanList[eTabPageMain.ClanBattle]);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIClanPanel_Tab_ClanCard   , m_tabBtnClanList[eTabPageMain.ClanCard]);
        // Each time the panel is shown, it starts on the default tab of the current mode (see
        // SetClanMode).
        SetClanMode(SoulzData.mainData.t_user.clan_uid > 0);
    }

    public override void ShowUI_PostProcess()
    {
        UIManager.Instance.HideUI_N<UIFriendPanelNew2>();
        LobbyController.Instance.HideLobbyDefaultPanel();
        TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyClanPanel);
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        // The clan card page is rebuilt only if it has been created and is active in the
        // hierarchy.
        if (m_pageList.ContainsKey(eTabPageMain.ClanCard))
        {
            var clanCardPage = m_pageList[eTabPageMain.ClanCard] as UIClan_ClanCard;
            if (clanCardPage.gameObject.activeInHierarchy)
            {
                clanCardPage.ShowUIReal();
            }
        }

        UpdateClanCardExp();

        // The wait tab stays visible while the user has either a pending clan (pre_clan_uid) or an
        // invite (invite_clan_uid).
        if (SoulzData.mainData.t_user.pre_clan_uid > 0 || SoulzData.mainData.t_user.invite_clan_uid > 0)
        {
            m_waitClanRoot.SetActive(true);
        }
        else
        {
            m_waitClanRoot.SetActive(false);
            // If the wait tab is hidden while it is the open tab, the view falls back to the
            // default tab of the current mode.
            if (current_tab == eTabPageMain.ClanWait)
            {
                SetClanMode(SoulzData.mainData.t_user.clan_uid > 0);
            }
        }
    }

    public void ClearBoard()
    {
        // Does nothing if the board page has not been created yet.
        if (m_pageList.ContainsKey(eTabPageMain.ClanBoard))
        {
            var clanBoardPage = m_pageList[eTabPageMain.ClanBoard] as UIClan_ClanBoard;
            clanBoardPage.ClearBoard();
        }
    }

    // event func aread
    public override void HideUI()
    {
        // The clan notification is removed before the panel itself hides.
        NotifyManager.Instance.RemoveNotify(eNotifyType.Clan);
        base.HideUI();
		LobbyController.Instance.OnHideUI(this);
    }

    /// <summary>
    /// Shows one tab root and hides the other, then opens the default tab: ClanBoard for members,
    /// ClanFound otherwise. In no-clan mode, the wait tab is shown only when the user has a pending
    /// clan or an invite.
    /// </summary>
    private void SetClanMode(bool _HasClan)
    {
        if (_HasClan)
        {
            m_clanTabRoot.SetActive(true);
            m_noclanTabRoot.SetActive(false);
            OnClick_TabClanBtn(eTabPageMain.ClanBoard);

            UpdateClanCardExp();
        }
        else
        {
            m_clanTabRoot.SetActive(false);
            m_noclanTabRoot.SetActive(true);
            OnClick_TabNoClanBtn(eTabPageMain.ClanFound);
            m_waitClanRoot.SetActive(SoulzData.mainData.t_user.pre_clan_uid > 0 || SoulzData.mainData.t_user.invite_clan_uid > 0);
        }
    }

    /// <summary>
    /// Refreshes the clan card page, the experience display and the title bar together, after clan
    /// card data changes.
    /// </summary>
    public void ClanCardsRefash()
    {
        var clanCardPage = m_pageList[eTabPageMain.ClanCard] as UIClan_ClanCard;
        clanCardPage.UpdateCards();
        UpdateClanCardExp();
        TitleTopRefresh();
    }

    /// <summary>
    /// Does nothing if the battle page has not been created yet.
    /// </summary>
    public void TryClanBattleRefresh()
    {
        UIClanPageBase _base;
        if (m_pageList.TryGetValue(eTabPageMain.ClanBattle, out _base))
        {
            var clanBattlePage = _base as UIClan_ClanBattle;
            clanBattlePage.UpdateClanInfo();
        }
    }

    public void UpdateClanCardExp()
    {
        // The donation limit is looked up by the user's grade. For example, a donation of 30
        // against a DonationMax of 120 sets the slider to 0.25, and format string 1100004117
        // receives 30 and 120.
        var table = TBL.Container<TBL.ClanTable.DonationLimitManager, TBL.ClanTable.DonationLimit, int>.GetData(SoulzData.mainData.t_user.user_grade);
        m_clanCardExpNum.text = string.Format(TableUtil.GetString(1100004117), SoulzData.mainData.t_user.clan_card_donation, table.DonationMax);
        m_clanCardExpFill.value = (float)SoulzData.mainData.t_user.clan_card_donation /  (float)table.DonationMax;
    }

    private void OnClick_TabClanBtn(eTabPageMain tab)
    {
        foreach (var item in m_tabBtnClanList)
        {
            // The selected tab's button gets SetLayoutActive(false) and every other button gets
            // true, as in the no-clan handler below.
            item.Value.SetLayoutActive(item.Key != tab);
        }
        SetTab(tab);
    }

    public void OnClick_TabNoClanBtn(eTabPageMain tab)
    {
        foreach (var item in m_tabBtnNoClanList)
        {
            item.Value.SetLayoutActive(item.Key != tab);
        }
        SetTab(tab);
    }

    public void SetTab(eTabPageMain tab)
    {

        current_tab = tab;
        // When the page does not exist yet, it is requested by a name matching its enum member.
        // OnLoadedPart uses the same names to add the page to m_pageList.
        if (!m_pageList.ContainsKey(current_tab))
        {
      
            if (current_tab == eTabPageMain.ClanBattle)
            {
                LoadPart("ClanBattle");
            }
            else if (current_tab == eTabPageMain.ClanBoard)
            {
                LoadPart("ClanBoard");
            }
            else if (current_tab == eTabPageMain.ClanFound)
            {
                LoadPart("ClanFound");
            }
            else if (current_tab == eTabPageMain.ClanInfo)
            {
                LoadPart("ClanInfo");
            }
            else if (current_tab == eTabPageMain.ClanInvite)
            {
                LoadPart("ClanInvite");
            }
            else if (current_tab == eTabPageMain.ClanManagement)
            {
                LoadPart("ClanManagement");
            }
            else if (current_tab == eTabPageMain.ClanCard)
            {
                LoadPart("ClanCard");
            }
            else if (current_tab == eTabPageMain.ClanWait)
            {
                LoadPart("ClanWait");
            }
        }
        UIClanPageBase _openPage = null;

        // Only registered pages take part in the loop. The page for tab is shown and becomes
        // _openPage, and all other registered pages are hidden.
        foreach (KeyValuePair<eTabPageMain, UIClanPageBase> item in m_pageList)
        {
            if (item.Key == tab)
            {
                item.Value.ShowUI();
                _openPage = item.Value;
            }
            else
            {
                item.Value.HideUI();
            }
        }
        UpdateClanInfo(_openPage);

        // The title bar uses a separate menu setup only for the clan card tab.
        if (current_tab == eTabPageMain.ClanCard)
        {
           m_TitleTopPanel.SetData(eTitleMenuID.ClanCardTab);
        }
        else
        {
            m_TitleTopPanel.SetData(eTitleMenuID.Clan);
        }
    }

    /// <summary>
    /// Does nothing when the user is not in a clan. Otherwise the open page refreshes immediately
    /// if the cached clan data is recent, or after a ClanInfo request completes if it is not.
    /// </summary>
    private void UpdateClanInfo(UIClanPageBase _openPage)
    {
        if (SoulzData.mainData.t_user.clan_uid > 0)
        {
            // The refresh interval is read from the clan factor table. For example, with
            // myClanDataTime 1000 and an interval of 30, a request is sent once server time passes
            // 1030, or at any time when myClanData is null.
            var syncTime = (int)TableUtil.GetClanFactorValue(eClanFactorType.MessageLoadFrequency);
            if (SoulzData.ServerTimeSeconds > SoulzData.myClanDataTime + syncTime || SoulzData.myClanData == null)
            {
                Net.Instance.ClanInfo(SoulzData.mainData.t_user.clan_uid, delegate (Net.ClanInfoData claninfo)
                {
                    // The callback ignores the claninfo argument and only asks the page to
                    // refresh.
                    _openPage.UpdateClanInfo();
                });
            }
            else
            {
                _openPage.UpdateClanInfo();
            }
        }
    }

    void OnClick_TopTitle_Exit()
    {
        HideUISelf();
    }
}
