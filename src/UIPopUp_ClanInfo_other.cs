/*
 * Popup for a clan found by search, with its buttons chosen from the user's membership state and
 * the clan's join type. ShowUIHelper opens it through UIManager with the clan data as its only
 * parameter. ShowUI initializes once, reads that data, fills the detail component on the ClanInfo
 * child and then sets which buttons are visible. Join, apply and cancel send their requests
 * through Net.Instance and pass HideUISelf as the callback. OK and the close button call
 * HideUISelf directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;

/// <summary>
/// クラン情報ポップアップ
/// 検索結果のクラン情報表示ポップアップ
/// </summary>
public class UIPopUp_ClanInfo_other : UIPopupBase
{
	Net.ClanInfoData m_clanInfoData;

	UIClanInfo_Detail m_clanInfoDetail;

	GameObject m_membersBtnObject;
	GameObject m_joinAdmissionBtnObject;
	GameObject m_joinCancelBtnObject;
	GameObject m_joinBtnObject;
	GameObject m_okBtnObject;

	/// <summary>
	/// Lets ShowUI call InitOnce on every show without adding duplicate components or listeners.
	/// </summary>
	bool is_inited = false;

	//=============================================
	public override void InitOnce ()
	{
		if(is_inited){
			return;
		}

		//子供にくっつける
		m_clanInfoDetail = transform.Find("ClanInfo").gameObject.AddComponent<UIClanInfo_Detail>();
		m_clanInfoDetail.InitOnce();

		m_membersBtnObject = transform.Find("ClanInfo/Buttons/Members_button").gameObject;
		m_joinAdmissionBtnObject = transform.Find("ClanInfo/Buttons/JoinAdmission_button").gameObject;
		m_joinCancelBtnObject = transform.Find("ClanInfo/Buttons/JoinCancel_button").gameObject;
		m_joinBtnObject = transform.Find("ClanInfo/Buttons/Join_button").gameObject;
		m_okBtnObject = transform.Find("ClanInfo/Buttons/OK_button").gameObject;

		transform.FindChild<UISoulzButton>("ClanInfo/Buttons/Members_button/btnArea").onClick.AddListener(OnClick_Member);
		transform.FindChild<UISoulzButton>("ClanInfo/Buttons/JoinAdmission_button/btnArea").onClick.AddListener(OnClick_JoinAdmission);
		transform.FindChild<UISoulzButton>("ClanInfo/Buttons/JoinCancel_button/btnArea").onClick.AddListener(OnClick_JoinCancel);
		transform.FindChild<UISoulzButton>("ClanInfo/Buttons/Join_button/btnArea").onClick.AddListener(OnClick_Join);
		// OK and the close button share one handler, so both only hide the popup.
		transform.FindChild<UISoulzButton>("ClanInfo/Buttons/OK_button/btnArea").onClick.AddListener(HideUISelf);
		transform.FindChild<UISoulzButton>("UIClose_button/btnInfo").onClick.AddListener(HideUISelf);

		is_inited = true;
	}
	#region receiver
	//=============================================
	/// <summary>
	/// メンバー一覧ボタン
	/// </summary>
	public void OnClick_Member()
	{
		// Needs ShowUI to have run first, because m_clanInfoData is only set there.
		Net.Instance.ClanMember (m_clanInfoData.clan_uid, m_clanInfoData.title);
	}
	//=============================================
	/// <summary>
	/// 入団申請ボタン
	/// </summary>
	public void OnClick_JoinAdmission()
	{
		// Sends the same request as OnClick_Join. Which of the two buttons is visible depends only
		// on join_type in ShowUI.
		Net.Instance.ClanJoin (m_clanInfoData.clan_uid, m_clanInfoData.title, HideUISelf);
	}
	//=============================================
	/// <summary>
	/// 参加ボタン
	/// </summary>
	public void OnClick_Join()
	{
		Net.Instance.ClanJoin (m_clanInfoData.clan_uid, m_clanInfoData.title, HideUISelf);
	}
	//=============================================
	/// <summary>
	/// 入団申請キャンセルボタン
	/// </summary>
	void OnClick_JoinCancel()
	{
		Net.Instance.ClanCancelPreMember (HideUISelf);
	}
	#endregion



	//=============================================
	public static void ShowUIHelper(Net.ClanInfoData _clanInfo)
	{
		UIManager.Instance.ShowUI_N<UIPopUp_ClanInfo_other> (_clanInfo);
	}
	public override void ShowUI(params object[] _params)
	{
		InitOnce ();
		base.ShowUI (_params);

		// _params[0] must be a Net.ClanInfoData, or the cast throws InvalidCastException.
		m_clanInfoData = (Net.ClanInfoData)_params [0];

		m_clanInfoDetail.SetInfo (m_clanInfoData);

		// The branch order matters. Being in any clan comes first, then a pending application to
		// this clan, then join_type 0 shows the direct join button and join_type 1 the apply
		// button. For example, a user with no clan whose pre_clan_uid equals this clan's uid sees
		// cancel, whatever the join_type.
		if(SoulzData.mainData.t_user.clan_uid > 0)
		{
			m_membersBtnObject.SetActive(true);
			m_okBtnObject.SetActive(true);
			m_joinAdmissionBtnObject.SetActive(false);
			m_joinBtnObject.SetActive(false);
			m_joinCancelBtnObject.SetActive(false);
		}
		else if (m_clanInfoData.clan_uid == SoulzData.mainData.t_user.pre_clan_uid)
		{
			//入団申請中
			m_joinAdmissionBtnObject.SetActive(false);
			// The members and OK buttons are not set in this branch, so they keep whatever state
			// they already had.
			m_joinBtnObject.SetActive(false);
			m_joinCancelBtnObject.SetActive(true);
		}
		else if(m_clanInfoData.join_type == 0)
		{
			m_membersBtnObject.SetActive(true);
			m_okBtnObject.SetActive(true);
			m_joinAdmissionBtnObject.SetActive(false);
			m_joinBtnObject.SetActive(true);
			m_joinCancelBtnObject.SetActive(false);
		}
		else if (m_clanInfoData.join_type == 1)
		{
			// A join_type other than 0 or 1 matches no branch and changes no buttons.
			m_membersBtnObject.SetActive(true);
			m_okBtnObject.SetActive(true);
			m_joinAdmissionBtnObject.SetActive(true);
			m_joinBtnObject.SetActive(false);
			m_joinCancelBtnObject.SetActive(false);
		}

	}
	//=============================================
	public override void HideUI()
	{
		base.HideUI ();
	}
	//=============================================
}
