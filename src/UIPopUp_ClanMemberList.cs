/*
 * Popup that lists a clan's members in a scroller, sorted by grade or clan points, or limited to
 * online members. ShowUIHelper passes the clan uid, name and member list through UIManager. ShowUI
 * stores them, sets the title and calls UpdateTab, which builds m_memberDatas_filter, updates the
 * online count and sets the scroller's cell count. The scroller then calls SetCellView for each
 * cell index, which reads from m_memberDatas_filter. RemoveMember and UpdateRole apply server
 * events to m_memberDatas while the popup is open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クランメンバーリスト
/// </summary>
public class UIPopUp_ClanMemberList : UIPopupBase
{
	public enum eTab
	{
		UserLv,
		ClanPoint,
		Connected
	}
	/// <summary>
	/// Kept between shows, since ShowUI does not reset it.
	/// </summary>
	eTab m_filter = eTab.UserLv;

	Dictionary<eTab, UISoulzButton> m_buttons = new Dictionary<eTab, UISoulzButton>();

	Text m_title;
	SoulzScrollerController m_scroler;

	int m_clanUid;
	string m_clanName;

	List<Net.ClanMemberData> m_memberDatas = new List<Net.ClanMemberData>();

	/// <summary>
	/// What the cells display. For the UserLv and ClanPoint tabs this field points to the same list
	/// object as m_memberDatas.
	/// </summary>
	List<Net.ClanMemberData> m_memberDatas_filter = new List<Net.ClanMemberData>();

	UISoulzButton m_closeButtonArea;

	Text m_connectNum;

	bool is_inited = false;

	//=============================================
	public override void InitOnce()
	{
		if(is_inited){
			return;
		}

		m_title = transform.FindChild<Text>("Ttiel_text");

		//子供にくっつける
		m_scroler = transform.Find("Content").gameObject.AddComponent<SoulzScrollerController>();

		// This cell is created only to read its LayoutElement minHeight as the row height and to
		// hand it to the scroller as the cell object.
		UICell_ClanMember _clanMemberList =SoulzFactory.Instance.CreateUICell_ClanMember(transform);
		m_scroler.Set(0,(int)_clanMemberList.GetComponent<LayoutElement>().minHeight, _clanMemberList.gameObject, SetCellView);

		m_closeButtonArea = transform.FindChild<UISoulzButton>("UIClose_button/btnInfo");
		m_closeButtonArea.onClick.AddListener(HideUISelf);

		// The buttons are keyed by eTab so that UpdateTab can loop over them and compare each key
		// with m_filter.
		m_buttons.Add(eTab.UserLv, transform.FindChild<UISoulzButton>("SortingTab/Rank/btn_Area"));
		m_buttons [eTab.UserLv].onClick.AddListener(() => {
			OnClick_Tab(eTab.UserLv);
		});

		m_buttons.Add(eTab.ClanPoint, transform.FindChild<UISoulzButton>("SortingTab/Point/btn_Area"));
		m_buttons [eTab.ClanPoint].onClick.AddListener(() => {
			OnClick_Tab(eTab.ClanPoint);
		});

		m_buttons.Add(eTab.Connected, transform.FindChild<UISoulzButton>("SortingTab/Online/btn_Area"));
		m_buttons [eTab.Connected].onClick.AddListener(() => {
			OnClick_Tab(eTab.Connected);
		});

		m_connectNum = transform.FindChild<Text>("SortingTab/Online/Count_num");

		is_inited = true;
	}


	//=============================================
	void OnClick_Tab(eTab _tab)
	{
		m_filter = _tab;

		UpdateTab ();
	}
	void UpdateTab()
	{
		foreach (var b in m_buttons) {
			// The selected tab's button gets SetLayoutActive(false), and every other tab's button
			// gets true.
			b.Value.SetLayoutActive (m_filter !=b.Key);
		}

		//lv順
		if (m_filter == eTab.UserLv) {
			m_memberDatas_filter = m_memberDatas;
			// Comparing r to l sorts in descending order, so grades 3, 9, 5 become 9, 5, 3.
			// Because both fields hold one list, this reorders m_memberDatas itself.
			m_memberDatas_filter.Sort((l, r) => {
				return r.user_grade.CompareTo(l.user_grade);
			});
		} 
		//クランポイント順
		else if (m_filter == eTab.ClanPoint) {
			m_memberDatas_filter = m_memberDatas;
			m_memberDatas_filter.Sort((l, r) => {
				return r.point.CompareTo(l.point);
			});
		} 
		//オンライン順
		else if (m_filter == eTab.Connected) {
			// FindAll builds a new list, so this tab sorts only the online subset and leaves
			// m_memberDatas in its order.
			m_memberDatas_filter = m_memberDatas.FindAll(x => x.IsOnline());
			m_memberDatas_filter.Sort((l, r) => {
				return r.user_grade.CompareTo(l.user_grade);
			});
		} 

		// The count always uses the full list, whatever the tab. For example, 4 online members out
		// of 20 shows 4/20.
		int onlineNum = m_memberDatas.FindAll (x => x.IsOnline ()).Count;
		int totalNum = m_memberDatas.Count;
		m_connectNum.text = onlineNum + "/" + totalNum;

		m_scroler.SetCount(m_memberDatas_filter.Count);
	}

	//=============================================
	public static void ShowUIHelper(int _clanUid,string _clanName,List<Net.ClanMemberData> _clanMembers)
	{
		UIManager.Instance.ShowUI_N<UIPopUp_ClanMemberList> (_clanUid,_clanName,_clanMembers);
	}
	public override void ShowUI(params object[] _params)
	{
		InitOnce ();
		base.ShowUI (_params);

		// Registers the close button with the tutorial again each time the popup is shown.
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUp_ClanMemberList_CloseButton,m_closeButtonArea);

		m_clanUid = (int)_params [0];
		m_clanName = (string)_params [1];
		// _params must hold an int, a string and a List of ClanMemberData, in that order, or the
		// casts throw.
		m_memberDatas = (List<Net.ClanMemberData>)_params [2];

		m_title.text = string.Format(TableUtil.GetString(1100004104),m_clanName);

		UpdateTab ();
	}
	//=============================================
	public override void HideUI()
	{
		base.HideUI ();
	}
	//=============================================

	#region receiver
	//=============================================
	/// <summary>
	/// プレイヤー脱退イベントのリスポンス処理
	/// </summary>
	public void RemoveMember(uint _uid)
	{
		// Matches on user_uid. An unknown uid leaves the list and the scroller unchanged.
		var m = m_memberDatas.Find(x => x.user_uid == _uid);
		if (m != null) {
			m_memberDatas.Remove (m);
			m_scroler.SetCount(m_memberDatas.Count);
		}
	}
	//=============================================
	/// <summary>
	/// クラン権限リストでクラン権限設定
	/// </summary>
	/// <param name="_roleDatas">権限変更データリスト</param>
	public void UpdateRole(List<Net.ChangeRoleData> _roleDatas)
	{
		foreach (var roleData in ListExt.Iter(_roleDatas)) {
			var index = m_memberDatas.FindIndex (x => x.user_uid == roleData.user_uid);
			// Entries whose uid is not in the list are skipped. UpdateTab then rebuilds the
			// filtered list so the new roles are shown.
			if (index >= 0) {
				m_memberDatas [index].role = roleData.role;
			}
		}

		UpdateTab ();
	}
	#endregion
	//=============================================
	void SetCellView(GameObject _Go, int _dataIndex)
	{
		if (_Go == null)
			return;

		// Any index at or past the filtered count hides its cell. This covers the scroller asking
		// for a cell after the list has shrunk.
		if (m_memberDatas_filter.Count <= _dataIndex) {
			_Go.SetActive(false);
			return;
		} else {
			_Go.SetActive(true);

			UICell_ClanMember cell = _Go.GetComponent<UICell_ClanMember> ();
			cell.SetData (m_clanUid,m_memberDatas_filter [_dataIndex]);
			// Each shown cell is registered with the tutorial under its data index.
			TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopUp_ClanMemberList_Cell, _dataIndex, cell.GetRootButtonArea());
		}
	}
	//=============================================
}
