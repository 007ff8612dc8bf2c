/*
 * Friend panel with five tabs, each backed by a part prefab loaded on first use. InitOnce wires
 * the tab buttons and fills userListUIList with null slots. SetTab requests LoadPart for an empty
 * slot, and OnLoadedPart later stores the loaded child and adds that tab's list component. SetTab
 * toggles buttons and parts, then calls ShowUI on the selected list once its part exists. InitOnce
 * must run before ShowUI_PostProcess, which reads the AddFriend button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System.Collections.Generic;

/// <summary>
/// 패널 자체의 이름제외한 예약어를 사용하지 마세요. 
/// 
/// btn_Exit 의 sf-btn-close-001 버튼처럼 정해진 예약어는 예외입니다.
/// </summary>
public class UIFriendPanelNew2 : UIPanelBase {
	//* UI 
	private struct PartPrefab {
		/// <summary>
		/// Each value is both the name given to LoadPart and the child name OnLoadedPart looks up
		/// with transform.Find; the invite reward part is named InviteReward.
		/// </summary>
		public const string FriendList = "FriendList";
		public const string FriendRequestList = "FriendRequestList";
		public const string AddFriendList = "AddFriendList";
		public const string InviteFriendList = "InviteFriendList";
		public const string InviteRewardList = "InviteReward";
	}

	private bool is_inited;
	public enum eTab { None, FriendList, RecievedList, AddFriend, InviteFriend, InviteReward }
	public eTab m_currentTab;

	/// <summary>
	/// Used only as the denominator in the friend count label.
	/// </summary>
	private int MaxFriendCount = 50;
	private Dictionary<eTab, UISoulzButton> m_tabBtnList = new Dictionary<eTab, UISoulzButton>();
	/// <summary>
	/// Holds the loaded part for each tab, or null until that part has loaded.
	/// </summary>
	private Dictionary<eTab, Transform> userListUIList = new Dictionary<eTab, Transform>();


	/// <summary>
	/// 버튼, 사운드, 기타 연결설정
	/// 
	/// 이 UI에서 사용할 부분 리스트는 OnLoadedPart 콜백 이후에 설정하도록합니다.
	/// </summary>
	public override void InitOnce() {
		// Without this guard, a second call would make the Dictionary.Add calls below throw on
		// duplicate keys.
		if (is_inited) {
			return;
		}

		CreateTitleTop().InitOnce(OnClick_TopTitle_Exit, OnClick_TopTitle_Exit
			, PopUp_SoulCashPanel, PopUp_HelpPanel);

		m_tabBtnList.Clear();
		m_tabBtnList.Add(eTab.FriendList, transform.FindChild<UISoulzButton>("ListTab/FriendList/btn_Area"));
		m_tabBtnList[eTab.FriendList].onClick.AddListener(() => { OnClick_TabBtn(eTab.FriendList); });
		m_tabBtnList.Add(eTab.RecievedList, transform.FindChild<UISoulzButton>("ListTab/RecievedList/btn_Area"));
		m_tabBtnList[eTab.RecievedList].onClick.AddListener(() => { OnClick_TabBtn(eTab.RecievedList); });
		m_tabBtnList.Add(eTab.AddFriend, transform.FindChild<UISoulzButton>("ListTab/AddFriend/btn_Area"));
		m_tabBtnList[eTab.AddFriend].onClick.AddListener(() => { OnClick_TabBtn(eTab.AddFriend); });
		m_tabBtnList.Add(eTab.InviteFriend, transform.FindChild<UISoulzButton>("ListTab/InviteFriend/btn_Area"));
		m_tabBtnList[eTab.InviteFriend].onClick.AddListener(() => { OnClick_TabBtn(eTab.InviteFriend); });
		m_tabBtnList.Add(eTab.InviteReward, transform.FindChild<UISoulzButton>("ListTab/InviteReward/btn_Area"));
		m_tabBtnList[eTab.InviteReward].onClick.AddListener(() => { OnClick_TabBtn(eTab.InviteReward); });
		
		// Null slots are added up front so the indexer reads in SetTab, RefreshFriendList and
		// FriendAcceptReq find a key for every tab.
		userListUIList.Add(eTab.FriendList, null);
		userListUIList.Add(eTab.RecievedList, null);
		userListUIList.Add(eTab.AddFriend, null);
		userListUIList.Add(eTab.InviteFriend, null);
		userListUIList.Add(eTab.InviteReward, null);

		is_inited = true;
	}

	/// <summary>
	/// LoadPart 콜백
	/// </summary>
	public override void OnLoadedPart(string str) {
		base.OnLoadedPart(str);

		// Names that match no constant are handled only by the base class.
		if (str == PartPrefab.FriendList) {
			userListUIList[eTab.FriendList] = this.transform.Find(PartPrefab.FriendList);
			userListUIList[eTab.FriendList].gameObject.AddComponent<UIFriend_FriendList>();
		} else if (str == PartPrefab.FriendRequestList) {
			userListUIList[eTab.RecievedList] = this.transform.Find(PartPrefab.FriendRequestList);
			userListUIList[eTab.RecievedList].gameObject.AddComponent<UIFriend_FriendRequestList>();
		} else if (str == PartPrefab.AddFriendList) {
			userListUIList[eTab.AddFriend] = this.transform.Find(PartPrefab.AddFriendList);
			userListUIList[eTab.AddFriend].gameObject.AddComponent<UIFriend_AddFriendList>();
		} else if (str == PartPrefab.InviteFriendList) {
			userListUIList[eTab.InviteFriend] = this.transform.Find(PartPrefab.InviteFriendList);
			userListUIList[eTab.InviteFriend].gameObject.AddComponent<UIFriend_InviteFriendList>();
		} else if (str == PartPrefab.InviteRewardList) {
			userListUIList[eTab.InviteReward] = this.transform.Find(PartPrefab.InviteRewardList);
			userListUIList[eTab.InviteReward].gameObject.AddComponent<UIFriend_InviteRewardList>();
		}
	}

	/// <summary>
	/// Hides the lobby's default panel before opening this panel through UIManager.
	/// </summary>
	public static void ShowUIHelper() {
		LobbyController.Instance.HideLobbyDefaultPanel();
		UIManager.Instance.ShowUI_N<UIFriendPanelNew2>();
	}

	public override void ShowUI(params object[] _params) {
		InitOnce();
		base.ShowUI(_params);
	}

	/// <summary>
	/// UIPanelBase의 오버라이딩 메소드입니다
	/// </summary>
	public override void ShowUI_PostProcess() {
		//* UI를 보여줄 때 호출되는 메소드입니다. 

		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIFriendPanel_Tab_AddFriend, m_tabBtnList[eTab.AddFriend]);

		m_TitleTopPanel.SetData(eTitleMenuID.Friend); 
		// Fewer than three friends opens the add-friend tab, so 2 friends gives AddFriend and 3
		// gives FriendList.
		if (SoulzData.GetFriendCount() < 3) {
			m_currentTab = eTab.AddFriend;
		}
		else {
			m_currentTab = eTab.FriendList;
		}

		UpdateUI();
	}

	public override void ManagedRefresh() {
		base.ManagedRefresh();
		UpdateUI();
	}

	/// <summary>
	/// SetTab runs even when the tab is unchanged, so the current list's ShowUI is called again on
	/// each refresh.
	/// </summary>
	private void UpdateUI() {
		SetFriendCount(SoulzData.friend_list.Count);
		SetRequestCount(SoulzData.friend_request_list.Count);
		SetTab(m_currentTab);
	}
	/// <summary>
	/// Forwards the accepted uid only when the request list part has loaded; otherwise the call
	/// does nothing.
	/// </summary>
	public void FriendAcceptReq(ulong friend_uid) {
		if (userListUIList[eTab.RecievedList] != null) {
			userListUIList[eTab.RecievedList].gameObject.GetComponent<UIFriend_FriendRequestList>().FriendAcceptReq(friend_uid);
		}
	}

	/// <summary>
	/// UIPanelBase의 오버라이딩 메소드입니다
	/// 
	/// 패널이 닫히기 전에 호출되는 메소드입니다.
	/// </summary>
	public override void HideUI() {
		//* UI가 닫히기 전에 호출되는 메소드입니다.

		NotifyManager.Instance.RemoveNotify(eNotifyType.Friend);

		base.HideUI();

		LobbyController.Instance.OnHide_UIFriendPanel();
	}

	/// <summary>
	/// Closing by the escape key or by the title exit button both close the panel and make the same
	/// achievement call.
	/// </summary>
	public override void OnEscapeKeyPress() {
		HideUISelf();
		GooglePlayManager.getInstance().AchievementsUnlockAddFriend();
	}

	private void OnClick_TopTitle_Exit() {
		HideUISelf();
		GooglePlayManager.getInstance().AchievementsUnlockAddFriend();
	}

	private void OnClick_TabBtn(eTab tab) {
		// Clicks on the invite reward tab are ignored, as are clicks on the tab already shown.
		if (tab == eTab.InviteReward) {
			return;
		}
		if (m_currentTab == tab) {
			return;
		}
		SetTab(tab);
	}

	private void SetTab(eTab tab) {
		m_currentTab = tab;

		// LoadPart is asynchronous, so on this call the slot is still null and the list is not
		// shown here; ShowUI runs on a later SetTab made after OnLoadedPart has filled the slot.
		if (userListUIList[m_currentTab] == null) {
			//LoadPart로 붙어있는 항목은 프리팹 로드가 비동기로 들어간다.
			if (m_currentTab == eTab.FriendList) {
				LoadPart(PartPrefab.FriendList);
			} else if (m_currentTab == eTab.RecievedList) {
				LoadPart(PartPrefab.FriendRequestList);
			} else if (m_currentTab == eTab.AddFriend) {
				LoadPart(PartPrefab.AddFriendList);
			} else if (m_currentTab == eTab.InviteFriend) {
				LoadPart(PartPrefab.InviteFriendList);
			} else if (m_currentTab == eTab.InviteReward) {
				LoadPart(PartPrefab.InviteRewardList);
			}
		}

		// The selected tab's button gets SetLayoutActive(false) and its part is activated; every
		// other button gets true and its part, if loaded, is deactivated.
		foreach (var btn in m_tabBtnList) {
			if (btn.Key == tab) {
				btn.Value.SetLayoutActive(false);

				if (userListUIList[btn.Key] != null) {
					userListUIList[btn.Key].gameObject.SetActive(true);
				}
			} else {
				btn.Value.SetLayoutActive(true);
				if (userListUIList[btn.Key] != null) {
					userListUIList[btn.Key].gameObject.SetActive(false);
				}
			}
		}

		if (userListUIList[m_currentTab] == null) {
			return;
		}

		switch (m_currentTab) {
			case eTab.FriendList:
				userListUIList[m_currentTab].gameObject.GetComponent<UIFriend_FriendList>().ShowUI();
				break;

			case eTab.RecievedList:
				userListUIList[m_currentTab].gameObject.GetComponent<UIFriend_FriendRequestList>().ShowUI();
				break;

			case eTab.InviteFriend:
				userListUIList[m_currentTab].gameObject.GetComponent<UIFriend_InviteFriendList>().ShowUI();
				break;

			case eTab.AddFriend:
				userListUIList[m_currentTab].gameObject.GetComponent<UIFriend_AddFriendList>().ShowUI();
				break;

			case eTab.InviteReward:
				userListUIList[m_currentTab].gameObject.GetComponent<UIFriend_InviteRewardList>().ShowUI();
				break;
		}
	}

	/// <summary>
	/// Does nothing until the friend list part has loaded and carries UIFriend_FriendList.
	/// send_packet passes straight to RefreshUI, and the tab counts are then updated from
	/// SoulzData.
	/// </summary>
	public void RefreshFriendList(bool send_packet = false) {
		if (userListUIList[eTab.FriendList] == null) {
			return;
		}

		UIFriend_FriendList script_friendList = userListUIList[eTab.FriendList].gameObject.GetComponent<UIFriend_FriendList>();

		if (script_friendList == null) {
			return;
		}

		if (send_packet) {
			script_friendList.RefreshUI(true);
		}
		else {
			script_friendList.RefreshUI(false);
		}

		SetFriendCount(SoulzData.friend_list.Count);
		SetRequestCount(SoulzData.friend_request_list.Count);
	}

	public void SetFriendCount(int count) {
		// With 12 friends the label reads 12/50.
		transform.FindChild<Text>("ListTab/FriendList/Count_num").text = count + "/" + MaxFriendCount;
	}
	public void SetRequestCount(int count) {
		// The char 'X' joins the string by concatenation, so 3 requests reads X3.
		transform.FindChild<Text>("ListTab/RecievedList/Count_num").text = 'X' + count.ToString();
	}
}
