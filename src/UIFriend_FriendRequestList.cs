/*
 * Lists pending incoming friend requests in a scroller and lets the player accept or refuse each
 * one. UIFriend_FriendRequestList owns the scroller. ShowUI and the refresh button ask the server
 * for the list, and the reply sets the row count and the friend panel's request count. For each
 * row, SetCellView fills a UIFriend_FriendRequestCell from SoulzData.friend_request_list and wires
 * its buttons back to the list's handlers. Accepting or refusing removes the entry from
 * friend_request_list only after the server reports success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 친구 요청 케이스
public class UIFriend_FriendRequestCell : MonoBehaviour
{
    /// <summary>
    /// This is the request the cell shows, set by SetData; every handler reads its user_uid.
    /// </summary>
    public Net.UserData userData;

    /// <summary>
    /// These callbacks must be set before any button is clicked, because the OnClick methods at the
    /// bottom invoke them directly.
    /// </summary>
    public Action<UIFriend_FriendRequestCell> onClick_FriendAccept;
    public Action<UIFriend_FriendRequestCell> onClick_FriendRefuse;
    public Action<UIFriend_FriendRequestCell> onClick_BattleAccept;
    public Action<UIFriend_FriendRequestCell> onClick_BattleRefuse;
    public Action<UIFriend_FriendRequestCell> onClick_UserInfo;

    private Transform acceptFriend;
    private Transform acceptBattle;
    private Transform online;
    private Transform offline;
    private Text userGrade;
    private Text userID;
    private Text clanTilte;
    private Image gradeIcon;
    
    private bool is_inited = false;

    /// <summary>
    /// Looks up the child widgets once and binds both button groups. For every request the rank
    /// column shows a dash and its cup icon is hidden.
    /// </summary>
    public void InitOnce()
    {
        if (is_inited)
            return;

        acceptFriend = transform.Find("RequestListButtons/AcceptFriend");
        SoulzUnityExtention.FindChild<UISoulzButton>(acceptFriend, "AcceptFriend/btn_Area").onClick.AddListener(OnClick_FriendAccept);
        SoulzUnityExtention.FindChild<UISoulzButton>(acceptFriend, "Refuse/btn_Area").onClick.AddListener(OnClick_FriendRefuse);

        acceptBattle = transform.Find("RequestListButtons/AcceptBattle");
        SoulzUnityExtention.FindChild<UISoulzButton>(acceptBattle, "AcceptBattle/btn_Area").onClick.AddListener(OnClick_BattleAccept);
        SoulzUnityExtention.FindChild<UISoulzButton>(acceptBattle, "Refuse/btn_Area").onClick.AddListener(OnClick_BattleRefuse);

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "btnArea").onClick.AddListener(OnClick_UserInfo);

        userGrade = SoulzUnityExtention.FindChild<Text>(transform, "UserGrade/Grade_num");
        gradeIcon = SoulzUnityExtention.FindChild<Image>(transform, "UserGrade/GradeIcon");
        userID = SoulzUnityExtention.FindChild<Text>(transform, "Text/UserID_text");
        clanTilte = SoulzUnityExtention.FindChild<Text>(transform, "Text/ClanTitle_Text");
        SoulzUnityExtention.FindChild<Text>(transform, "Rank/Rank_num_size").text = "-";
        SoulzUnityExtention.FindChild<Image>(transform, "Rank/Cup_IconImage").gameObject.SetActive(false);

        online = transform.Find("OnLine");
        offline = transform.Find("Offline");

        is_inited = true;
    }

    /// <summary>
    /// Fills the grade icon, grade number, nick and clan name. Because online_stat is fixed to true
    /// below, every request shows the offline marker and the friend accept and refuse buttons,
    /// never the battle pair.
    /// </summary>
    public void SetData(Net.UserData _userData)
    {
        InitOnce();

        userData = _userData;
        
        gradeIcon.sprite = TableUtil.GetPlayerGradeImage(userData.user_grade);
        userGrade.text = userData.user_grade.ToString();
        userID.text = userData.nick;
        clanTilte.text = userData.clan_name;

        // 요청 리스트는 무조건 오프라인 오 배틀 없다
        var online_stat = true; //친구 신청 + 배틀 요청
        online.gameObject.SetActive(!online_stat);
        offline.gameObject.SetActive(online_stat);

        acceptFriend.gameObject.SetActive(online_stat);
        acceptBattle.gameObject.SetActive(!online_stat);
    }

    public void OnClick_FriendAccept() { onClick_FriendAccept(this); }
    public void OnClick_FriendRefuse() { onClick_FriendRefuse(this); }
    public void OnClick_BattleAccept() { onClick_BattleAccept(this); }
    public void OnClick_BattleRefuse() { onClick_BattleRefuse(this); }
    public void OnClick_UserInfo() { onClick_UserInfo(this); }
}

public class UIFriend_FriendRequestList : MonoBehaviour
{
    private SoulzScrollerController m_scroler;
    private bool is_inited = false;

    /// <summary>
    /// InitOnce must have run before UpdateUI, which uses m_scroler directly; ShowUI calls it
    /// first.
    /// </summary>
    public void InitOnce()
    {
        if (is_inited)
            return;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Refresh/btn_Area").onClick.AddListener(OnClick_Refresh);

        m_scroler = transform.Find("Contents").gameObject.AddComponent<SoulzScrollerController>();
        var cell = SoulzFactory.Instance.CreateUIcellObject(transform, "UICell_FriendRequest");
        cell.AddComponent<UIFriend_FriendRequestCell>();
        // As in the friend list, row height is the template's minHeight cut to an int, and the
        // scroller starts with zero rows.
        var min_height = (int)cell.GetComponent<LayoutElement>().minHeight;
        m_scroler.Set(0, min_height, cell, SetCellView);

        is_inited = true;
    }

    public void ShowUI()
    {
        InitOnce();
        UpdateFriendList(true);
    }

    private void OnClick_Refresh()
    {
        UpdateFriendList(true);
    }

    /// <summary>
    /// With true, this asks the server and updates in the reply regardless of its content. With
    /// false, it updates from the request list already held.
    /// </summary>
    private void UpdateFriendList(bool _send_refresh_packet)
    {
        if (_send_refresh_packet)
        {
            Net.Instance.RequestFriendList((Net.GetRequestFriendListAck _find_user_ack) =>
            {
                UpdateUI();
            });
        }
        else
        {
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        // The row count and the panel's request badge both come straight from friend_request_list;
        // for example, 3 pending requests give 3 rows and a badge of 3.
        m_scroler.SetCount(SoulzData.friend_request_list.Count);
        UIManager.Instance.GetUI_N<UIFriendPanelNew2>().SetRequestCount(SoulzData.friend_request_list.Count);
    }

    private void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (null == _Go)
            return;

        // An index past the end of the request list hides the row.
        if (SoulzData.friend_request_list.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

        _Go.SetActive(true);
        UIFriend_FriendRequestCell cell = _Go.GetComponent<UIFriend_FriendRequestCell>();
        cell.SetData(SoulzData.friend_request_list[_dataIndex]);
        cell.onClick_FriendAccept = OnClick_FriendAccept;
        cell.onClick_FriendRefuse = OnClick_FriendRefuse;
        cell.onClick_BattleAccept = OnClick_BattleAccept;
        cell.onClick_BattleRefuse = OnClick_BattleRefuse;
        cell.onClick_UserInfo = OnUserInfo;
    }

    /// <summary>
    /// Public so other code can accept a request by uid. On success it drops the first request with
    /// that uid, then rebuilds the friend panel's list and this list from local data without new
    /// requests.
    /// </summary>
    public void FriendAcceptReq(ulong friend_uid)
    {
        Net.Instance.AcceptFriend(friend_uid, (bool success, Net.UserData user) =>
        {
            if (success)
            {
                //요청리스트에서 삭제
                foreach (Net.UserData _user in SoulzData.friend_request_list)
                {
                    if (_user.user_uid == friend_uid)
                    {
                        SoulzData.friend_request_list.Remove(_user);
                        break;
                    }
                }
                
                UIManager.Instance.GetUI_N<UIFriendPanelNew2>().RefreshFriendList(false);
                UpdateFriendList(false);
            }
        });
    }

    private void OnClick_FriendAccept(UIFriend_FriendRequestCell _Cell)
    {
        FriendAcceptReq(_Cell.userData.user_uid);
    }

    private void OnClick_FriendRefuse(UIFriend_FriendRequestCell _Cell)
    {
        // On success this removes the cell's own UserData from the list, then reloads with a fresh
        // server request, unlike accept.
        Net.Instance.RefuseFriend(_Cell.userData.user_uid, (bool success) =>
        {
            if (success == true)
            {
                // 통신 성공하면 제거
                SoulzData.friend_request_list.Remove(_Cell.userData);
                OnClick_Refresh();
            }
        });
    }

    private void OnClick_BattleAccept(UIFriend_FriendRequestCell _Cell)
    {

    }

    private void OnClick_BattleRefuse(UIFriend_FriendRequestCell _Cell)
    {

    }

    //유저 선택
    private void OnUserInfo(UIFriend_FriendRequestCell _Cell)
    {
        // No callback is passed, so the popup's result is ignored and no input delay is applied.
        UIPopUp_UserInfoNew.ShowUIHelper(_Cell.userData.user_uid, null);
    }
}
