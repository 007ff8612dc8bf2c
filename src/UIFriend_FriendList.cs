/*
 * Shows the player's friends in a scroller with two tabs, one listing every friend and one listing
 * only friends who are online. Opening, the refresh button and tab clicks all go through
 * RefreshUI_Process. That method either asks the server for the friend list and rebuilds in its
 * reply, or rebuilds at once from local data. SetUI then filters SoulzData.friend_list into
 * m_scrollerDataList and gives the scroller the row count. The scroller calls SetCellView for each
 * row, which fills a cell and points its buttons back at the handlers here.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

//친구 리스트
public class UIFriend_FriendList : MonoBehaviour
{
    /// <summary>
    /// Chooses which friends SetUI copies into the display list; the same values key the tab
    /// buttons in m_sortTabBtnDic.
    /// </summary>
    private enum eSortTab
    {
        Rank = 0,
        Online,
    }
    
    private SoulzScrollerController m_scroller;
    private Text m_onlineFriendCount;
    
    /// <summary>
    /// These are the rows actually displayed, rebuilt by SetUI on every refresh; SetCellView reads
    /// them by the scroller's data index.
    /// </summary>
    [SerializeField]
    private List<Net.UserData> m_scrollerDataList; // 유저 표시 리스트
    private Dictionary<eSortTab, UISoulzButton> m_sortTabBtnDic;

    /// <summary>
    /// This is the tab SetUI last applied, so the refresh button and RefreshUI keep the current
    /// filter; until then it holds the default Rank.
    /// </summary>
    private eSortTab m_sortTab;
    private bool m_inited = false;

    /// <summary>
    /// The collections are created here so they exist before InitOnce runs.
    /// </summary>
    public UIFriend_FriendList()
    {
        m_scrollerDataList = new List<Net.UserData>();
        m_sortTabBtnDic= new Dictionary<eSortTab, UISoulzButton>();
    }

    /// <summary>
    /// Finds the child widgets, adds the scroller to the Contents child and builds one template
    /// cell. The m_inited flag makes repeat calls return at once, so button listeners are never
    /// added twice.
    /// </summary>
    public void InitOnce()
    {
        if (m_inited)
            return;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Refresh/btn_Area").onClick.AddListener(OnClick_Refresh);

        m_scroller = transform.Find("Contents").gameObject.AddComponent<SoulzScrollerController>();
        var cell = SoulzFactory.Instance.CreateUIcellObject(transform, "UICell_FriendList");
        cell.AddComponent<UIFriend_FriendCell>();
        // Row height comes from the template's LayoutElement minHeight cut to an int; for example,
        // 120.7 becomes 120.
        var min_height = (int)cell.GetComponent<LayoutElement>().minHeight;
        // The scroller starts with zero rows and calls SetCellView to fill each row.
        m_scroller.Set(0, min_height, cell, SetCellView);

        m_onlineFriendCount = SoulzUnityExtention.FindChild<Text>(transform, "SortingTab/Online/Count_num (1)");
        m_onlineFriendCount.text = string.Empty;

        UISoulzButton btn = null;
        // Clearing first keeps Dictionary.Add from throwing on a key that is already present.
        m_sortTabBtnDic.Clear();
        btn = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "SortingTab/Rank/btn_Area");
        btn.onClick.AddListener(() => { OnClick_SortTab(eSortTab.Rank); });
        m_sortTabBtnDic.Add(eSortTab.Rank, btn);

        btn = SoulzUnityExtention.FindChild<UISoulzButton>(transform, "SortingTab/Online/btn_Area");
        btn.onClick.AddListener(() => { OnClick_SortTab(eSortTab.Online); });
        m_sortTabBtnDic.Add(eSortTab.Online, btn);

        m_inited = true;
    }

    public void ShowUI()
    {
        // Opening always fetches fresh data and resets the filter to the Rank tab.
        RefreshUI_Process(true, eSortTab.Rank);
    }

    private void OnClick_Refresh()
    {
        RefreshUI_Process(true, m_sortTab);
    }

    private void OnClick_SortTab(eSortTab _tab)
    {
        RefreshUI_Process(true, _tab);
    }

    public void RefreshUI(bool _send_packet)
    {
        RefreshUI_Process(_send_packet, m_sortTab);
    }

    /// <summary>
    /// With true, SetUI waits for the friend-list reply and runs inside its callback, whatever the
    /// success flag says. With false, it runs at once on the data already held in SoulzData.
    /// </summary>
    private void RefreshUI_Process(bool _send_refresh_packet, eSortTab _sort_tab)
    {
        if(_send_refresh_packet)
        {
            Net.Instance.GetFriendList((bool success, Net.GetFriendListAck _find_user_ack) => 
            {
                SetUI(_sort_tab);
            });
        }
        else
        {
            SetUI(_sort_tab);
        }
    }

    private void SetUI(eSortTab _sort_tab)
    {
        // InitOnce runs here so the scroller and tab buttons exist whichever path led to SetUI;
        // the null check after it stops the rebuild if the scroller is still missing.
        InitOnce();

        if (null == m_scroller)
            return;

        // The tab is stored for later refreshes. In the next step the selected tab's button gets
        // SetLayoutActive(false) and every other tab's button gets true.
        m_sortTab = _sort_tab;

        // 정렬 버튼 트이블 레이아웃 갱신
        m_sortTabBtnDic.ToList().ForEach(kv => kv.Value.SetLayoutActive(kv.Key != _sort_tab));

        // The list is rebuilt from scratch each time. Rank copies every friend in friend_list
        // order, while Online keeps only those that IsOnlineState reports online; for example, 5
        // friends with 2 online give 5 rows or 2 rows.
        m_scrollerDataList.Clear();
        foreach(var _friend in SoulzData.friend_list)
        {
            switch (m_sortTab)
            {
                case eSortTab.Rank:
                    {
                        m_scrollerDataList.Add(_friend);
                    }
                    break;
                case eSortTab.Online:
                    {
                        if(SoulzData.IsOnlineState(_friend) == true)
                            m_scrollerDataList.Add(_friend);
                    }
                    break;
            }
        }

        // Setting the new count is what makes the scroller call SetCellView for the rows.
        m_scroller.SetCount(m_scrollerDataList.Count);

        // 친구 카운트 표시
        UIManager.Instance.GetUI_N<UIFriendPanelNew2>().SetFriendCount(SoulzData.friend_list.Count);
        // The label shows online over total, for example 2/5, from the full friend list on both
        // tabs.
        m_onlineFriendCount.text = Util.Format("{0}/{1}", SoulzData.OnlineFriendCount(), SoulzData.friend_list.Count);
    }

    private void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (null == _Go)
            return;

        // An index past the end of friend_list hides the row instead of filling it.
        if (SoulzData.friend_list.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }
            
        Net.UserData data = m_scrollerDataList[_dataIndex];
        // Friends with equal mmr share a rank: mmr values 1500, 1500 and 1200 give ranks 1, 1 and
        // 3.
        var user_rank = SoulzData.friend_list.FindAll(x => x.mmr > data.mmr).Count + 1; // 등수가 표기되는 근거는 MMR이므로, MMR 등수 갯수를 파악한다


        _Go.SetActive(true);
        UIFriend_FriendCell cell = _Go.GetComponent<UIFriend_FriendCell>();

        cell.SetData(data, user_rank);
        // The handlers are assigned with = on every fill, so a cell carries only the latest set
        // and never stacks duplicates.
        cell.onClick_FriendDelete = OnFriendDelete;
        cell.onClick_BattleApply = OnBattleApply;
        cell.onClick_FriendRequestCancel = OnFriendRequestCancel;

        cell.onClick_Observe = OnObserve;
        cell.onClick_JoinObserve = OnJoinObserve;
        cell.onClick_UserInfo = OnUserInfo;
    }

    //친구 삭제
    private void OnFriendDelete(UIFriend_FriendCell _Cell)
    {
        // On success the panel's friend count is updated and the list is rebuilt from local data
        // without another request. On failure nothing changes.
        Net.Instance.DeleteFriend(_Cell.userData.user_uid, (bool success) =>
        {
            if(success == true)
            {
                UIManager.Instance.GetUI_N<UIFriendPanelNew2>().SetFriendCount(SoulzData.friend_list.Count);
                RefreshUI_Process(false, m_sortTab);
            }
        });
    }

    //배틀 신청
    private void OnBattleApply(UIFriend_FriendCell _Cell)
    {
        UIManager.Instance.HideUI_N<UIFriendPanelNew2>();
        // The friend panel is hidden first, then the deck panel opens in friend-battle mode with
        // the friend's uid and nick; its closing callback does nothing.
        UIDeckPanel_New.ShowUIHelper(UIDeckPanel_New.eDeckOpenType.Battle_Friend, _Cell.userData.user_uid, _Cell.userData.nick, string.Empty, 0, false, true, ()=> { });
    }

    //배틀 신청 취소
    void OnBattleRequestCancel(UIFriend_FriendCell _Cell)
    {
    }

    //친구 신청 취소
    private void OnFriendRequestCancel(UIFriend_FriendCell _Cell)
    {
        // Same flow as OnFriendDelete, but it withdraws a pending friend request instead.
        Net.Instance.CancelFriend(_Cell.userData.user_uid, (bool success) =>
        {
            if(success == true)
            {
                UIManager.Instance.GetUI_N<UIFriendPanelNew2>().SetFriendCount(SoulzData.friend_list.Count);
                RefreshUI_Process(false, m_sortTab);
            }
        });
    }

    private void OnObserve(UIFriend_FriendCell _Cell)
    {
        // Passes the friend's current battle mode, room name and team to
        // LobbyController.ConnectObserve; OnJoinObserve makes the identical call.
        LobbyController.Instance.ConnectObserve(_Cell.userData.nick, _Cell.userData.battle_mode, _Cell.userData.battle_room_name, _Cell.userData.battle_team);
    }

    private void OnJoinObserve(UIFriend_FriendCell _Cell)
    {
        LobbyController.Instance.ConnectObserve(_Cell.userData.nick, _Cell.userData.battle_mode, _Cell.userData.battle_room_name, _Cell.userData.battle_team);
    }

    //유저 선택
    private void OnUserInfo(UIFriend_FriendCell _Cell)
    {
        // A half-second input delay blocks repeated taps from opening several popups. When the
        // popup's reply has no status code, the delay is set again and the list is reloaded from
        // the server.
        if(InputDelayManager.Instance.HasDelay() == true)
            return;

        InputDelayManager.Instance.SetDelay(0.5f);
        UIPopUp_UserInfoNew.ShowUIHelper(_Cell.userData.user_uid, 
            delegate (Net.FindUserInfo __data)
            {
                if (!__data.HasStatusCode())
                {
                    InputDelayManager.Instance.SetDelay(0.5f);
                    OnClick_Refresh();
                }
                return;
            });
    }
}
