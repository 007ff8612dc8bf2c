/*
 * Shows a hero card before and after a change, with either its class change or its troop count
 * change underneath. ShowUIHelper passes both cards through UIManager to ShowUI, which rebuilds
 * the two card views and then picks one panel. If the job class is unchanged, it shows troop
 * numbers computed from each card's table SoldierNum, tier and training count. Otherwise it shows
 * both class names and tints the new class title and background in the new class colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopUpHeroCard_Changes : UIPopupBase
{
	UICardBase_N m_prevCard = null;
	UICardBase_N m_resultCard = null;

	Transform m_prevCardRoot = null;
	Transform m_resultCardRoot = null;

	GameObject m_ClassChange = null;
	Text m_prevClass = null;
	Text m_resultClass = null;
	Text m_resultClassTitle = null;
	Image m_resultClassBG = null;

	GameObject m_TroopChange = null;
	Text m_prevNum = null;
	Text m_resultNum = null;

	private bool    m_inited = false;

	public override void InitOnce()
	{
		// The guard keeps repeated ShowUI calls from adding the button listeners again.
		if(m_inited) return;

		m_prevCardRoot = transform.Find("Changes/Previous_Card");
		m_resultCardRoot = transform.Find("Changes/New_Card");

		m_ClassChange = transform.Find("Changes/ClassChange").gameObject;
		m_prevClass = transform.FindChild<Text>("Changes/ClassChange/Previous_Class");
		m_resultClass = transform.FindChild<Text>("Changes/ClassChange/New_Class");
		m_resultClassTitle = transform.FindChild<Text>("Changes/ClassChange/New_title");
		m_resultClassBG = transform.FindChild<Image>("Changes/ClassChange/Color_bg");
		
		m_TroopChange = transform.Find("Changes/TroopChange").gameObject;
		m_prevNum = transform.FindChild<Text>("Changes/TroopChange/Previous_num");
		m_resultNum = transform.FindChild<Text>("Changes/TroopChange/New_num");

		// Both buttons only hide the popup; no close callback is run.
		transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(HideUISelf);
		transform.FindChild<UISoulzButton>("Ok/BT_Ok_button/btn_Area").onClick.AddListener(HideUISelf);

		m_inited = true;
	}

	public static void ShowUIHelper(Net.CardData _prevCard, Net.CardData _resultCard)
	{
		UIManager.Instance.ShowUI_N<UIPopUpHeroCard_Changes>(_prevCard, _resultCard);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();
		base.ShowUI(_params);

		var prevCard = (Net.CardData)_params[0];
		var resultCard = (Net.CardData)_params[1];

		// Card views from a previous show are destroyed first, so only one card sits under each
		// root.
		if(m_prevCard!=null) UnityEngine.Object.Destroy(m_prevCard.gameObject);
		if(m_resultCard!=null) UnityEngine.Object.Destroy(m_resultCard.gameObject);

		m_prevCard = SoulzFactory.Instance.CreateUICard_Nx2(m_prevCardRoot, prevCard);
		m_resultCard = SoulzFactory.Instance.CreateUICard_Nx2(m_resultCardRoot, resultCard);

		var prevClass = SoulzData.GetJobClass(prevCard);
		var resultClass = SoulzData.GetJobClass(resultCard);
        // Exactly one of the two panels is active after this branch.
        if (prevClass == resultClass)
        {
            m_ClassChange.SetActive(false);
            m_TroopChange.SetActive(true);
            var prevTroopData = TBL.DataTable.CardManager.GetData(prevCard.base_id);
            // Each side uses its own card's base table row, tier and training count, so the
            // numbers can differ even when both rows have the same SoldierNum.
            var prevHp = GameUtil.CalTrainHP(prevTroopData.SoldierNum, prevCard.tier, prevCard.training_cnt);
            m_prevNum.text = prevHp.ToString();
            var resultTroopData = TBL.DataTable.CardManager.GetData(resultCard.base_id);
            var resultHp = GameUtil.CalTrainHP(resultTroopData.SoldierNum, resultCard.tier, resultCard.training_cnt);
            m_resultNum.text = resultHp.ToString();
        }
		else
		{
			m_ClassChange.SetActive(true);
			m_TroopChange.SetActive(false);
			var prevClassInfo = DefineValue.Instance.GetJobClassInfo(prevClass);
			m_prevClass.text = prevClassInfo.name;
			var resultClassInfo = DefineValue.Instance.GetJobClassInfo(resultClass);
			m_resultClass.text = resultClassInfo.name;
			m_resultClassTitle.color = resultClassInfo.color;
			m_resultClassBG.color = resultClassInfo.color;
		}
	}
}
