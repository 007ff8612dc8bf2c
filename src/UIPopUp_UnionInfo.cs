/*
 * Shows one union's details: name, illustration with a level-dependent effect, current level icon,
 * two buff panels and totals for its heroes. It also offers buttons to activate or level the
 * union, make it the selected union, or browse its heroes. ShowUI stores the UnionBuff row, and
 * UpadteUI fills everything from that row, the union's current level and the player's data;
 * ManagedRefresh repeats the fill. Leveling is handed to UIPopUp_UnionHeroCountList for the same
 * row, and selection goes through a server request that closes the popup on reply.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIPopUp_UnionInfo : UIPopupBase 
{	
	TBL.UnionTable.UnionBuff m_tbl;
	int m_level;

	Image m_Grade_icon;	
	Text m_DragonName;
	Text m_UnionName;
	Image m_UnionImage;
	Image m_UnionIcon;
	Transform m_UnionEffectRoot;
	GameObject m_UnionEffect;

	Text m_totalTier;
	Text m_totalSoul;
	Text m_totalHero;

	GameObject m_Activate_Button;
	GameObject m_LVUP_Button;
	GameObject m_Required;

	GameObject m_Current;
	GameObject m_Change;
	
	Transform m_unitBuff;
	Transform m_heroBuff;
	
	bool is_inited = false;
	
	public override void InitOnce()
	{		
		if(is_inited) {
			return;
		}
		transform.FindChild<UISoulzButton>("Close_button/btnClose").onClick.AddListener(HideUISelf);
		
		m_Grade_icon = transform.FindChild<Image>("CurrentUnion/Grade_icon");
		m_DragonName = transform.FindChild<Text>("CurrentUnion/DragonName_text");
		m_UnionName = transform.FindChild<Text>("CurrentUnion/UnionName_text");
		m_UnionImage = transform.FindChild<Image>("Item_ImageRoot/Union_Image");
		m_UnionIcon = transform.FindChild<Image>("CurrentUnion/Logo/Icon");
		m_UnionEffectRoot = transform.Find("Item_ImageRoot/Effect_root");
		
		m_totalTier = transform.FindChild<Text>("CurrentUnion/InfoGrid/HeroTrainCount/Num");
		m_totalSoul = transform.FindChild<Text>("CurrentUnion/InfoGrid/UnionSoulCount/Num");
		m_totalHero = transform.FindChild<Text>("CurrentUnion/InfoGrid/HeroCount/Num");
		
		m_Activate_Button = transform.Find("BuffGrid/BuffGrid/Activate_Button").gameObject;
		m_LVUP_Button = transform.Find("BuffGrid/BuffGrid/LVUP_Button").gameObject;
		m_Required = transform.Find("BuffGrid/BuffGrid/Required").gameObject;		
		m_Current = transform.Find("MenuGrid/Current").gameObject;
		m_Change = transform.Find("MenuGrid/Change").gameObject;
		
		transform.FindChild<UISoulzButton>("BuffGrid/BuffGrid/Activate_Button/btn_Area").onClick.AddListener(OnClick_LvUp);
		transform.FindChild<UISoulzButton>("BuffGrid/BuffGrid/LVUP_Button/btn_Area").onClick.AddListener(OnClick_LvUp);
		transform.FindChild<UISoulzButton>("MenuGrid/Change/btnArea").onClick.AddListener(OnClick_Change);
		transform.FindChild<UISoulzButton>("MenuGrid/HeroList/btnArea").onClick.AddListener(OnClick_HeroList);
		
		m_unitBuff = transform.Find("BuffGrid/BuffGrid/UnionBuffList01");
		m_heroBuff = transform.Find("BuffGrid/BuffGrid/UnionBuffList02");
		
		is_inited = true;
	}
	
	void OnClick_HeroList()
	{
		// This popup is deactivated directly instead of going through HideUISelf, and the hero
		// list's result callback reactivates it whatever the result.
		gameObject.SetActive(false);
		UIPopUp_HeroList.ShowUIHelper(UIPopUp_HeroList.eGridType.HeroCollectionList,eHeroSortType.HeroTier_Descending,(eUnion)m_tbl.ID, false, false, true, (UIPopUp_HeroList.eResult __result)=>{
			gameObject.SetActive(true);
		});
	}
	
	void OnClick_LvUp()
	{
		UIPopUp_UnionHeroCountList.ShowUIHelper(m_tbl);
	}
	
	void OnClick_Change()
	{	
		// A union at level 0 cannot be selected; the click does nothing.
		if(m_level > 0){			
			Net.Instance.SelectUnionBuffReq(m_tbl.ID, ()=>{
				HideUISelf();
			});	
		}
	}
	
	public static void ShowUIHelper(TBL.UnionTable.UnionBuff _tbl)
	{
		UIManager.Instance.ShowUI<UIPopUp_UnionInfo>(_tbl);
	}
	
	public override void ShowUI(params object[] _params)
	{
		base.ShowUI(_params);		
		m_tbl = (TBL.UnionTable.UnionBuff)_params[0];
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
		if(m_tbl == null){
			return;
		}

		// The localised format string is filled with the union's name from the string table.
		string unionName = TBL.StringTable.UnionsManager.GetData(m_tbl.ID).Union;
		m_UnionName.text = string.Format(TableUtil.GetString(1200004004),unionName);
		m_DragonName.text = TableUtil.GetString((int)m_tbl.UnionNameID);
		m_UnionImage.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_union,m_tbl.UnionIllustF);
		m_UnionIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Union, m_tbl.UnionIcon);
		
		eUnion unionID = (eUnion)m_tbl.ID;
		m_level = SoulzData.GetUnionLevel(unionID);
		
		// Any effect from an earlier fill is destroyed first, so refreshes do not stack effects
		// and an inactive union shows none.
		if (m_UnionEffect != null) {
			Destroy(m_UnionEffect);
			m_UnionEffect = null;
		}
		
		// For an inactive union, SetNextLevelUI decides whether Activate or the requirements panel
		// shows, and Current and Change stay hidden. Both buff panels preview level 1 with next
		// level 0, which hides their next-level rows.
		if (m_level < 1) {
			m_LVUP_Button.SetActive(false);
			SetNextLevelUI(m_Activate_Button, m_Required);
			m_Current.SetActive(false);
			m_Change.SetActive(false);
			
			m_Grade_icon.gameObject.SetActive(false);
			
			int nunitBuff = m_tbl.GetUnitBuff(1);
			SetBuffUI(m_unitBuff, nunitBuff, 1, 0, (int)m_tbl.UnitBuffNextStringID, m_tbl.UnitBuff_Icon);
			
			int heroBuff = m_tbl.GetHeroBuff(1);
			SetBuffUI(m_heroBuff, heroBuff, 1, 0, (int)m_tbl.HeroBuffNextStringID, m_tbl.HeroBuff_Icon);
		} else {		
			m_Activate_Button.SetActive(false);
			SetNextLevelUI(m_LVUP_Button, m_Required);
			// Exactly one of Current or Change is shown, depending on whether this union is the
			// player's selected one.
			m_Current.SetActive(m_tbl.ID == SoulzData.mainData.t_user.selected_union_buff);
			m_Change.SetActive(m_tbl.ID != SoulzData.mainData.t_user.selected_union_buff);
			
			m_Grade_icon.gameObject.SetActive(true);
			TBL.UnionTable.UnionLeveling tbl = TBL.UnionTable.UnionLevelingManager.GetData(m_level);
			if (tbl != null) {
				m_Grade_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, tbl.LV_icon);
				
				// IllustEffect is indexed by union ID; an out-of-range ID or an empty name leaves
				// the illustration without an effect.
				if(m_tbl.ID >= 0 && m_tbl.ID < tbl.IllustEffect.Count ){
					string prefabstr = tbl.IllustEffect[m_tbl.ID];
					if(string.IsNullOrEmpty(prefabstr)==false){
						m_UnionEffect = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui_DragonIllustFX, prefabstr);
						m_UnionEffect.transform.SetParent(m_UnionEffectRoot,false);
					}
				}				
			}
			
			// With no leveling row for the next level, the union is at its top level; 0 tells
			// SetBuffUI to hide the next-level comparison.
			int nnextLevel = m_level+1;
			if( TBL.UnionTable.UnionLevelingManager.map.ContainsKey(nnextLevel) == false ){
				nnextLevel = 0;
			}
			
			int nunitBuff = 0;
			nunitBuff = m_tbl.GetUnitBuff(m_level);
			SetBuffUI(m_unitBuff, nunitBuff, m_level, nnextLevel, (int)m_tbl.UnitBuffNextStringID, m_tbl.UnitBuff_Icon);
			
			int heroBuff = 0;
			heroBuff = m_tbl.GetHeroBuff(m_level);
			SetBuffUI(m_heroBuff, heroBuff, m_level, nnextLevel, (int)m_tbl.HeroBuffNextStringID, m_tbl.HeroBuff_Icon);
		}
		
		// total info
		int ntotalTier = SoulzData.GetUnionHeroTotalTier(unionID);
		int ntotalSoul = SoulzData.GetUnionTotalSoul(unionID);
		// Heroes with tier 0 are not counted.
		int ntotalHero = SoulzData.GetUnionHeroList(unionID).FindAll(x=>x.tier>0).Count;
		
		m_totalTier.text = ntotalTier.ToString();
		m_totalSoul.text = ntotalSoul.ToString();
		m_totalHero.text = ntotalHero.ToString();		
	}
	
	/// <summary>
	/// Chooses one of three states from the next level's row. With no row, both objects are hidden.
	/// When the player's grade and the union's total tier both reach the row's requirements, the
	/// button shows the next level's soul count and price. Otherwise the requirements panel shows
	/// total tier against RequieredTrainCount, such as "3/5", plus the required grade icon.
	/// </summary>
	void SetNextLevelUI(GameObject _nextLevel,GameObject _requierd)
	{
		eUnion unionID = (eUnion)m_tbl.ID;
		
		int currentCount = SoulzData.GetUnionHeroTotalTier(unionID);
		TBL.UnionTable.UnionLeveling TBLNext = TBL.UnionTable.UnionLevelingManager.GetData(m_level+1);
		if (TBLNext == null) {
			_nextLevel.SetActive(false);
			_requierd.SetActive(false);
		} else if (TBLNext.RequierdSouLV <= SoulzData.mainData.t_user.user_grade && TBLNext.RequieredTrainCount <= currentCount) {
			_nextLevel.SetActive(true);
			_requierd.SetActive(false);
			_nextLevel.transform.FindChild<Image>("Grade_Icon").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, TBLNext.LV_icon);
			_nextLevel.transform.FindChild<Text>("Requiered/Requiered_icon01/Requiered_num01").text = TBLNext.RequieredSoulCount.ToString();
			_nextLevel.transform.FindChild<Image>("Requiered/Requiered_icon02/Icon").sprite = GameUtil.GetPriceIcon((PriceType)TBLNext.PaymentD);
			_nextLevel.transform.FindChild<Text>("Requiered/Requiered_icon02/Requiered_num02").text = UIUtil.ToPriceString((int)TBLNext.PaymenAmount);
		} else {
			_nextLevel.SetActive(false);
			_requierd.SetActive(true);
			_requierd.transform.FindChild<Image>("Grade_Icon").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, TBLNext.LV_icon);
			_requierd.transform.FindChild<Text>("Requiered/Requiered01/Requiered_num").text = string.Format("{0}/{1}", currentCount, TBLNext.RequieredTrainCount);
			string icon = TableUtil.GetPlayerGradeImagePath(TBLNext.RequierdSouLV);
			_requierd.transform.FindChild<Image>("Requiered/Requiered02/Icon").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Grade_Icon, icon);
		}		
	}
	
	/// <summary>
	/// Fills one buff panel from the buff string table; if that table has no entry for _buffID, the
	/// panel keeps its previous content. With _netxLv above 0, the next-level row formats
	/// _nextStringID with the buff's grade values at both levels, for example level 2 against level
	/// 3.
	/// </summary>
	void SetBuffUI(Transform _buffUI,int _buffID,int _curLv,int _netxLv,int _nextStringID,string _buffIcon)
	{
		Text name_text = _buffUI.FindChild<Text>("BuffTitle_text");
		Text default_text = _buffUI.FindChild<Text>("Buff_text");
		Image buff_icon = _buffUI.FindChild<Image>("Buff_Icon");
		GameObject nextLvRoot = _buffUI.Find("NextLV").gameObject;
		
		TBL.StringTable.Buff tblStr = TBL.StringTable.BuffManager.GetData(_buffID);
		if(tblStr != null){
			name_text.text = tblStr.Name;
			default_text.text = tblStr.AbillityDesc;
			buff_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Battle_Icon, _buffIcon);
			
			if(_netxLv > 0){
				nextLvRoot.SetActive(true);
				TBL.DataTable.Buff tblAbility = TBL.DataTable.BuffManager.GetData(_buffID);
				int nvalue = tblAbility.GetGradeValue(_curLv);
				int nnetValue = tblAbility.GetGradeValue(_netxLv);			
				nextLvRoot.transform.FindChild<Text>("BuffDes_text").text = string.Format(TableUtil.GetString(_nextStringID), nvalue, nnetValue);
			}else{			
				nextLvRoot.SetActive(false);
			}
		}
	}

}
