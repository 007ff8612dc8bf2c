/*
 * Lets the player choose how many pieces of each hero in one union to donate toward that union's
 * next level, then sends the level-up request. ShowUI stores the union's buff table row, and
 * UpadteUI rebuilds m_donationItems with one zero-count entry per union hero. The scroller renders
 * that list through SetCellView. Plus, minus, typed counts, auto-fill and clear all edit the
 * counts in this shared list, then refresh the visible cells and the running total. OnClick_LvUp
 * sends only the entries with a positive count.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPopUp_UnionHeroCountList : UIPopupBase
{
	int m_level;
	TBL.UnionTable.UnionBuff m_tbl;
	GameObject m_Activate_Button;
	GameObject m_LVUP_Button;
	Text m_ActivateCount;
	Text m_LVCount;

	SoulzScrollerController m_scroller;
	bool is_inited = false;
	/// <summary>
	/// One entry per union hero, in scroller order; each count is the number of that hero's pieces
	/// chosen for donation.
	/// </summary>
	List<Net.UnionBuffDonation> m_donationItems = new List<Net.UnionBuffDonation>();
	
	public override void InitOnce()
	{
		if(is_inited) {
			return;
		}
		transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(HideUISelf);
		
		m_Activate_Button = transform.Find("Activate_Button").gameObject;
		m_LVUP_Button = transform.Find("LVUP_Button").gameObject;
		transform.FindChild<UISoulzButton>("Activate_Button/btn_Area").onClick.AddListener(OnClick_LvUp);
		transform.FindChild<UISoulzButton>("LVUP_Button/btn_Area").onClick.AddListener(OnClick_LvUp);
		
		m_ActivateCount = transform.FindChild<Text>("Activate_Button/Requiered/Requiered_icon01/Current_num");
		m_LVCount = transform.FindChild<Text>("LVUP_Button/Requiered/Requiered_icon01/Current_num");
		
		transform.FindChild<UISoulzButton>("Control_Button/AutoList/btn_area").onClick.AddListener(OnClick_AutoList);
		transform.FindChild<UISoulzButton>("Control_Button/ClearList/btn_area").onClick.AddListener(OnClick_ClearList);
		
		// This cell serves only as the scroller's template: its LayoutElement minHeight becomes
		// the row height, and it is then deactivated so the template itself stays hidden.
		GameObject cell_Go = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui,"UICell_HeroCount");
		cell_Go.transform.SetParent(transform,false);
		UICell_HeroCount cell = cell_Go.AddComponent<UICell_HeroCount>();
		cell.InitOnce();
		
		m_scroller = transform.Find("DonationButtons").gameObject.AddComponent<SoulzScrollerController>();
		m_scroller.Set(0, (int)cell.GetComponent<LayoutElement>().minHeight, cell.gameObject, SetCellView);
		cell_Go.SetActive(false);
		
		is_inited = true;
	}

	void OnClick_LvUp()
	{
		int nnewLevel = m_level + 1;
		TBL.UnionTable.UnionLeveling levelTbl = TBL.UnionTable.UnionLevelingManager.GetData(nnewLevel);
		List<Net.UnionBuffDonation> ndonationItems = m_donationItems.FindAll(x=>x.count>0);
		int sum = 0;
		foreach(var iter in ndonationItems){
			sum += iter.count;
		}
		// The request goes out only when the chosen pieces add up to exactly the required count
		// and the price check passes. For a requirement of 10, donations of 4 and 6 proceed, while
		// 4 and 5 return silently. The price check is evaluated last, so its cash-shop popup can
		// appear only once the count matches.
		if(levelTbl!=null && levelTbl.RequieredSoulCount == sum && GameUtil.CanBuy_And_ShowGotoCashShopPopup((PriceType)levelTbl.PaymentD, (int)levelTbl.PaymenAmount, PopUp_SoulCashPanel) == true){
			// The popup closes before the request is sent, so the reply callback only plays the
			// effect.
			HideUISelf();
			Net.Instance.UnionBuffLevelupReq(m_tbl.ID,nnewLevel,ndonationItems,()=>{				
				SingletonDestroy<EffectInstance>.Instance.FireLocal(942, UIManager.Instance.transform, Vector3.zero, false);
			});
		}
	}
	
	public static void ShowUIHelper(TBL.UnionTable.UnionBuff _tbl)
	{
		UIManager.Instance.ShowUI<UIPopUp_UnionHeroCountList>(_tbl);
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
		// InitOnce runs here too, so the cached objects exist whichever entry point reaches this
		// first.
		InitOnce();
		if(m_tbl == null){
			return;
		}
		eUnion unionID = (eUnion)m_tbl.ID;
		m_level = SoulzData.GetUnionLevel(unionID);
		
		// Level 0 means the union is not yet active, so the Activate button stands in for the
		// level-up button; both run OnClick_LvUp.
		if (m_level < 1) {
			m_LVUP_Button.SetActive(false);
			m_Activate_Button.SetActive(true);
			SetNextLevelUI(m_Activate_Button);
		} else {
			m_LVUP_Button.SetActive(true);
			m_Activate_Button.SetActive(false);
			SetNextLevelUI(m_LVUP_Button);		
		}

		// Rebuilding resets every count to zero, so any refresh discards the player's current
		// selection.
		m_donationItems.Clear();
		List<Net.CardData> natters = SoulzData.GetUnionHeroList(unionID);
		// Heroes with the most pieces come first, which is also the order OnClick_AutoList fills
		// in.
		natters.Sort((l,r)=>r.piece_cnt.CompareTo(l.piece_cnt) );
		foreach(var iter in natters){	
			Net.UnionBuffDonation item = new Net.UnionBuffDonation();
			item.card_uid = iter.uid;
			item.count = 0;
			m_donationItems.Add(item);
		}
		m_scroller.SetCount(m_donationItems.Count);
		UpdateDonationInfo();
	}
	
	void SetNextLevelUI(GameObject _levelUpBtn)
	{
		eUnion unionID = (eUnion)m_tbl.ID;
		int currentCount = SoulzData.GetUnionHeroTotalTier(unionID);
		TBL.UnionTable.UnionLeveling TBLNext = TBL.UnionTable.UnionLevelingManager.GetData(m_level+1);
		
		// With no row for the next level, the button keeps whatever it showed before.
		if (TBLNext == null) {
			return;
		}
		
		_levelUpBtn.transform.FindChild<Image>("Grade_Icon").sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, TBLNext.LV_icon);
		// Paired with the Current_num label set by UpdateDonationInfo, this reads like "7"
		// followed by "/10".
		_levelUpBtn.transform.FindChild<Text>("Requiered/Requiered_icon01/Requiered_num").text = "/" + TBLNext.RequieredSoulCount.ToString();
		_levelUpBtn.transform.FindChild<Image>("Requiered/Requiered_icon02/Icon").sprite = GameUtil.GetPriceIcon((PriceType)TBLNext.PaymentD);
		_levelUpBtn.transform.FindChild<Text>("Requiered/Requiered_icon02/Requiered_num").text = UIUtil.ToPriceString((int)TBLNext.PaymenAmount);
	}
	
	void SetCellView(GameObject _Go, int _dataIndex)
	{
		if (_Go == null) {
			return;
		}
		
		if (m_donationItems.Count <= _dataIndex) {
			_Go.SetActive(false);
			return;
		}
		
		_Go.SetActive(true);
		UICell_HeroCount cell = _Go.GetComponent<UICell_HeroCount>();

		cell.SetData(m_donationItems[_dataIndex]);
		cell.m_PlusEvent = OnItem_Plus;
		cell.m_MinusEvent = OnItem_Minus;
		cell.m_CountInputEvent = OnItem_Count;
	}

	/// <summary>
	/// Clamps a requested count in three steps: first to what the requirement leaves after the
	/// other entries, then to the pieces the card owns, then to at least 0. With a requirement of
	/// 10, others totalling 7 and a request of 5, the cap gives 3; if the card has only 2 pieces,
	/// the result is 2. A minus from 0 asks for -1 and ends at 0.
	/// </summary>
	void OnItem_Count(Net.UnionBuffDonation _data,int _count)
	{		
		TBL.UnionTable.UnionLeveling TBLNext = TBL.UnionTable.UnionLevelingManager.GetData(m_level+1);
		int sum=0;
		foreach(var iter in m_donationItems){
			if(_data.card_uid!=iter.card_uid){
				sum += iter.count;	
			}		
		}
		int ncanCnt = TBLNext.RequieredSoulCount - sum;

		if(_count >= ncanCnt){
			_count = ncanCnt;
		}
		
		Net.UnionBuffDonation item = m_donationItems.Find(x=>x.card_uid == _data.card_uid);
		Net.CardData card = SoulzData.FindCard(item.card_uid);
		if(card!=null && card.piece_cnt<=_count){
			_count = card.piece_cnt;
		}
		
		if(_count<=0){
			_count=0;
		}
	
		item.count = _count;
		
		m_scroller.RefreshActiveCellViews();
		UpdateDonationInfo();
	}
	
	void OnItem_Plus(Net.UnionBuffDonation _data)
	{
		OnItem_Count(_data, _data.count+1);
	}
	
	void OnItem_Minus(Net.UnionBuffDonation _data)
	{
		OnItem_Count(_data, _data.count-1);
	}

	/// <summary>
	/// Fills greedily in list order and keeps counts already chosen. Each entry gets the smaller of
	/// the remaining requirement and its card's unused pieces. For a requirement of 10 with nothing
	/// chosen, and cards holding 6 and 5 pieces, the first gets 6 and the second 4.
	/// </summary>
	void OnClick_AutoList()
	{
		TBL.UnionTable.UnionLeveling TBLNext = TBL.UnionTable.UnionLevelingManager.GetData(m_level+1);		
		int sum=0;
		foreach(var iter in m_donationItems){
			sum += iter.count;			
		}
		
		if (sum >= TBLNext.RequieredSoulCount)
			return;

		foreach (var iter in m_donationItems.Iter()) 
		{
			if (sum >= TBLNext.RequieredSoulCount)
				break;

			Net.CardData card = SoulzData.FindCard(iter.card_uid);
			if (card == null || card.piece_cnt <= iter.count)
				continue;

			int ncanCount = card.piece_cnt - iter.count;
			int nRequireCount = TBLNext.RequieredSoulCount - sum;

			int nCount = Mathf.Min(nRequireCount, ncanCount);

			iter.count += nCount;
			sum += nCount;
			
		}

		m_scroller.RefreshActiveCellViews();
		UpdateDonationInfo();
	}
	
	void OnClick_ClearList()
	{
		foreach(var iter in m_donationItems.Iter()){
			iter.count=0;;
		}
		
		m_scroller.RefreshActiveCellViews();
		UpdateDonationInfo();
	}
	
	void UpdateDonationInfo()
	{
		int sum=0;
		foreach(var iter in m_donationItems){
			sum += iter.count;
		}
		// Both labels get the same total because only one of the two buttons is visible at a time.
		m_ActivateCount.text = sum.ToString();
		m_LVCount.text = sum.ToString();
	}
}
