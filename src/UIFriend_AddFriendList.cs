/*
 * Add-friend panel with three sources: recommended users, Hive in-game friends and keyword search.
 * SetTabProcess starts the asynchronous request for a tab, and each reply callback stores its data
 * in a field and calls RefreshUI. RefreshUI rebuilds m_scrollDataList and resizes the scroller.
 * The scroller draws two entries per row through SetCellView, which points each row's callbacks
 * back to OnClick_AddFriend and OnUserInfo. A successful add refreshes the current tab and the
 * friend panel's list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class UIFriend_AddFriendList : MonoBehaviour 
{
	public enum eTab
    { 
        Recommand,
		Hive,
		Search
    }

	InputField m_keyword;
	SoulzScrollerController	m_scroler;

	/// <summary>
	/// Mixed data objects passed to each row's SetData, which picks the layout by runtime type.
	/// Scroller row r shows entries 2r and 2r+1.
	/// </summary>
	List<object>				m_scrollDataList	= new List<object>();
	/// <summary>
	/// The Recommand button is wired in InitOnce but never added here, so RefreshUI toggles the
	/// layout of the Hive button alone.
	/// </summary>
	Dictionary<eTab, UISoulzButton>			m_tabBtnDic			= new Dictionary<eTab, UISoulzButton>();

	Net.GetUserInfosByUserGradeAck		m_userInfosByUserGradeAck;

    List<Net.FindUserData> m_searchUserList = new List<Net.FindUserData>();
	List<hive.ProfileHive> m_hiveFriendList	= new List<hive.ProfileHive>();


	/// <summary>
	/// Stays false until the first RefreshUI after ShowUI, so the tutorial check runs once per
	/// opening.
	/// </summary>
	bool	m_isRefreshed		= false;
	eTab	m_tab				= eTab.Recommand;
	bool is_inited = false;
	public void InitOnce()
	{
		if (this.is_inited == true)
		{
			return;
		}

		this.transform.FindChild<UISoulzButton>("Search/SearchBT/btn_Area").onClick.AddListener(this.OnClick_Search);

		this.m_keyword = this.transform.FindChild<InputField>("Search/InputField");
		this.m_keyword.onValueChanged.AddListener(this.OnInputTitle);

		m_scroler = this.transform.Find("Contents").gameObject.AddComponent<SoulzScrollerController>();
		GameObject cellObject = SoulzFactory.Instance.CreateUIcellObject(this.transform, "UICell_FriendAddList_Group");
		// The prefab's LayoutElement minHeight, truncated to int, is passed to the scroller
		// together with the prefab and SetCellView as the row callback.
		int viewIndex = (int)cellObject.GetComponent<LayoutElement>().minHeight;
		m_scroler.Set(0,viewIndex, cellObject, this.SetCellView);

        this.transform.Find("SourceTab/Recommand").gameObject.SetActive(true);

		UISoulzButton btn = null;

		m_tabBtnDic.Clear();
		btn = this.transform.FindChild<UISoulzButton>("SourceTab/Recommand/btn_Area");		btn.image.raycastTarget = true;	btn.gameObject.SetActive(true);btn.onClick.AddListener(()=>this.OnClick_Tab(eTab.Recommand));
		btn = this.transform.FindChild<UISoulzButton>("SourceTab/Hive/btn_Area");			btn.image.raycastTarget = true;	btn.gameObject.SetActive(true);btn.onClick.AddListener(()=>this.OnClick_Tab(eTab.Hive));			m_tabBtnDic.Add(eTab.Hive, btn);

		this.is_inited = true;
	}

	void OnInputTitle(string _inputString)
    {
        // The field text is replaced with the trimmed and converted string, and OnClick_Search
        // later sends exactly that text.
        string changeString = GameUtil.ChangeInputString(_inputString.Trim());
        m_keyword.text = changeString;
    }

    public void OnClick_Search()
    {
		this.SetTabProcess(eTab.Search);
    }

    #region Scroller
    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
        {
            return;
        }

        // Row r needs entry 2r. With 5 entries, rows 0 to 2 have a left entry (indexes 0, 2 and
        // 4), while a row 3 would need index 6 and is hidden.
        if (m_scrollDataList.Count <= _dataIndex * 2) // 2달린데 마지막이 홀수일때
        {
            _Go.SetActive(false);
            return;
        }
        else
        {
            _Go.SetActive(true);
        }

        Transform __go = null;
        UIFriend_AddFriendCell __cell = null;

        {
            // The left cell shows entry 2r and the right cell shows entry 2r+1. That entry index
            // also identifies the tutorial button.
            int __dataIndex = _dataIndex * 2;
            __go = _Go.transform.Find("UICell_FriendAdd");

            __cell = __go.gameObject.GetComponent<UIFriend_AddFriendCell>();
            if (__cell == null)
            {
                // The cell component is added the first time a row is drawn if the prefab lacks
                // it.
                __cell = __go.gameObject.AddComponent<UIFriend_AddFriendCell>();
            }

            __cell.SetData(m_scrollDataList[__dataIndex]);

            // Callbacks are reassigned on every draw, so a reused row always reports to this list.
            __cell.onClick_Event	= this.OnClick_AddFriend;
			__cell.onClick_UserInfo	= this.OnUserInfo;

			TutorialManager.Instance.ResetTutorialButton(
				eTutBtnID_Arg0.UIFriendPanel_Tab_AddFriend_Cell, __dataIndex, eTutBtnID_Arg2.AddFriendButton
				,__cell.GetAddButtonArea());
		}

        {
            int __dataIndex = _dataIndex * 2 + 1;
            __go = _Go.transform.Find("UICell_FriendAdd (1)");

            __cell = __go.gameObject.GetComponent<UIFriend_AddFriendCell>();
            if (__cell == null)
            {
                __cell = __go.gameObject.AddComponent<UIFriend_AddFriendCell>();
            }

            // With an odd count, the last row's right cell is hidden. For example, with 5 entries,
            // row 2 would need index 5, which is out of range.
            if (m_scrollDataList.Count <= __dataIndex)
            {
                __go.gameObject.SetActive(false);
                return;
            }
            __go.gameObject.SetActive(true);

            __cell.SetData(m_scrollDataList[__dataIndex]);

			__cell.onClick_Event	= this.OnClick_AddFriend;
			__cell.onClick_UserInfo	= this.OnUserInfo;

			TutorialManager.Instance.ResetTutorialButton(
				eTutBtnID_Arg0.UIFriendPanel_Tab_AddFriend_Cell, __dataIndex, eTutBtnID_Arg2.AddFriendButton
				,__cell.GetAddButtonArea());
        }
    }

    void OnClick_AddFriend(UIFriend_AddFriendCell _Cell)
    {
        // A positive uid means an in-game user. Otherwise the Hive vid is tried, and a row with
        // neither does nothing.
        uint uuid = _Cell.GetUserUid();
		if (uuid > 0)
		{
			Net.Instance.AddFriend(uuid, (bool __success, Net.UserData	__user)=>
			{
				if (__success)
				{
					if (this.m_tab == eTab.Search) // 검새탭때는 검색탭에서 지워준다
					{
						// On the search tab the added user is removed from the stored results so
						// the redraw drops them at once. The recommend tab instead relies on the
						// IsMyFriend checks in RefreshUI.
						var findData = m_searchUserList.Find(it => it.user_uid == __user.user_uid);
						if (findData != null)
						{
							m_searchUserList.Remove(findData);
						}
					}
					
					this.RefreshUI(m_tab);			// 친구추가후 내 친구인걸 서버가 알 때까지 텀이 있다. 그사이에 변경된 상태로 UI를 그리면 어색해 보인다 즉 행동을 한 순간 상태를 변경시킨다.

					UIManager.Instance.GetUI_N<UIFriendPanelNew2>().RefreshFriendList(false);
				}
				else
				{
					// On failure, any running tutorial is stopped.
					if (TutorialManager.Instance.IsPlaying())
						TutorialManager.Instance.Stop();
				}
			});
			return;
		}

		string hiveVid = _Cell.GetHiveVid();
		bool isHiveFriend = !string.IsNullOrEmpty(hiveVid);
		if (isHiveFriend)
		{
            Net.Instance.AddFriend(hiveVid, _Cell.GetHiveIdentifier(), (bool __success, Net.UserData	__userWithHive)=>
			{
				if (__success)
				{
					this.RefreshUI(m_tab);

					UIManager.Instance.GetUI_N<UIFriendPanelNew2>().RefreshFriendList(false);
				}
				else
				{
					if (TutorialManager.Instance.IsPlaying())
						TutorialManager.Instance.Stop();
				}
			});
			return;
		}
    }

	void OnUserInfo(UIFriend_AddFriendCell _Cell)
	{
		// Taps are ignored while an input delay is active, and the 0.5 second delay set below
		// blocks repeated popups.
		if (InputDelayManager.Instance.HasDelay() == true)
			return;

		uint uuid = _Cell.GetUserUid();
		// Hive rows return uid 0, so tapping them opens no popup.
		if (uuid > 0)
		{
			InputDelayManager.Instance.SetDelay(0.5f);
			UIPopUp_UserInfoNew.ShowUIHelper(_Cell.GetUserUid(), null);
		}
	}
    #endregion

    public void ShowUI()
	{
		this.gameObject.SetActive(true);
		this.InitOnce();

		// Reset so the first RefreshUI after opening runs the tutorial check.
		m_isRefreshed = false;

		this.SetTabProcess(eTab.Recommand);
    }

    void OnClick_Tab(eTab _tab)
    {
		this.SetTabProcess(_tab);
    }

	void SetTabProcess(eTab _tab)
    {
        if (_tab == eTab.Recommand) // 추천 친구
        {
			// The reply arrives later, and RefreshUI runs in the callback, so the tab switches
			// only once data exists.
			Net.Instance.GetUserInfosByUserGrade((Net.GetUserInfosByUserGradeAck __ack)=> 
			{
				this.m_userInfosByUserGradeAck = __ack;
				this.RefreshUI(eTab.Recommand);
			});
        }
		else if (_tab == eTab.Hive)
        {
			// Guests get a popup instead of a Hive request. The list is cleared before the request
			// so it holds only the latest reply.
			if (SoulzData.hiveData.IsGuest() == false)
			{
				m_hiveFriendList.Clear();

				NewHiveManager.Instance.GetFriends(hive.FriendType.IN_GAME, (List<hive.ProfileHive> __friendList)=>
				{
					m_hiveFriendList.AddRange(__friendList);
					this.RefreshUI(eTab.Hive);
				});
			}
			else 
			{
				UIPopUp_AskPanel_Hive.ShowUIHelper(null);
			}
        }
		else if (_tab == eTab.Search)
		{
			// Sends the current keyword. Each reply replaces the earlier results, and a null list
			// shows an empty tab.
			Net.Instance.FindUser(this.m_keyword.text, (Net.FindUserAck _find_user_ack)=>
			{
				this.m_searchUserList.Clear();
				if (_find_user_ack.find_user_list != null)
				{
					this.m_searchUserList.AddRange(_find_user_ack.find_user_list);
				}
				
				this.RefreshUI(eTab.Search);
			});
		}
    }

    void RefreshUI(eTab _tab)
    {
        // Records the tab so a later add refreshes the same one.
        this.m_tab = _tab;

		m_tabBtnDic.ToList().ForEach(kv=>kv.Value.SetLayoutActive(kv.Key != _tab));
		m_scrollDataList.Clear();
		int tutorialFriendCount = 0;
		if (m_tab == eTab.Recommand)
		{
			List<object> notFriendDataList = new List<object>();
			List<object> isFriendDataList = new List<object>();

			// 추천 친구 (이미 친구인 사람들은 목록에서 뒤로옮김)
			var user_infos = m_userInfosByUserGradeAck.user_infos;
			// Non-friends come first and friends after, with order kept inside each group. For
			// example, server users A (friend) and B, then opponent C, give B, C, A.
			foreach (var it in user_infos)
			{
				if (SoulzData.IsMyFriend(it.user_uid))	// 이미 친구인가
				{
					isFriendDataList.Add(it);
					continue;
				}

				
				notFriendDataList.Add(it);
			}

			// 최근 상대 5명 (이미 친구인 사람들은 목록에서 뒤로옮김)
			var metUserList = PlayerPrefsManager.BattleOpponentUserInfo.OpponentUserList;

			// Counts every opponent examined, friend or not, so at most the first five saved
			// opponents are added.
			int currMetUserCount = 0;
			foreach (var it in metUserList)
			{
				if (SoulzData.IsMyFriend(it.user_uid))	// 이미 친구인가
				{
					isFriendDataList.Add(it);
				}
				else
				{
					notFriendDataList.Add(it);
				}

				currMetUserCount++;
				if (currMetUserCount >= 5)
				{
					break;
				}
			}

			// Only recommended non-friends count for the tutorial. For the other tabs the value
			// stays 0.
			tutorialFriendCount = notFriendDataList.Count;
			m_scrollDataList.AddRange(notFriendDataList);
			m_scrollDataList.AddRange(isFriendDataList);
		}
		else if (m_tab == eTab.Hive)
        {
			foreach (var it in m_hiveFriendList)
			{
                m_scrollDataList.Add(it);
			}
        }
		else if (m_tab == eTab.Search)
		{
			for (int i = 0; i < m_searchUserList.Count; ++i)
			{
				m_scrollDataList.Add(m_searchUserList[i]);
			}
		}

        m_scroler.SetCount(0);

		// Two entries per row, rounded up: 7 entries give CeilToInt(3.5) = 4 rows.
		m_scroler.SetCount(Mathf.CeilToInt(m_scrollDataList.Count / 2.0f));

		if (m_isRefreshed == false)
			TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.LobbyFriendPanel_AddFriend, tutorialFriendCount, -1, -1);
		
		m_isRefreshed = true;
    }
}
