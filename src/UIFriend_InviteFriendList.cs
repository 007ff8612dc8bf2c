/*
 * Builds the friend-invite panel, a multi-prefab scroller whose rows come from a mixed list of
 * marker objects and ProfileHive friend entries. InitOnce creates one hidden template per
 * eInviteCellType value and registers GetInvitePrefabType and SetCellViewInvite with the scroller,
 * which asks for a template index and then fills a row for each data index. ShowUI checks guest
 * status (the editor is always treated as logged in), and RefreshUI_InviteList rebuilds the list,
 * adding a login-prompt entry for guests and appending friends when the Hive friend request
 * answers. Row clicks come back to OnClick_InviteLoginCell or OnClick_InviteFriendCell, and a Yes
 * on the confirmation popup sends an invitation through NewHiveManager. UIFriend_InviteLoginCell
 * is the row that switches between a Hive layout and a Facebook layout and reports button IDs to
 * its callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using static Net;
using TBL.DataTable;
using hive;

/// <summary>
/// UIFriend_InviteFriendList.cs
/// 친구 초대 리스트
/// </summary>
public class UIFriend_InviteFriendList : MonoBehaviour
{
	/// <summary>
	/// Created in InitOnce and null until then, so ShowUI and RefreshUI_InviteList depend on
	/// InitOnce having run first.
	/// </summary>
	SoulzScrollerController_Multi m_scrollerInvite;

    GameObject                   m_NoLogin_text;
    Text m_awardLimit_text = null;
    Text m_award_Help_text = null;
	/// <summary>
	/// Guards InitOnce so templates and listeners are added only once.
	/// </summary>
	bool                         m_inited = false;
    /// <summary>
    /// Rows in display order, holding CellDataHiveLogin, CellDataFacebookFriends or ProfileHive
    /// instances; the runtime type of each entry picks both the template and how the row is filled.
    /// </summary>
    List<object>                 m_inviteList = new List<object>();

    public void InitOnce()
	{
		if (m_inited)
			return;

		//초대
		m_scrollerInvite = SoulzUnityExtention.FindChild<Transform>(transform, "InviteSection/Contents").gameObject.AddComponent<SoulzScrollerController_Multi>();

        // The two lists are parallel and indexed by eInviteCellType value, so entry i of each must
        // come from the same template; the scroller uses the int from GetInvitePrefabType as that
        // index.
        List<GameObject> prefab_object_list     = new List<GameObject>();
        List<float>      prefab_min_height_list = new List<float>();
        
        // Runs for HiveLogin, BringFacebookFriends and FriendData in enum order and stops before
        // Max, giving three templates.
        for (eInviteCellType ii = eInviteCellType.HiveLogin; ii < eInviteCellType.Max; ++ii)
        {
            var cp      = SoulzFactory.Instance.CreateUIFriendInvite(transform, ii);
            // Templates stay hidden because they are only the patterns the scroller copies.
            cp.gameObject.SetActive(false);

            prefab_object_list.Add(cp.gameObject);
            // Each template must carry a LayoutElement, whose minHeight becomes that row type's
            // height.
            prefab_min_height_list.Add(cp.GetComponent<LayoutElement>().minHeight);
        }

        // Starts with zero rows; RefreshUI_InviteList sets the real count later.
        m_scrollerInvite.Set(0, prefab_min_height_list, prefab_object_list, GetInvitePrefabType, SetCellViewInvite);

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "InviteSection/UICell_InviteQR/btnArea").onClick.AddListener(OnClick_InviteQR);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "InviteSection/UICell_InviteLink/btnArea").onClick.AddListener(OnClick_InviteLink);


		//하이브 로그인 상태에 따른 처리
		m_NoLogin_text = SoulzUnityExtention.FindChild<Text>(transform, "InviteSection/NoLogin_text").gameObject;
		m_NoLogin_text.SetActive(false);


        m_awardLimit_text = SoulzUnityExtention.FindChild<Text>(transform, "InviteSection/Limit_text");
        GameUtil.SetDisableUITextLocalize(m_awardLimit_text.gameObject);
        // This text is built only here, from a string-table format filled with 0 and 25, and is
        // not updated anywhere else in this class.
        m_awardLimit_text.text = Util.Format(TableUtil.GetString(1000013380), 0, 25);

        m_award_Help_text = SoulzUnityExtention.FindChild<Text>(transform, "InviteSection/Help_text");
        GameUtil.SetDisableUITextLocalize(m_award_Help_text.gameObject);
        // Filled once here with the value 1 and not changed later.
        m_award_Help_text.text = Util.Format(TableUtil.GetString(1000013323), 1);

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "InviteSection/Mail_button/btnArea").onClick.AddListener(OnClick_GotoMail);


		m_inited = true;
	}

    private void OnClick_GotoMail()
    {
        LobbyController.Instance.Shortcut(LobbyMenu.MailBox);
    }

    /// <summary>
    /// Fill callback the scroller calls with a reused row object and a data index. An index past
    /// the list end hides the row; for example, with 3 entries, index 3 is hidden. If the row's
    /// component does not match the entry type, the cast yields null and the row stays active but
    /// unfilled.
    /// </summary>
    void SetCellViewInvite(GameObject _Go, int _dataIndex)
    {
		if (_Go == null)
			return;

        if (m_inviteList.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

		_Go.SetActive(true);

        UIFriend_InviteCellBase _uiType = _Go.GetComponent<UIFriend_InviteCellBase>();

        object data = m_inviteList[_dataIndex];

        // Both marker types use UIFriend_InviteLoginCell and differ only in the button ID that
        // picks its layout.
        if (data is CellDataHiveLogin)
        {
            UIFriend_InviteLoginCell _cell       = _uiType as UIFriend_InviteLoginCell;
            if (_cell == null)
                return;

            _cell.SetData(UIFriend_InviteLoginCell.eButtonID.HiveLogin, OnClick_InviteLoginCell);
        }
        else if (data is CellDataFacebookFriends)
        {
            UIFriend_InviteLoginCell _cell       = _uiType as UIFriend_InviteLoginCell;
            if (_cell == null)
                return;

            _cell.SetData(UIFriend_InviteLoginCell.eButtonID.BringFacebookFriends, OnClick_InviteLoginCell);
        }
        else if (data is ProfileHive)
        {
            UIFriend_InviteFriendCell _cell       = _uiType as UIFriend_InviteFriendCell;
            if (_cell == null)
                return;

            _cell.SetData(data as ProfileHive, OnClick_InviteFriendCell);
        }
    }

    /// <summary>
    /// Values are both the template indices built in InitOnce and the results of
    /// GetInvitePrefabType, so their order must match the template list; Max is only the loop
    /// bound.
    /// </summary>
    public enum eInviteCellType
    {
        HiveLogin,              //초대할 친구를 찾기 위해 하이브 로그인을 유도하는 셀
        BringFacebookFriends,   //페이스북 친구를 가져올 수 있으면 띄우는 셀
        FriendData,             //친구 정보가 있는 실제 친구 셀
        Max,
    }

    /// <summary>
    /// Empty marker type; only its runtime type matters, telling both row builders to use the
    /// login-prompt row.
    /// </summary>
    public class CellDataHiveLogin
    {
    }

    public class CellDataFacebookFriends
    {
    }

    /// <summary>
    /// Maps a data index to a template index by entry type: CellDataHiveLogin gives 0,
    /// CellDataFacebookFriends gives 1, and anything else gives 2. An index past the list end
    /// returns 0, and SetCellViewInvite hides that row.
    /// </summary>
    int GetInvitePrefabType(int _dataIndex)
	{
		if (m_inviteList.Count > _dataIndex)
        {
            object data = m_inviteList[_dataIndex];

            if (data is CellDataHiveLogin)
            {
                return (int)eInviteCellType.HiveLogin;
            }

            if (data is CellDataFacebookFriends)
            {
                return (int)eInviteCellType.BringFacebookFriends;
            }

            return (int)eInviteCellType.FriendData;
        }


		return 0;
	}


	/// <summary>
	/// Runs InitOnce first, so the panel can be shown on an object that was never initialized.
	/// </summary>
	public void ShowUI()
	{
        InitOnce();

        // In the editor the guest check is skipped and the Hive friend list is always requested.
        if (!Application.isEditor)
        {
            if (!SoulzData.hiveData.IsGuest())
            {
                m_NoLogin_text.SetActive(false);
                RefreshUI_InviteList(eInviteTab.Hive);
            }
            else
            {
                // Guests see the no-login text and get only the login-prompt row, with no friend
                // request.
                m_NoLogin_text.SetActive(true);
                RefreshUI_InviteList(eInviteTab.None);
            }
        }
        else
        {
            m_NoLogin_text.SetActive(false);
            RefreshUI_InviteList(eInviteTab.Hive);
        }
	}


	/// <summary>
	/// 친구 초대 리스트
	/// </summary>
	enum eInviteTab
	{
		None,
		Hive,
	}

	/// <summary>
	/// Clears the list and sets the count to 0 first, so the view is empty until the callback
	/// answers. A guest gets a CellDataHiveLogin row at index 0. On the Hive tab, friends are
	/// appended after it; for example, a login row plus 4 friends sets the count to 5.
	/// </summary>
	void RefreshUI_InviteList(eInviteTab _invite_tab)
	{
        m_inviteList.Clear();
        m_scrollerInvite.SetCount(0);


        if(SoulzData.hiveData.IsGuest())
        {
            m_inviteList.Add(new CellDataHiveLogin());
        }


		if (_invite_tab == eInviteTab.Hive)
		{
            // Only this callback sets a nonzero row count; it appends to whatever the list holds
            // when it runs.
            NewHiveManager.Instance.GetFriends(FriendType.OUT_GAME, delegate (List<ProfileHive> __friendList)
            {
                m_inviteList.AddRange(__friendList.ToArray());
                m_scrollerInvite.SetCount(m_inviteList.Count);
            });
		}
	}





	// 초대코드 화면을 연다
	private void OnClick_InviteQR()
	{
		NewHiveManager.Instance.AcquisitionSharePopup(eHiveAcquisitionShareType.qrcodeShare);
	}


    private void OnClick_InviteLink()
	{
        NewHiveManager.Instance.AcquisitionSharePopup(eHiveAcquisitionShareType.linkShare);
	}

    /// <summary>
    /// For the HiveLogin button, opens the Hive ask panel only while the player is still a guest.
    /// </summary>
    private void OnClick_InviteLoginCell(UIFriend_InviteLoginCell.eButtonID _btn_id)
    {
        if (_btn_id == UIFriend_InviteLoginCell.eButtonID.BringFacebookFriends)
        {

        }
        else if (_btn_id == UIFriend_InviteLoginCell.eButtonID.HiveLogin)
        {
            if (SoulzData.hiveData.IsGuest())
            {
                UIPopUp_AskPanel_Hive.ShowUIHelper(null);
            }
        }
    }

    /// <summary>
    /// Ignores every button except Invite. The confirmation text includes the friend's identifier,
    /// and only a Yes sends the localized invite text to that profile's vid and uid.
    /// </summary>
    private void OnClick_InviteFriendCell(UIFriend_InviteFriendCell.eButtonID _btn_id, ProfileHive _data)
    {
        if (_btn_id != UIFriend_InviteFriendCell.eButtonID.Invite)
            return;



        string ask_str = Util.Format(TableUtil.GetString(eStringID.ASK_INVITE_FRIEND_MSG), _data.identifier);

        UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, ask_str, (ePopUpAskResult __ask_result) => {
            if (__ask_result == ePopUpAskResult.Yes)
            {
                NewHiveManager.Instance.SendInvitationMessage(_data.vid, _data.uid, TableUtil.GetString(eStringID.INVITE_FRIEND_MSG));
            }
        });
    }
}


/// <summary>
/// One prefab holds both a Hive child and a Facebook child, and SetData shows the one matching the
/// given button ID.
/// </summary>
public class UIFriend_InviteLoginCell : UIFriend_InviteCellBase
{
    public enum eButtonID
    {
        None,
        HiveLogin,
        BringFacebookFriends,
    }

    eButtonID m_layout;

    GameObject m_hiveLogin;
    GameObject m_facebookFriends;

    /// <summary>
    /// Replaced on each SetData because the scroller reuses rows for different entries.
    /// </summary>
    Action<eButtonID>  m_OnClick_Event;

    bool m_inited = false;

    /// <summary>
    /// Wires each child's button to report its own fixed ID through OnClick_Button.
    /// </summary>
    public void InitOnce()
    {
        if (m_inited)
            return;

        m_hiveLogin         = SoulzUnityExtention.FindChild<Transform>(transform, "Hive").gameObject;
        m_facebookFriends   = SoulzUnityExtention.FindChild<Transform>(transform, "Facebook").gameObject;


        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Facebook/btnArea").onClick.AddListener(() => { OnClick_Button(eButtonID.BringFacebookFriends); });
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Hive/btnArea").onClick.AddListener(() => { OnClick_Button(eButtonID.HiveLogin); });

        m_inited = true;
    }

    /// <summary>
    /// Calls InitOnce itself, so a freshly copied row works without a separate setup call. The
    /// value None hides both children.
    /// </summary>
    public void SetData(eButtonID _btn_id, Action<eButtonID> _OnClick_Event)
    {
        InitOnce();

        m_layout            = _btn_id;
        m_OnClick_Event     = _OnClick_Event;

        m_hiveLogin.SetActive(m_layout == eButtonID.HiveLogin);
        m_facebookFriends.SetActive(m_layout == eButtonID.BringFacebookFriends);

    }


    /// <summary>
    /// Forwards the ID the pressed button was wired with, not m_layout; nothing happens until
    /// SetData has supplied a callback.
    /// </summary>
    void OnClick_Button(eButtonID _btn_id)
    {
        if (m_OnClick_Event != null)
        {
            m_OnClick_Event(_btn_id);
        }
    }


}
