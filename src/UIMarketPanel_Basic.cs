/*
 * Shows one of three shop tabs (item, skill, special) as a scrolling list whose rows come from
 * SoulzData.mainData.t_shop, indexed by the tab's market id. At most one row is expanded:
 * m_selectedIndex picks it, GetPrefabType gives it an info prefab, and SetCellView wires its close
 * and buy callbacks, which send Net requests and spawn stock effects. Effects are kept in
 * m_effects and destroyed when the selection, tab or data changes and when the object is disabled.
 * A timer bar shows the shared reset time and drives paid, soul-time or timed shop resets, each
 * followed by a UI refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using TBL.ClientTable;

public class UIMarketPanel_Basic : UIBase
{
	//
	// MEMBER FIELDS
	//

	double m_remainResetTimeSeconds = 0.0d;
	/// <summary>
	/// Created in InitOnce on the Items transform. Prefab type indices 0, 1 and 2 follow the order
	/// in which prefabs were added there.
	/// </summary>
	[SerializeField]SoulzScrollerController_Multi m_scroller;
	/// <summary>
	/// Cast to int to index t_shop, so every read of shop rows depends on it.
	/// </summary>
	eMarketID m_market_id = eMarketID.Item;
	UISoulzButton m_itemBtn;
	UISoulzButton m_skillBtn;
	UISoulzButton m_specialBtn;
	GameObject m_itemBG;
	GameObject m_skillBG;
	GameObject m_specialBG;
	/// <summary>
	/// Data index of the expanded row. -1 means none, so every row uses prefab type 0.
	/// </summary>
	int m_selectedIndex = -1;

	UITimerBar_comp m_TimerBar;

	bool is_inited = false;

	/// <summary>
	/// Set by UIMarketPanel to switch to the cash shop through its lock-checked selection.
	/// </summary>
	public	System.Action	m_gotoCash;

	List<GameObject> m_effects = new List<GameObject>();


	//
	// OVERRIDE METHODS
	//

	public override void InitOnce()
	{
		// ShowUI calls this on every open; the flag keeps the scroller, listeners and timer bar
		// from being created twice.
		if (is_inited == true)
			return;

		Transform items = this.transform.Find("Content/Items");
		// 스크롤 준비.
		List<GameObject> prefabList = new List<GameObject>();
		// Each cell size is the prefab's LayoutElement minWidth, kept in the same order as
		// prefabList, so index n of both lists describes prefab type n.
		List<float> cellSizeList = new List<float>();
		{
			UIMarketItem_N market		= SoulzFactory.Instance.CreateUIMarketItem(items);		prefabList.Add(market.gameObject);		cellSizeList.Add(market.GetComponent<UnityEngine.UI.LayoutElement>().minWidth);
			UIMarketItemInfo_N info		= SoulzFactory.Instance.CreateUIMarketItemInfo_N(items);			prefabList.Add(info.gameObject);		cellSizeList.Add(info.GetComponent<UnityEngine.UI.LayoutElement>().minWidth);
            UIMarketItemInfo_N info_spe = SoulzFactory.Instance.CreateUIMarketItemInfoSpecial_N(items);		prefabList.Add(info_spe.gameObject);	cellSizeList.Add(info_spe.GetComponent<UnityEngine.UI.LayoutElement>().minWidth);
		}
		m_scroller = items.gameObject.AddComponent<SoulzScrollerController_Multi>();
		m_scroller.Set
			(
				0,
				cellSizeList,
				prefabList,
				GetPrefabType,
				SetCellView
			);

		// The created prefabs are handed to the scroller as templates and then hidden.
		foreach (var one in prefabList)
		{
			one.SetActive(false);
		}

		m_itemBG = transform.Find("Content/ItemBG").gameObject;
		m_skillBG = transform.Find("Content/SkillBG").gameObject;
		m_specialBG = transform.Find("Content/SpecialBG").gameObject;

		m_itemBtn = transform.FindChild<UISoulzButton>("UIPart_MarketSelector/GoldMarket/btn_area");
		m_skillBtn = transform.FindChild<UISoulzButton>("UIPart_MarketSelector/StoneMarket/btn_area");
		m_specialBtn = transform.FindChild<UISoulzButton>("UIPart_MarketSelector/GrailMarket/btn_area");

		m_itemBtn.onClick.AddListener(OnItemMarket);
		m_skillBtn.onClick.AddListener(OnSkillMarket);
		m_specialBtn.onClick.AddListener(OnSpecialMarket);

		// Starting state matches the item tab: the active tab's button is laid out inactive and
		// only its background is shown, as in ChangeItemShop.
		m_itemBtn.SetLayoutActive(false);
		m_skillBtn.SetLayoutActive(true);
		m_specialBtn.SetLayoutActive(true);
		m_itemBG.SetActive(true);
		m_skillBG.SetActive(false);
		m_specialBG.SetActive(false);


		transform.FindChild<UISoulzButton>("CashShop_button/btnArea").onClick.AddListener(OnClick_CashShop);

		m_TimerBar = SoulzFactory.Instance.CreateUITimerBar_comp(transform);
		// On completion the timer requests a shop update and collapses the open row. The reset
		// button opens the purchase prompt, and the quick menu can open the inventory.
		m_TimerBar.InitOnce
		(
			null, 
			OnResetTimer_Complete,
			OnClick_ResetMarket,
			OnClick_QuickMenu
		);

		is_inited = true;
	}

	void	OnClick_CashShop()
	{
		if (m_gotoCash != null)
			m_gotoCash();
	}

	void	OnItemMarket()
	{
		ChangeItemShop(eMarketID.Item);
	}
	void	OnSkillMarket()
	{
		ChangeItemShop(eMarketID.Skill);
	}
	void	OnSpecialMarket()
	{
		ChangeItemShop(eMarketID.Special);
	}

	/// <summary>
	/// Same steps as HideItemInfo: clears the selection and effects and re-sets the list count from
	/// the current tab's rows.
	/// </summary>
	public void ItemInfoCloseEvent()
	{
		m_selectedIndex = -1;
		ClearEffects();
		var data = SoulzData.mainData.t_shop[(int)m_market_id];
		m_scroller.SetCount(data.Count, true);
	}

	public void OnClick_Select(int _index)
	{
		m_selectedIndex = _index;
		ClearEffects();
		var data = SoulzData.mainData.t_shop[(int)m_market_id];
		m_scroller.SetCount(data.Count, true);
		// Scrolls to the row before the selection, clamped at 0: selecting 5 jumps to 4, selecting
		// 0 stays at 0.
		m_scroller.JumpToIndexForce( System.Math.Max(0, _index - 1), 0.1f);
	}

	void OnClick_BuyAll(int _index, PriceType _ptype, int _price, UIMarketItemInfo_N _uiitemInfo)
	{
		if (GameUtil.CanBuy_And_ShowGotoCashShopPopup(_ptype, _price, PopUp_SoulCashPanel) == false)
			return;
        Net.ShopData _shopData = SoulzData.mainData.t_shop[(int)m_market_id][_index];
        // Buys the remaining stock in one request; for example, max_cnt 10 and buy_cnt 3 gives 7.
        int buyCount = _shopData.max_cnt - _shopData.buy_cnt;
        Net.Instance.ReqBuyShopItem(_index, m_market_id, 0, buyCount, (Net.BuyShopItemAck __ack) =>
        {
            if (__ack.ERRORCODE == Net.ErrorCode.NONE)
            {
                m_scroller.RefreshActiveCellViews();

                // The stock effect is spawned at the info panel's stock icon and tracked in
                // m_effects, so a later clear destroys it.
                GameObject effect = SingletonDestroy<EffectInstance>.Instance.FireLocal(920, _uiitemInfo.m_stockIcon.parent, _uiitemInfo.m_stockIcon.localPosition);
                ParticleSystem particle = effect.GetComponentInChildren<ParticleSystem>();
                ParticleSystem.EmissionModule em = particle.emission;
                // Emission follows the bought amount, capped at 50: buying 7 emits 7, buying 80
                // emits 50.
                em.rateOverTime = new ParticleSystem.MinMaxCurve(Mathf.Min(buyCount, 50));

                m_effects.Add(effect);
            }
            else if (__ack.ERRORCODE == Net.ErrorCode.SHOP_RESET_DATE_ERROR)
            {
                // On SHOP_RESET_DATE_ERROR the shop is requested again, with UpdateUI as the
                // completion callback.
                Net.Instance.ReqUpdateShop(m_market_id, false, false, 0.0f, UpdateUI);
            }
        });
	}

	void OnClick_BuyOne(int _index, PriceType _ptype, int _price, UIMarketItemInfo_N _uiitemInfo)
	{
		if (GameUtil.CanBuy_And_ShowGotoCashShopPopup(_ptype, _price, PopUp_SoulCashPanel) == false)
			return;
        // Single-unit purchase. Success and reset-error handling match OnClick_BuyAll, with
        // emission fixed at 1.
        Net.Instance.ReqBuyShopItem(_index, m_market_id, 0, 1, (Net.BuyShopItemAck __ack) =>
        {
            if (__ack.ERRORCODE == Net.ErrorCode.NONE)
            {
                m_scroller.RefreshActiveCellViews();

                GameObject effect = SingletonDestroy<EffectInstance>.Instance.FireLocal(920, _uiitemInfo.m_stockIcon.parent, _uiitemInfo.m_stockIcon.localPosition);
                ParticleSystem particle = effect.GetComponentInChildren<ParticleSystem>();
                ParticleSystem.EmissionModule em = particle.emission;
                em.rateOverTime = new ParticleSystem.MinMaxCurve(1);

                m_effects.Add(effect);
            }
            else if (__ack.ERRORCODE == Net.ErrorCode.SHOP_RESET_DATE_ERROR)
            {
                Net.Instance.ReqUpdateShop(m_market_id, false, false, 0.0f, UpdateUI);
            }
        });
	}

	public override void ShowUI(params System.Object[] _params)
	{
		InitOnce();
		
		this.gameObject.SetActive(true);
		NotifyManager.Instance.RemoveNotify(eNotifyType.ItemShop);
        eMarketMenu _menu = (eMarketMenu)_params[0];
        eMarketID marketId = eMarketID.Item;
        // Menus other than the three market tabs fall back to the item tab.
        if      (_menu == eMarketMenu.Market_Item)      marketId = eMarketID.Item;
        else if (_menu == eMarketMenu.Market_Skill)     marketId = eMarketID.Skill;
        else if (_menu == eMarketMenu.Market_Special)   marketId = eMarketID.Special;
        ChangeItemShop(marketId);
		Net.Instance.Update_QuestUpdateType_0(GameDefine.QUEST_UPDATE_TYPE.VISIT_MARKET);
	}

	public override void ManagedRefresh()
	{
		base.ManagedRefresh();
		UpdateUI();
		Net.Instance.Update_QuestUpdateType_0(GameDefine.QUEST_UPDATE_TYPE.VISIT_MARKET);
	}

	void ChangeItemShop(eMarketID _market_id)
	{
		m_market_id = _market_id;
		// The selection is cleared before the count is set, so the new tab's list opens with no
		// row expanded.
		m_selectedIndex = -1;
		ClearEffects();
		var data = SoulzData.mainData.t_shop[(int)m_market_id];
		m_scroller.SetCount(data.Count);
        // In each branch the chosen tab's button is laid out inactive and only its background is
        // visible.
        if (m_market_id == eMarketID.Item)
        {
            m_itemBtn.SetLayoutActive(false);
            m_skillBtn.SetLayoutActive(true);
            m_specialBtn.SetLayoutActive(true);
            m_itemBG.SetActive(true);
            m_skillBG.SetActive(false);
            m_specialBG.SetActive(false);
        }
        else if (m_market_id == eMarketID.Skill)
        {
            m_itemBtn.SetLayoutActive(true);
            m_skillBtn.SetLayoutActive(false);
            m_specialBtn.SetLayoutActive(true);
            m_itemBG.SetActive(false);
            m_skillBG.SetActive(true);
            m_specialBG.SetActive(false);
        }
        else if (m_market_id == eMarketID.Special)
        {
            m_itemBtn.SetLayoutActive(true);
            m_skillBtn.SetLayoutActive(true);
            m_specialBtn.SetLayoutActive(false);
            m_itemBG.SetActive(false);
            m_skillBG.SetActive(false);
            m_specialBG.SetActive(true);
        }
		// All three tabs show the same reset time, reset_time1 of t_user_shop.
		int resetTime = SoulzData.mainData.t_user_shop.reset_time1;
		m_TimerBar.SetData(eTitleMenuID.MarketSelect, resetTime);
	}

	void UpdateUI()
	{
		ClearEffects();
		// Refreshes visible cells without changing the count or m_selectedIndex, so an expanded
		// row stays expanded while its effects are cleared.
		m_scroller.RefreshActiveCellViews();
		int resetTime = SoulzData.mainData.t_user_shop.reset_time1;
		m_TimerBar.SetData(eTitleMenuID.MarketSelect, resetTime);

	}

	void OnDisable()
	{
		// Hiding the object, for example for the inventory quick menu, destroys any purchase
		// effects.
		ClearEffects();
	}

	void ClearEffects()
	{
		for (int i=0; i<m_effects.Count; ++i)
		{
			// Unity reports destroyed objects as null, so those entries are skipped before the
			// list is emptied.
			if (m_effects[i] != null)
				Destroy(m_effects[i]);
		}
		m_effects.Clear();
	}

	void OnClick_ResetMarket(double _remain_seconds)
	{
        UIPopUp_AskPanel_General.eOpenType ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime;

        double current_remain_seconds = _remain_seconds;
        int current_need_soulstone = GameUtil.SoulTimeSecond_To_SoulStone(_remain_seconds);
        // Prompt type depends on charged soul time. With 600 seconds remaining, 900 charged gives
        // BuyStone_Or_BuyTime and 300 gives BuyStone_Or_BuyReduceTime.
        if (SoulTimeBaseListener.Instance.GetChargedTotalSeconds() >= current_remain_seconds)
            ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime;
        else
            ask_type = UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime;

        // 소울타임 컨트롤
        UIPopUp_AskPanel_General.ShowUIHelper(ask_type, TableUtil.GetString(eStringID.ASK_RESET_MARKET)
                                                      , current_remain_seconds, current_need_soulstone, 
            (__ask_result) =>
            {
                if (__ask_result == ePopUpAskResult.BuyStone)
                {
                    // Stone price is recomputed from the timer's current remaining time, not the
                    // value passed in, so it reflects time spent on the prompt.
                    long price_soulstone = GameUtil.SoulTimeSecond_To_SoulStone(m_TimerBar.GetRemainTimeListener().GetCurrentRemainTime());
                    bool is_reset = GameUtil.CanBuy_And_ShowGotoCashShopPopup(PriceType.Stone, price_soulstone, PopUp_SoulCashPanel);
                    if (is_reset == true)
                    {
                        // Every accepted choice collapses the expanded row. The stone and time
                        // resets then go through OnResetTimerReq for the effect and delayed
                        // refresh.
                        Net.Instance.ReqUpdateShop(m_market_id, true, false, 1.1f, OnResetTimerReq);
                        HideItemInfo();
                    }
                }
                else if(__ask_result == ePopUpAskResult.BuyTime)
                {
                    Net.Instance.ReqUpdateShop(m_market_id, false, true, 1.1f, OnResetTimerReq);
                    HideItemInfo();
                }
                else if (__ask_result == ePopUpAskResult.BuyUseSoulTime)
                {
                    // Using soul time refreshes at once through UpdateUI instead of
                    // OnResetTimerReq.
                    Net.Instance.UseSoulTime(GameUtil.ToSoulTimeUseType(m_market_id), () => { UpdateUI(); });
                    HideItemInfo();
                }
            });
        // Registers a repricing callback on the open prompt; each source listener is forced to
        // update before its value is read.
        UIManager.Instance.GetUI_N<UIPopUp_AskPanel_General>().UpdateSoulTimePrice(
            (ref double _price_soul_time, ref int _price_soul_stone) =>
            {
                if (ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyReduceTime)
                {
                    //강제 업데이트를 해주자
                    SoulTimeBaseListener.Instance.UpdateProcess();
                    _price_soul_time = SoulTimeBaseListener.Instance.GetChargedTotalSeconds();
                }
                else if (ask_type == UIPopUp_AskPanel_General.eOpenType.BuyStone_Or_BuyTime)
                {
                    //강제 업데이트를 해주자
                    m_TimerBar.GetRemainTimeListener().UpdateProcess();
                    _price_soul_time = m_TimerBar.GetRemainTimeListener().GetCurrentRemainTime();
                }

                // Stone price always follows the timer's remaining time, whichever prompt type is
                // open.
                _price_soul_stone = GameUtil.SoulTimeSecond_To_SoulStone(m_TimerBar.GetRemainTimeListener().GetCurrentRemainTime());
            });
	}

	void HideItemInfo()
	{
		m_selectedIndex = -1;
		ClearEffects();
		var data = SoulzData.mainData.t_shop[(int)m_market_id];
		m_scroller.SetCount(data.Count, true);
	}

	void OnResetTimerReq()
	{
        SingletonDestroy<EffectInstance>.Instance.FireLocal(935, UIManager.Instance.transform, Vector3.zero);
        // The refresh waits 1.1 seconds, the same value this class passes to ReqUpdateShop in its
        // reset requests.
        SoulzMain.Instance.WaitCoroutine(1.1f, delegate {
            UpdateUI();
        });
	}

	void OnResetTimer_Complete()
	{
		// When the timer runs out, the shop is requested with false for both flags that the stone
		// and time reset paths set.
		Net.Instance.ReqUpdateShop(m_market_id, false, false, 1.1f, OnResetTimerReq);
		HideItemInfo();
	}
	
	void OnClick_QuickMenu(UITimerBar_comp.eQuickMenu _menu)
	{
        if (_menu == UITimerBar_comp.eQuickMenu.Inven)
        {
            this.gameObject.SetActive(false);
            // The panel is hidden while the inventory is open and is shown again from the
            // inventory's close callback.
            UIInventoryPanel_New.ShowUIHelper(UIInventoryPanel_New.eOpenType.Market, ()=>{ this.gameObject.SetActive(true); });
        }
	}

	/// <summary>
	/// Maps a data row to a prefab type: 0 for ordinary rows, 1 for the expanded row when its tid
	/// is a skill or item, and 2 for any other expanded row.
	/// </summary>
	int GetPrefabType( int _dataIndex )
	{
		if (_dataIndex == m_selectedIndex)
		{
			var datas = SoulzData.mainData.t_shop[(int)m_market_id][_dataIndex];
			if (DefineValue.IsSkillTid(datas.tid) || DefineValue.IsItemTid(datas.tid))
				return 1;
			return 2;
		}
		return 0;
	}

	void	SetCellView(GameObject _Go, int _index)
	{
		if (_Go == null)
			return;

		_Go.SetActive(true);
		var data = SoulzData.mainData.t_shop[(int)m_market_id][_index];
		if (_index == m_selectedIndex)
		{
			UIMarketItemInfo_N info = _Go.GetComponent<UIMarketItemInfo_N>();
			// Callbacks and tutorial registration are redone each time a cell is bound, keyed by
			// its row index.
			info.m_Close_Event = () => { ItemInfoCloseEvent(); };
			info.m_buyAll_Event = OnClick_BuyAll;
            info.m_buyOne_Event = OnClick_BuyOne;
			info.ShowUI(m_market_id, _index);
			TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIMarketPanel_Grid, _index, eTutBtnID_Arg2.DetailBuyFree, info.m_buyFreeBtnArea);
		}
		else
		{
			UIMarketItem_N item = _Go.GetComponent<UIMarketItem_N>();
			item.SetDataMarketItem(_index, data);
			// The lambda captures _index, so a tap selects the row this cell was last bound to.
			item.m_OnClick_Event = (() => { OnClick_Select(_index); });
			TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIMarketPanel_Grid, _index, item.GetBtnArea());
		}
	}
}
