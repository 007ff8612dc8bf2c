/*
 * Shows a scrollable list of recorded battles fetched from the server, one row per replay, with
 * tabs that choose which list to request. UIObserverPanel_New wires the tabs once. Each tab click
 * sends a Net request with LoadData as its callback, and LoadData sorts the returned replays and
 * sets the scroller's row count. The scroller then calls SetCellView for each visible row, which
 * binds a UICell_GameList to one Replay by its index in m_replays. Each cell fills its labels and
 * icons from that Replay and, from its buttons, starts playback or opens a user-info popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using static Net;
using TBL;
using TBL.DataTable;
using UnityEngine.UI;

/// <summary>
/// One row of the replay list. The scroller reuses the same instance for different replays, so each
/// SetData call overwrites the previous replay's labels, icons and button states.
/// </summary>
public class UICell_GameList : MonoBehaviour
{
    /// <summary>
    /// Replay bound by the latest SetData. The click handlers read it, so they rely on SetData
    /// having run first.
    /// </summary>
    Replay m_data;

    Text m_modeText;
    Text m_createTimeText;
    Image m_BattleGradeIcon;
    Image m_BattleGradeStar;


    Text m_userA_ID;
    Text m_userA_Clan;
    Image m_userA_GradeIcon;
    GameObject m_userA_Play;

    Text m_userB_ID;
    Text m_userB_Clan;
    Image m_userB_GradeIcon;
    GameObject m_userB_Play;

    bool is_inited = false;
    /// <summary>
    /// Caches child references and attaches the click listeners. The is_inited flag stops repeated
    /// calls from adding each listener again, which would run a handler twice per click.
    /// </summary>
    public void InitOnce()
    {
        if (is_inited)
            return;

        m_modeText = transform.FindChild<Text>("Mode_text");
        m_createTimeText = transform.FindChild<Text>("UpdatedTime_text");
        m_BattleGradeIcon = transform.FindChild<Image>("UIPart_BattleGrade/GradeIcon");
        m_BattleGradeStar = transform.FindChild<Image>("UIPart_BattleGrade/GradeStar");
        

        m_userA_ID = transform.FindChild<Text>("UserA/UserID_text");
        m_userA_Clan = transform.FindChild<Text>("UserA/ClanTitle_Text");
        m_userA_GradeIcon = transform.FindChild<Image>("UserA/UserGrade/GradeIcon");
        m_userA_Play = transform.Find("UserA/Play").gameObject;

        m_userB_ID = transform.FindChild<Text>("UserB/UserID_text");
        m_userB_Clan = transform.FindChild<Text>("UserB/ClanTitle_Text");
        m_userB_GradeIcon = transform.FindChild<Image>("UserB/UserGrade/GradeIcon");
        m_userB_Play = transform.Find("UserB/Play").gameObject;



        // Both Play buttons share the child name btnTeamA but sit under different user roots. A's
        // button plays side 1 and B's plays side 2.
        transform.FindChild<UISoulzButton>("UserA/Play/btnTeamA").onClick.AddListener(OnClick_Play_A);
        transform.FindChild<UISoulzButton>("UserB/Play/btnTeamA").onClick.AddListener(OnClick_Play_B);

        transform.FindChild<UISoulzButton>("UserA/btn_Area").onClick.AddListener(OnClick_A);
        transform.FindChild<UISoulzButton>("UserB/btn_Area").onClick.AddListener(OnClick_B);

        is_inited = true;
    }

    /// <summary>
    /// Called for each replay shown in this row. It runs InitOnce itself, so the cell works without
    /// a separate init call.
    /// </summary>
    public void SetData(Replay _data)
    {
        InitOnce();
        m_data = _data;

        bool is_practice = false;
        // Mode 1 marks a practice game, which also changes the Play button rule below. Modes 2 to
        // 4 each pick their own label, and any other mode leaves m_modeText unchanged.
        if(m_data.battle_mode == 1)
        {
            is_practice = true;
            m_modeText.text = TableUtil.GetString(1100000500);
        }            
        

        if (m_data.battle_mode == 2)
        {
            m_modeText.text = TableUtil.GetString(1000014012);
        }
        else if (m_data.battle_mode == 3)
        {
            m_modeText.text = TableUtil.GetString(1000014009);
        }
        else if (m_data.battle_mode == 4)
        {
            m_modeText.text = TableUtil.GetString(1000014010);
        }

        // The replay's age is the current server time, converted to local time, minus the parsed
        // creation time. A replay created 90 seconds before server time gives 90 seconds to the
        // formatted label.
        DateTime createDatetime = DateTime.Parse(m_data.created_at);
        DateTime endDatetime = Util.ConvertFromUnixTimestampMilliSec(SoulzData.ServerTime);
        TimeSpan timeGap;
        timeGap = endDatetime.ToLocalTime().Subtract(createDatetime);

        string min = Util.ConvertSecondTimeToString(timeGap.TotalSeconds);
        m_createTimeText.text = string.Format(TableUtil.GetString(1000000068), min);

        // The grade icon follows the higher of the two ladder values; for example, 1200 and 1500
        // gives 1500.
        int ladder;
        if (m_data.ladder_grade1 > m_data.ladder_grade2)
        {
            ladder = m_data.ladder_grade1;
        }
        else
        {
            ladder = m_data.ladder_grade2;
        }

        TBL.MatchingTable.BattleGrade grade = GameUtil.GetBattleGrade(ladder);

        m_BattleGradeIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade.GradeIcon);

        // A grade without a star icon hides the star image. Otherwise the star's sprite and tint
        // come from the grade row.
        if (string.IsNullOrEmpty(grade.StarIcon))
        {
            m_BattleGradeStar.gameObject.SetActive(false);
        }
        else
        {
            m_BattleGradeStar.gameObject.SetActive(true);
            m_BattleGradeStar.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.BattleGrade_Icon, grade.StarIcon);
            m_BattleGradeStar.color = Util.GetColor(grade.StarColor);
        }

        m_userA_ID.text = m_data.nick1;
        m_userA_Clan.text = m_data.clan_name1;
        m_userA_GradeIcon.sprite = TableUtil.GetPlayerGradeImage(m_data.user_grade1);
        // Play shows only when this side has a replay url and, in practice mode, also a nonzero
        // uid. A practice side with uid 0 stays hidden even if it has a url.
        m_userA_Play.SetActive((!string.IsNullOrEmpty(m_data.url1)
            && (!is_practice || (is_practice && m_data.user_uid1 != 0))));

        m_userB_ID.text = m_data.nick2;
        m_userB_Clan.text = m_data.clan_name2;
        m_userB_GradeIcon.sprite = TableUtil.GetPlayerGradeImage(m_data.user_grade2);
        m_userB_Play.SetActive((!string.IsNullOrEmpty(m_data.url2)
            && (!is_practice || (is_practice && m_data.user_uid2 != 0))));



        // The major and minor version parts must match the client's. For example, 1.4.2 against
        // 1.4.7 keeps the Play buttons, while 1.5.0 hides both, whatever the checks above decided.
        string[] ver = m_data.version.Split('.');
        string[] myver = Net.Instance.version.Split('.');
        if (ver[0] != myver[0] || ver[1] != myver[1])
        {
            m_userA_Play.SetActive(false);
            m_userB_Play.SetActive(false);
        }

    }

    public void OnClick_A()
    {
        ShowUserInfo((uint)m_data.user_uid1);
    }

    public void OnClick_B()
    {
        ShowUserInfo((uint)m_data.user_uid2);
    }

    /// <summary>
    /// The uid is unsigned, so the guard only catches 0. For that value a system message is logged
    /// instead of opening the popup.
    /// </summary>
    void ShowUserInfo(uint _userUid)
    {
        if (_userUid <= 0)
        {
            UIManager.Instance.LogSystemMsg(1200001561);
            return;
        }

        UIPopUp_UserInfoNew.ShowUIHelper(_userUid);
    }

    /// <summary>
    /// Passes the url with side 1 for user A. An empty url does nothing.
    /// </summary>
    public void OnClick_Play_A()
    {
        if (!string.IsNullOrEmpty(m_data.url1))
        {
            Net.Instance.ReqReplay(m_data.url1, 1);
        }
    }

    public void OnClick_Play_B()
    {
        if (!string.IsNullOrEmpty(m_data.url2))
        {
            Net.Instance.ReqReplay(m_data.url2, 2);
        }
    }
}

/// <summary>
/// Panel that lists replays by tab: random lists filtered by a grade sub-tab, a friend list, a clan
/// list and a plain replay list.
/// </summary>
public class UIObserverPanel_New : UIPanelBase
{
    bool is_inited = false;
    /// <summary>
    /// Replays currently backing the scroller. Each non-null LoadData replaces the whole list.
    /// </summary>
    List<Replay> m_replays = new List<Replay>();

    /// <summary>
    /// Selected main tab: 0 random, 1 friend, 2 clan, 3 record list. Refresh reloads this tab.
    /// </summary>
    int m_curIndex = 0;
    

	UISoulzButton m_tabRandom;
    UISoulzButton m_tabLegend;
    UISoulzButton m_tabDiamond;
    UISoulzButton m_tabPlatinum;
    UISoulzButton m_tabGold;
    UISoulzButton m_tabSilver;
    UISoulzButton m_tabFriend;
    UISoulzButton m_tabClan;
    UISoulzButton m_tabRecord;
    SoulzScrollerController m_scroler;

    public override void InitOnce()
    {
        if (is_inited)
            return;

        // The scroller is added to the list content at runtime. A template cell supplies the row
        // height and the prefab, and SetCellView fills each row as it is shown.
        m_scroler = transform.Find("GameList/Contents").gameObject.AddComponent<SoulzScrollerController>();
        UICell_GameList cell = SoulzFactory.Instance.CreateUICell_GameList(transform);
        m_scroler.Set(0,
            (int)cell.GetRectTransform().rect.height,
            cell.gameObject,
            SetCellView);

        m_tabRandom = transform.FindChild<UISoulzButton>("ListTab/RandomList/btn_Area");
        m_tabLegend = transform.FindChild<UISoulzButton>("ListTab/SubGrade/Legend/btn_area");
        m_tabDiamond = transform.FindChild<UISoulzButton>("ListTab/SubGrade/Diamond/btn_area");
        m_tabPlatinum = transform.FindChild<UISoulzButton>("ListTab/SubGrade/Platinum/btn_area");
        m_tabGold = transform.FindChild<UISoulzButton>("ListTab/SubGrade/Gold/btn_area");
        m_tabSilver = transform.FindChild<UISoulzButton>("ListTab/SubGrade/Silver/btn_area");
        m_tabFriend = transform.FindChild<UISoulzButton>("ListTab/FriendList/btn_Area");
        m_tabClan = transform.FindChild<UISoulzButton>("ListTab/ClanList/btn_Area");
        m_tabRecord = transform.FindChild<UISoulzButton>("ListTab/RecordList/btn_Area");

        // Random and Legend both open tab 0 with subindex 1, so they request the same list.
        m_tabRandom.onClick.AddListener(() => { OnClick_Tab(0, 1); });
        m_tabLegend.onClick.AddListener(() => { OnClick_Tab(0, 1); });
        m_tabDiamond.onClick.AddListener(() => { OnClick_Tab(0, 2); });
        m_tabPlatinum.onClick.AddListener(() => { OnClick_Tab(0, 3); });
        m_tabGold.onClick.AddListener(() => { OnClick_Tab(0, 4); });
        m_tabSilver.onClick.AddListener(() => { OnClick_Tab(0, 5); });
        m_tabFriend.onClick.AddListener(() => { OnClick_Tab(1, 0); });
        m_tabClan.onClick.AddListener(() => { OnClick_Tab(2, 0); });
        m_tabRecord.onClick.AddListener(() => { OnClick_Tab(3, 0); });
        // Refresh passes subindex 0. On tab 0 this requests the same range as subindex 1 and marks
        // Legend selected; the other tabs ignore subindex.
        transform.FindChild<UISoulzButton>("GameList/Refresh/btn_Area").onClick.AddListener(() => { OnClick_Tab(m_curIndex, 0); });
        
		CreateTitleTop().InitOnce(HideUISelf, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel, null);
        is_inited = true;
    }

    public override void OnEscapeKeyPress()
    {
        HideUISelf();
    }

    public static void ShowUIHelper()
    {
        if (SoulzMain.GetActiveScene() == SceneName.lobby)
        {
            LobbyController.Instance.HideLobbyDefaultPanel();
        }

        UIManager.Instance.ShowUI_N<UIObserverPanel_New>();
    }

    /// <summary>
    /// InitOnce runs first so the tabs and scroller exist before OnClick_Tab. Every opening starts
    /// on the random tab with subindex 1.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI();

        if (SoulzMain.GetActiveScene() == SceneName.battleNet)
        {
            m_TitleTopPanel.SetData(eTitleMenuID.Observer, true);
        }            
        else
        {
            m_TitleTopPanel.SetData(eTitleMenuID.Observer);
        }
            

        OnClick_Tab(0, 1);
    }

    /// <summary>
    /// Updates the tab visuals and requests the list for the chosen tab; the response arrives in
    /// LoadData. _index picks the main tab, and subindex picks the grade sub-tab, which is used
    /// only when _index is 0.
    /// </summary>
    private void OnClick_Tab(int _index, int subindex)
    {
        // Choosing the clan tab without a clan logs a message and returns before any tab state
        // changes, so the previous list stays on screen.
        if(_index == 2 && SoulzData.mainData.t_user.clan_uid <= 0)
        {
            UIManager.Instance.LogSystemMsg(1200001582);
            return;
        }


        // The clan and friend tabs are shown or hidden on every click, based on current clan
        // membership and friend count.
        m_tabClan.transform.parent.gameObject.SetActive(SoulzData.mainData.t_user.clan_uid > 0);
        m_tabFriend.transform.parent.gameObject.SetActive(SoulzData.friend_list.Count > 0);

        m_curIndex = _index;
        // SetLayoutActive gets false for the selected tab and true for the others.
        m_tabRandom.SetLayoutActive(m_curIndex != 0);
        m_tabFriend.SetLayoutActive(m_curIndex != 1);
        m_tabClan.SetLayoutActive(m_curIndex != 2);
        m_tabRecord.SetLayoutActive(m_curIndex != 3);

        m_tabLegend.SetLayoutActive(subindex != 1);
        m_tabDiamond.SetLayoutActive(subindex != 2);
        m_tabPlatinum.SetLayoutActive(subindex != 3);
        m_tabGold.SetLayoutActive(subindex != 4);
        m_tabSilver.SetLayoutActive(subindex != 5);


        if (m_curIndex == 0)
        {
            // On tab 0 this overrides the Legend line above, so subindex 0, as sent by Refresh,
            // also marks Legend selected.
            m_tabLegend.SetLayoutActive(subindex != 1 && subindex != 0);

            // Subindex 0 or 1 requests the range 17 to 17, and each higher subindex requests its
            // own range. A subindex above 5 sends no request.
            if (subindex <= 1)
            {
                Net.Instance.ReplayRandomList(17, 17
                    , LoadData);
            }
            else if (subindex == 2)    // Diamond
            {
                Net.Instance.ReplayRandomList(14, 16
                    , LoadData);
            }
            else if (subindex <= 3)    // Platinum
            {
                Net.Instance.ReplayRandomList(11, 13
                    , LoadData);
            }
            else if (subindex <= 4)    // Gold
            {
                Net.Instance.ReplayRandomList(8, 10
                    , LoadData);
            }
            else if (subindex <= 5)    // Silver
            {
                Net.Instance.ReplayRandomList(5, 7
                    , LoadData);
            }   
                        
        }
        else if (m_curIndex == 1)
        {
            Net.Instance.FriendReplayList(LoadData);
        }
        else if (m_curIndex == 2)
        {
            Net.Instance.ClanReplayList(LoadData);
        }
        else if (m_curIndex == 3)
        {
            Net.Instance.ReplayList(LoadData);
        }
    }

    

    /// <summary>
    /// A null response sets the row count to 0 and leaves m_replays as it was.
    /// </summary>
    void LoadData(ReplayListAck _data)
    {
        if (_data == null)
        {
            m_scroler.SetCount(0);
            return;
        }


        m_replays = _data.replay_list;
        // Sorted ascending by creation time, so the oldest replay is row 0.
        m_replays.Sort((Replay l, Replay r) => { return l.GetCreateTime().CompareTo(r.GetCreateTime()); });

        m_scroler.SetCount(0);
        m_scroler.SetCount(m_replays.Count);
    }

    /// <summary>
    /// Closing in the lobby turns the world camera back on and notifies the lobby. Closing in
    /// battleNet disconnects and returns to the lobby.
    /// </summary>
    public override void HideUI()
    {
        base.HideUI();

        if (SoulzMain.GetActiveScene() == SceneName.lobby)
        {
            SoulzMain.Instance.EnableWorldCamera();
            LobbyController.Instance.OnHideUI(this);
        }
        else if (SoulzMain.GetActiveScene() == SceneName.battleNet)
        {
            BattlenetController.Instance.Disconnect_And_GoToLobby();
        }
    }

    /// <summary>
    /// Scroller callback for one row. An index past the end of m_replays hides the row instead of
    /// reading out of range; for example, index 5 with 5 replays hides the row.
    /// </summary>
    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        if (m_replays.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

        _Go.SetActive(true);
        UICell_GameList cell = _Go.GetComponent<UICell_GameList>();
        cell.SetData(m_replays[_dataIndex]);
    }
}
