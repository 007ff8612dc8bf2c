/*
 * Shows a popup where the player confirms promoting one hero card to a target tier. ShowUIHelper
 * opens it through UIManager with a card uid, the next tier and a callback. ShowUI runs InitOnce,
 * stores those three values, then UpdateUI fills in the card portrait and the current and target
 * grade icons. Confirm hides the popup and passes (uid, true) to the callback, while close, the
 * title bar buttons and Escape pass (uid, false).
 */
using static Net;
using System;
using TBL;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 신화, 전승 승단 확인 팝업
/// </summary>
public class UIPopUp_HeroPromote : UIPopupBase
{
	System.Action<ulong, bool> callback;
	ulong card_uid;
	int nextTier;
	
	UICardBase_N uiCard;

	Image m_Tier_Cur;
	Image m_Tier_Next;

	bool m_inited = false;
	public UIPopUp_HeroPromote() { }
	/// <summary>
	/// 초기화 함수
	/// </summary>
	public override void InitOnce()
	{
		// Stops listeners being added again when the pooled popup is shown more than once.
		if (m_inited)
			return;
		m_inited = true;

		transform.FindChild<UISoulzButton>("Buttons/Info/btn_area")						.onClick.AddListener(OnDetail);
		transform.FindChild<UISoulzButton>("Buttons/Confirm/btn_area")					.onClick.AddListener(OnSelectComplete);
		    
		m_Tier_Cur 						= transform.FindChild<Image>("Grade/CurrentGrade_icon");
		m_Tier_Next 					= transform.FindChild<Image>("Grade/TargetGrade_icon");
		    
		CreateTitleTop().InitOnce(OnClose, OnClose, base.PopUp_SoulCashPanel, PopUp_HelpPanel, null);
	}
	
	/// <summary>
	/// UI 띄우기
	/// </summary>
	public static void ShowUIHelper(ulong card_uid, int _nextTier, Action<ulong, bool> _callback)
	{
		UIManager.Instance.ShowUI_N<UIPopUp_HeroPromote>(card_uid, _nextTier, _callback);
	}

	/// <summary>
	/// UI 실행
	/// </summary>
	/// <param name="_params">UI가 실행될 때, 받을 파라미터</param>
	public override void ShowUI(params object[] _params)
	{
		InitOnce();
		base.ShowUI(_params);

		// The parameters must arrive in ShowUIHelper's order (uid, tier, callback), or these casts
		// throw.
		card_uid	= (ulong)_params[0];
		nextTier	= (int)_params[1];
		callback	= (Action<ulong, bool>)_params[2];

		UpdateUI();
	}

	void UpdateUI ()
	{
		m_TitleTopPanel.SetData(eTitleMenuID.PopUp_HeroPromote);
		//대상 카드 초상화, 등급 아이콘
		var card = SoulzData.FindCard(card_uid);
		// The card view is built once under "CurrentTroops" and then reused with new data.
		if(uiCard == null)
		{
			uiCard	= SoulzFactory.Instance.CreateUICard_Nx2(transform.Find("CurrentTroops"), card);
		}
		else
		{
			uiCard.SetData(card);
		}

		uiCard.m_clickAction = OnDetail;
		
		HeroGrade grade	= HeroGradeManager.GetData(card.tier);
		// If the tier has no grade data, the icon keeps its previous sprite.
		if(grade != null)
		{
			m_Tier_Cur.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, grade.GradeIcon);
		}

		grade	= HeroGradeManager.GetData(nextTier);
		if(grade != null)
		{
			m_Tier_Next.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, grade.GradeIcon);
		}
	}

	void OnDetail ()
	{
		// This reads the card held by the view, so it shows whatever UpdateUI last set.
		var card = uiCard.GetCardData();
		
		UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.HeroCollection, card.tid, card);
	}

	void OnClose ()
	{
		HideUISelf();

		if(callback != null)
			callback(card_uid, false);
	}

	void OnSelectComplete()
	{
		HideUISelf();

		if(callback != null)
			callback(card_uid, true);
	}

	public override void OnEscapeKeyPress ()
	{
		OnClose();
	}
}
