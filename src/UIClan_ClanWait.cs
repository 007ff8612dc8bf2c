/*
 * Shows the clan the user is waiting on, either one they have applied to or one that invited them,
 * and offers the matching actions. ShowUI initializes once, picks the clan uid with the pending
 * application ahead of any invitation, and requests that clan's info. The response is stored in
 * m_data, and UpdateWaitClanInfo then fills the detail view and switches the button set. Accept
 * and decline work out the uid the same way, so they act on the clan that ShowUI requested.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClan_ClanWait : UIClanPageBase
{
	//一時待機時に表示用のデータ
	Net.ClanInfoData m_data;

	/// <summary>
	/// Detail component that InitOnce adds to this same GameObject; it is filled from m_data once
	/// the info response arrives.
	/// </summary>
	UIClanInfo_Detail m_clanInfoDetail;

	GameObject m_membersBtnObject;
	GameObject m_joinCancelBtnObject;
	GameObject m_acceptBtnObject;
	GameObject m_declineInviteBtnObject;

	UISoulzButton m_membersButtonArea;

	/// <summary>
	/// Lets ShowUI call InitOnce on every show without adding a second detail component or
	/// registering the click listeners twice.
	/// </summary>
	bool is_inited = false;

	public override void InitOnce()
	{
		if(is_inited){
			return;
		}

		m_clanInfoDetail = gameObject.AddComponent<UIClanInfo_Detail>();
		m_clanInfoDetail.InitOnce();

		m_membersBtnObject = transform.Find("Buttons/Members_button").gameObject;
		m_joinCancelBtnObject = transform.Find("Buttons/JoinCancel_button").gameObject;
		m_acceptBtnObject = transform.Find("Buttons/Accept_button").gameObject;
		m_declineInviteBtnObject = transform.Find("Buttons/DeclineInvite_button").gameObject;

		m_membersButtonArea = transform.FindChild<UISoulzButton>("Buttons/Members_button/btnArea");
		m_membersButtonArea.onClick.AddListener(OnClick_Member);

		transform.FindChild<UISoulzButton>("Buttons/JoinCancel_button/btnArea").onClick.AddListener(OnClick_JoinCancel);
		transform.FindChild<UISoulzButton>("Buttons/Accept_button/btnArea").onClick.AddListener(OnClick_Accept);
		transform.FindChild<UISoulzButton>("Buttons/DeclineInvite_button/btnArea").onClick.AddListener(OnClick_DeclineInvite);

		is_inited = true;
	}

	///////////////////////////////////////////////////////////////////////
	#region Receiver
	//////////////////////////////////////////////////////////////////////

	//=============================================
	/// <summary>
	/// メンバー一覧
	/// </summary>
	public void OnClick_Member()
	{
		// m_data stays null until the first ClanInfo response arrives, so a click before then does
		// nothing.
		if (m_data != null)
		{
			Net.Instance.ClanMember(m_data.clan_uid, m_data.title);
		}
	}
	//=============================================
	/// <summary>
	/// 入団申請キャンセル
	/// </summary>
	public void OnClick_JoinCancel()
	{
		Net.Instance.ClanCancelPreMember();
	}
	//=============================================
	/// <summary>
	/// 承諾
	/// </summary>
	public void OnClick_Accept()
	{
		Net.Instance.ClanAcceptInvite(GetClanUidPreOrInvite(), () =>
		{

		});
	}
	//=============================================
	/// <summary>
	/// 拒否
	/// </summary>
	public void OnClick_DeclineInvite()
	{
		Net.Instance.ClanRefuseInvite(GetClanUidPreOrInvite(), ()=>
		{

		});
	}
	#endregion



	/// <summary>
	/// クランuidを取得
	/// </summary>
	int GetClanUidPreOrInvite()
	{
		// Returns 0 when neither uid is set. For example, pre 0 and invite 12 gives 12, and pre 5
		// and invite 12 gives 5.
		int clanUid = 0;
		if (SoulzData.mainData.t_user.pre_clan_uid > 0)
		{
			clanUid = SoulzData.mainData.t_user.pre_clan_uid;
		}
		else if (SoulzData.mainData.t_user.invite_clan_uid > 0)
		{
			clanUid = SoulzData.mainData.t_user.invite_clan_uid;
		}
		return clanUid;
	}



	//=============================================
	//=============================================
	#region Lifecycle
	//=============================================

	//=============================================
	/// <summary>
	/// 表示
	/// </summary>
	public override void ShowUI()
	{
		InitOnce();

		int clanUid = GetClanUidPreOrInvite();
		// The page is shown through base.ShowUI only inside this callback, once the response has
		// stored m_data.
		Net.Instance.ClanInfo(clanUid,(Net.ClanInfoData clanData)=>{
			m_data = clanData;
			UpdateWaitClanInfo ();
		});
	}
	public void UpdateWaitClanInfo()
	{
		base.ShowUI ();

		if (m_data != null)
		{
			m_clanInfoDetail.SetInfo(m_data);
		}

		//一時待機クランを保持しているか
		if (SoulzData.mainData.t_user.pre_clan_uid > 0)
		{
			// With an application pending, only the members and cancel buttons stay active; the
			// other branch swaps cancel for accept and decline.
			m_membersBtnObject.SetActive(true);
			m_joinCancelBtnObject.SetActive(true);
			m_acceptBtnObject.SetActive(false);
			m_declineInviteBtnObject.SetActive(false);
		}
		else//招待クランと考える
		{
			m_membersBtnObject.SetActive(true);
			m_joinCancelBtnObject.SetActive(false);
			m_acceptBtnObject.SetActive(true);
			m_declineInviteBtnObject.SetActive(true);
		}
	}

	//=============================================
	/// <summary>
	/// 非表示
	/// </summary>
	public override void HideUI()
	{
		base.HideUI();
	}
	#endregion
}
