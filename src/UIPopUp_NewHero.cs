/*
 * Shows a newly obtained hero's illustration, name, grade, union and ability text, and reports
 * through an Action<eResult> whether the player asked for more information. ShowUIHelper opens the
 * popup only for a card uid that SoulzData.FindCard resolves. ShowUI stores the uid and the
 * callback, sets the result to None, then UpdateUI fills the view from the card, hero grade and
 * string tables. HideUI hands m_result to the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using static Net;
using TBL.StringTable;

/// <summary>
/// 망토 뽑을 때 신규 영웅이 나오면 표시되는 팝업창.
/// </summary>
public class UIPopUp_NewHero : UIPopupBase
{
	public enum eResult
	{
		None,					// 추가 결과 없음. 일반적으로 X 버튼으로 닫음.
		ShowMoreInfo,			// 더 많은 정보 표시
	}

	#region Member Variables

	// Data
	private ulong m_cardUid;
	/// <summary>
	/// Receives None when the popup closes through Confirm, Back or the title bar, and ShowMoreInfo
	/// when it closes through the More Info button.
	/// </summary>
	private Action<eResult> m_OnResult_Event;
	/// <summary>
	/// Only OnClick_MoreInfo sets this, and ShowUI resets it to None.
	/// </summary>
	private eResult m_result;
	
	// UI Component
	private Text m_HeroDes_text;
	private Image m_HeroGrade_roman;
	private Image m_HeroImage;
	private Text m_HeroName_text;
	private Text m_HeroUnion_text;
	private Image m_HeroUnion_icon;

	private bool m_inited;

	#endregion Member Variables


	#region Unity Callback

	public override void InitOnce()
	{
		if (m_inited == true)
		{
			return;
		}

		// Confirm
		transform.FindChild<UISoulzButton>("Confirm/btn_Area").onClick.AddListener(HideUISelf);

		// Back
		transform.FindChild<UISoulzButton>("Back_button/btn_Area").onClick.AddListener(HideUISelf);

		// More Info
		transform.FindChild<UISoulzButton>("MoreInfo/btn_Area").onClick.AddListener(OnClick_MoreInfo);


		m_HeroDes_text = transform.FindChild<Text>("Info/HeroDes_text");
		m_HeroGrade_roman = transform.FindChild<Image>("Info/HeroTitle/TierSlot/HeroGrade_roman");
		m_HeroImage = transform.FindChild<Image>("Info/HeroImage");
		m_HeroName_text = transform.FindChild<Text>("Info/HeroTitle/HeroName_text");
		m_HeroUnion_text = transform.FindChild<Text>("Info/HeroTitle/HeroUnion_text");
		m_HeroUnion_icon = transform.FindChild<Image>("Info/HeroTitle/Union_icon");

		// TitleTop
		CreateTitleTop().InitOnce(HideUISelf, HideUISelf, null, null, HideUISelf);


		m_inited = true;
	}
	#endregion Unity Callback


	#region Public Function

	public static void ShowUIHelper(ulong _card_uid, Action<eResult> _OnResult_Event)
	{
		CardData card_data = SoulzData.FindCard(_card_uid);
		// An unknown uid opens nothing, and the result callback is not run.
		if (card_data == null)
		{
			return;
		}

		UIManager.Instance.ShowUI_N<UIPopUp_NewHero>(_card_uid, _OnResult_Event);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();

		base.ShowUI(_params);


		m_TitleTopPanel.SetData(eTitleMenuID.NewHero);


		m_cardUid = (ulong)_params[0];
		m_OnResult_Event = (Action<eResult>)_params[1];
		m_result = eResult.None;


		UpdateUI();
	}
	public override void ManagedRefresh()
	{
		// A refresh rereads the card by uid, so changes to the stored card show without reopening
		// the popup.
		UpdateUI();
	}
	#endregion Public Function


	#region Private Function

	private void UpdateUI()
	{
		// Each failed lookup returns early, leaving whatever the previous hero put in the view.
		CardData card_data = SoulzData.FindCard(m_cardUid);
		if (card_data == null)
		{
			return;
		}

		var table = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(card_data.tid);
		if (table == null)
		{
			return;
		}

		var stringTable = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(card_data.tid);
		if (stringTable == null)
		{
			return;
		}

		// Grade data is looked up by the card's tier, not by its tid.
		var tHeroGradeData = TBL.Container<TBL.DataTable.HeroGradeManager, TBL.DataTable.HeroGrade, int>.GetData(card_data.tier);
		if (tHeroGradeData == null)
		{
			return;
		}


		// 적용
		m_HeroDes_text.text = stringTable.Text_AbillityDesc();
		m_HeroGrade_roman.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, tHeroGradeData.GradeIcon);

		m_HeroImage.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_heroillust, table.Illust_Full);
		m_HeroName_text.text = stringTable.Name;
		m_HeroUnion_text.text = TableUtil.GetUnionText(table.GetUnionType());
		m_HeroUnion_icon.sprite = GameUtil.GetUnionSprite(table.GetUnionType());
	}

	public override void HideUI()
	{
		base.HideUI();

		if (m_OnResult_Event != null)
		{
			// Runs after the base hide. m_result is None unless More Info was clicked since the
			// last ShowUI.
			m_OnResult_Event(m_result);
		}
	}

	private void OnClick_MoreInfo()
	{
		// The result is set before HideUISelf so that the callback in HideUI receives
		// ShowMoreInfo.
		m_result = eResult.ShowMoreInfo;
		HideUISelf();
	}

	#endregion Private Function
}
