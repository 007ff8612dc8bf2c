/*
 * Shows the clan's pending members in a recycled scroll list, filtered by three tabs. ShowUI
 * builds the widgets once through InitOnce, then asks the server for the member list. The reply
 * lands in SetData, which stores it and calls UpdateTab. UpdateTab picks the filtered list that
 * SetCellView reads for each visible cell, and refreshes the tab counters and the total against
 * the clan's invite limit. RemoveMember and UpdateRole edit the stored list in place after the
 * first load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIClan_ClanInvite : UIClanPageBase
{
    public enum eTab
    {
        SeeAll,
        Inviting,
        JoinPending,
    }
    /// <summary>
    /// Starts at SeeAll and changes only on a tab click, so showing the page again keeps the last
    /// chosen tab.
    /// </summary>
    eTab                                m_filter    = eTab.SeeAll;

    SoulzScrollerController             m_scroler       = null;
    UISoulzButton                       m_closeButtonArea   = null;
    
    Dictionary<eTab, UISoulzButton>     m_buttons           = new Dictionary<eTab, UISoulzButton>();
    List<Net.ClanMemberData>            m_memberDatas       = new List<Net.ClanMemberData>();
    /// <summary>
    /// The scroller cells read from this list; for SeeAll it is the same list object as
    /// m_memberDatas, otherwise a new list built by FindAll.
    /// </summary>
    List<Net.ClanMemberData>            m_memberDatas_filter = new List<Net.ClanMemberData>();

    Text m_InvitingNum;
    Text m_JoinPendingNum;
    Text m_WaitingNum;

    bool                                is_inited           = false;

    public UIClan_ClanInvite() { }

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        m_scroler = transform.Find("Content").gameObject.AddComponent<SoulzScrollerController>();
        UICell_ClanInviteList prefab = SoulzFactory.Instance.CreateUICell_ClanInviteList(transform);
        // Cell height comes from the prefab's LayoutElement min height, and SetCellView is the
        // callback that fills each cell.
        m_scroler.Set ( 0, (int)prefab.GetComponent<LayoutElement>().minHeight, prefab.gameObject, SetCellView );

        m_buttons.Add ( eTab.SeeAll,       transform.FindChild<UISoulzButton>("SortingTab/SeeAll/btn_Area") );
        m_buttons[eTab.SeeAll].onClick.AddListener( () => {OnClick_Tab ( eTab.SeeAll ); } );
        m_buttons.Add ( eTab.Inviting,	    transform.FindChild<UISoulzButton>("SortingTab/Inviting/btn_Area") );
        m_buttons[eTab.Inviting].onClick.AddListener( () => {OnClick_Tab ( eTab.Inviting ); } );
        m_buttons.Add ( eTab.JoinPending,  transform.FindChild<UISoulzButton>("SortingTab/JoinPending/btn_Area") );
        m_buttons[eTab.JoinPending].onClick.AddListener( () => { OnClick_Tab ( eTab.JoinPending ); } );

        m_InvitingNum       = transform.FindChild<Text>("SortingTab/Inviting/Count_num");
        m_JoinPendingNum    = transform.FindChild<Text>("SortingTab/JoinPending/Count_num");

        m_WaitingNum        = transform.FindChild<Text>("LimitCount_num");
        m_WaitingNum.text   = string.Empty;

        is_inited = true;
    }

    void OnClick_Tab ( eTab _tab )
    {
        m_filter = _tab;
        UpdateTab();
    }

    void UpdateTab()
    {
        foreach (var d in m_buttons)
        {
            // The selected tab's button gets false and every other button gets true.
            bool isActive = m_filter != d.Key;
            d.Value.SetLayoutActive ( isActive );
        }

        // Both subsets are built on every call whatever the tab, because the counters show them at
        // all times; join_status 2 feeds Inviting and 1 feeds JoinPending.
        var memberDatasInvitng   = m_memberDatas.FindAll ( x => x.join_status == 2 );
        var memberDatasJoin      = m_memberDatas.FindAll ( x => x.join_status == 1 );

        if (m_filter == eTab.SeeAll)
        {
            m_memberDatas_filter = m_memberDatas;
        }
        else if (m_filter == eTab.Inviting)
        {
            m_memberDatas_filter = memberDatasInvitng;
        }
        else if (m_filter == eTab.JoinPending)
        {
            m_memberDatas_filter = memberDatasJoin;
        }

        m_InvitingNum.text = memberDatasInvitng.Count.ToString();
        m_JoinPendingNum.text = memberDatasJoin.Count.ToString();

        // Shows invited plus pending against the ClanInviteMax factor cut to an int; e.g. 3
        // invited, 2 pending and a factor of 10 give 5/10.
        m_WaitingNum.text = Util.Format("{0}/{1}", Mathf.Max ( 0, memberDatasInvitng.Count + memberDatasJoin.Count), (int)(TableUtil.GetClanFactorValue(eClanFactorType.ClanInviteMax) + float.Epsilon ));
        m_scroler.SetCount(m_memberDatas_filter.Count);
    }
    
    public override void ShowUI()
    {
        InitOnce();
        base.ShowUI();

        // The request is asynchronous, so SetData runs only when the reply arrives and the old
        // list stays until then.
        Net.Instance.ClanPreMember (SoulzData.myClanData.clan_uid, SetData );
    }

    public void SetData(List<Net.ClanMemberData> _memberDatas)
    {
        // The reply list is kept by reference, not copied.
        m_memberDatas = _memberDatas;
        UpdateTab();
    }

    public override void HideUI()
    {
        base.HideUI();
    }

    public void RemoveMember ( uint _uid )
    {
        // Does nothing when the uid is not in the list.
        var friendData = m_memberDatas.Find(x => x.user_uid == _uid);
        if (friendData != null)
        {
            m_memberDatas.Remove(friendData);
            m_scroler.SetCount(m_memberDatas.Count);
        }
    }

    public void UpdateRole ( List<Net.ChangeRoleData> _roleDatas )
    {
        foreach (var roleData in _roleDatas.Iter())
        {
            // Role entries whose uid is not found are skipped.
            int findIndex = m_memberDatas.FindIndex(x => x.user_uid == roleData.user_uid);
            if (findIndex >= 0)
                m_memberDatas[findIndex].role = roleData.role;
        }

        UpdateTab();
    }

    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        // Cells past the end of the filtered list are hidden instead of filled.
        if (m_memberDatas_filter.Count <= _dataIndex)
        {
            _Go.SetActive(false);
        }
        else
        {
            _Go.SetActive ( true );
            var script = _Go.GetComponent<UICell_ClanInviteList>();
            // ShowUI is handed to the cell as a callback; calling it requests the list from the
            // server again and redraws the page.
            script.SetData(m_memberDatas_filter[_dataIndex], ShowUI);
        }
    }
}
