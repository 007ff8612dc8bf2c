/*
 * Lists one cell per union table row in a grid, and shows a header describing the player's
 * selected union with its two buff descriptions at that union's current level. Cells are created
 * once in InitOnce, in the order of UnionBuffManager.list. Each UpadteUI refreshes the title bar,
 * the header and every cell. Closing this screen also closes the union info and hero-count popups
 * and notifies the lobby.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPopUp_UnionSelect : UIPopupBase 
{	
	GameObject m_CurrentUnion;
	Image m_Grade_icon;
	Text m_UnionName;
	Image m_buffImage_unit;	
	Text m_buffDesc_unit ;
	Image m_buffImage_hero;
	Text m_buffDesc_hero ;
	
	bool is_inited = false;
	List<UICellUnionSelect> m_UnionList = new List<UICellUnionSelect>();
	
	public override void InitOnce()
	{
		if(is_inited) {
			return;
		}
		
		m_CurrentUnion = transform.Find("CurrentUnion").gameObject;
		m_Grade_icon = transform.FindChild<Image>("CurrentUnion/Grade_icon");
		m_UnionName = transform.FindChild<Text>("CurrentUnion/Title_text");
		m_buffImage_unit = transform.FindChild<Image>("CurrentUnion/BuffGrid/Buff_01/Icon");
		m_buffDesc_unit = transform.FindChild<Text>("CurrentUnion/BuffGrid/Buff_01");
		m_buffImage_hero = transform.FindChild<Image>("CurrentUnion/BuffGrid/Buff_02/Icon");
		m_buffDesc_hero = transform.FindChild<Text>("CurrentUnion/BuffGrid/Buff_02");
		
		Transform grid = transform.Find("Board/Grid");
		// Existing cells are cleared before one is built per union table row, so a rebuild does
		// not add duplicates.
		m_UnionList.ClearAndDestroy();
		foreach (TBL.UnionTable.UnionBuff tbl in TBL.UnionTable.UnionBuffManager.list) {
			UICellUnionSelect cell = SoulzFactory.Instance.Create_UICellUnionSelect(grid);
			cell.SetData(tbl);
			m_UnionList.Add(cell);
		}
		
		// Several title-bar actions simply close this screen.
		CreateTitleTop().InitOnce(HideUISelf,
			HideUISelf,
			PopUp_SoulCashPanel ,
			PopUp_HelpPanel ,
			HideUISelf
		);
		
		is_inited = true;
	}
	
	public static void ShowUIHelper()
	{
		UIManager.Instance.ShowUI<UIPopUp_UnionSelect>();
	}
	
	public override void ShowUI(params object[] _params)
	{
		base.ShowUI(_params);
		UpadteUI();
	}
	
	public override void ManagedRefresh ()
	{
		base.ManagedRefresh ();
		UpadteUI ();
	}
	
	void UpadteUI()
	{
		InitOnce();
		
		m_TitleTopPanel.SetData(eTitleMenuID.Popup_UnionSelect);
		
		// A selected_union_buff of 0 or below means no union is selected, and the header is
		// hidden.
		if(SoulzData.mainData.t_user.selected_union_buff > 0){
			m_CurrentUnion.SetActive(true);
			
			eUnion eunion = (eUnion)SoulzData.mainData.t_user.selected_union_buff;		
			int unionLevel = SoulzData.GetUnionLevel(eunion);
			// If the union's level has no leveling row, the grade icon keeps its previous sprite.
			TBL.UnionTable.UnionLeveling tbl = TBL.UnionTable.UnionLevelingManager.GetData(unionLevel);
			if (tbl != null) {
				m_Grade_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, tbl.LV_icon);
			}
			
			string unionName = TBL.StringTable.UnionsManager.GetData((int)eunion).Union;
			m_UnionName.text = string.Format(TableUtil.GetString(1200004004), unionName);
			
			TBL.UnionTable.UnionBuff buffData = TBL.UnionTable.UnionBuffManager.GetData((int)eunion);
			m_buffImage_unit.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Battle_Icon, buffData.UnitBuff_Icon);			
			int nunitBuff = buffData.GetUnitBuff(unionLevel);
			TBL.StringTable.Buff unitBuff = TBL.StringTable.BuffManager.GetData(nunitBuff);
			// A buff with no string-table entry blanks its description instead of leaving stale
			// text.
			if (unitBuff != null) {
				m_buffDesc_unit.text = unitBuff.AbillityDesc;
			} else {
				m_buffDesc_unit.text = string.Empty;
			}
			
			m_buffImage_hero.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Battle_Icon, buffData.HeroBuff_Icon);
			int heroBuff = buffData.GetHeroBuff(unionLevel);
			TBL.StringTable.Buff hero = TBL.StringTable.BuffManager.GetData(heroBuff);
			if (hero != null) {
				m_buffDesc_hero.text = hero.AbillityDesc;
			} else {
				m_buffDesc_hero.text = string.Empty;
			}			
		}else{
			m_CurrentUnion.SetActive(false);
		}
		
		foreach(UICellUnionSelect cell in m_UnionList){
			cell.UpdateUI();
		}
	}
	
	public override void HideUI()
	{
		base.HideUI();
		// The popups opened from this screen are closed with it, so none remain over the lobby.
		UIManager.Instance.HideUI_N<UIPopUp_UnionInfo>();
		UIManager.Instance.HideUI_N<UIPopUp_UnionHeroCountList>();
		LobbyController.Instance.OnHideUI(this);
	}
}
