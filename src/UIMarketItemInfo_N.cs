/*
 * Market purchase panel built on the item info base. ShowUI picks the shop entry by market id and
 * index, looks up the owned item if any, and goes through SetData to the overridden SetUI. SetUI
 * adds stock, price type backgrounds and buy buttons after the base fields. Buy clicks pass the
 * shop index, price type, computed price and this panel to m_buyAll_Event or m_buyOne_Event. The
 * hero area button opens a hero list popup created on first use.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;

public class UIMarketItemInfo_N : UIItemInfoBase_N
{
	public int m_shopIndex = 0;
	ShopData m_shopData = null;
	int m_priceAll = 0;
	int m_priceOne = 0;
	PriceType m_priceType;

	Text m_availCount;
	GameObject m_avail;

	GameObject m_buyButtons;
	GameObject m_SoldOut;

	GameObject m_buyAll_GoldBG;
	GameObject m_buyAll_StoneBG;
	GameObject m_buyAll_MedalBG;
	Text m_buyAll_Price;

	GameObject m_buyOne_GoldBG;
	GameObject m_buyOne_StoneBG;	
	GameObject m_buyOne_MedalBG;
	Text m_buyOne_Price;
	
	GameObject m_buyOne;
	GameObject m_buyFree;

	GameObject m_buyAll;
	GameObject m_buyAll_Tip;


	UIPopUp_HeroList_Select m_heroList;

	public Transform m_stockIcon;

	public System.Action<int, PriceType, int, UIMarketItemInfo_N> m_buyAll_Event;
	public System.Action<int, PriceType, int, UIMarketItemInfo_N> m_buyOne_Event;

	public UISoulzButton m_buyFreeBtnArea;

	public override void InitOnce()
	{
		if (is_inited)
		{
			return;
		}
		base.InitOnce();

		m_availCount = transform.FindChild<Text>("AvailCount/Count_num");
		m_stockIcon = transform.Find("NameClass/ItemStock/Image");
		m_avail = transform.Find("AvailCount").gameObject;
		m_buyButtons = transform.Find("GoldItemBuy_buttons").gameObject;
		m_SoldOut = transform.Find("SoldOut").gameObject;
		if (transform.Find("GoldItemBuy_buttons/BuyAllButton") != null)
		{
			m_buyAll = transform.Find("GoldItemBuy_buttons/BuyAllButton").gameObject;
			m_buyAll_Tip = transform.Find("GoldItemBuy_buttons/BuyAllTip_text").gameObject;
			m_buyAll_GoldBG = transform.Find("GoldItemBuy_buttons/BuyAllButton/GoldBG").gameObject;
			m_buyAll_StoneBG = transform.Find("GoldItemBuy_buttons/BuyAllButton/StoneBG").gameObject;
			m_buyAll_MedalBG = transform.Find("GoldItemBuy_buttons/BuyAllButton/MedalBG").gameObject;

			m_buyAll_Price = transform.FindChild<Text>("GoldItemBuy_buttons/BuyAllButton/Cost_num");


			transform.FindChild<UISoulzButton>("GoldItemBuy_buttons/BuyAllButton/btn_Area").onClick.AddListener(OnClick_BuyAll);
		}
		m_buyOne_GoldBG = transform.Find("GoldItemBuy_buttons/BuyOneButton/GoldBG").gameObject;
		m_buyOne_StoneBG = transform.Find("GoldItemBuy_buttons/BuyOneButton/StoneBG").gameObject;
		m_buyOne_MedalBG = transform.Find("GoldItemBuy_buttons/BuyOneButton/MedalBG").gameObject;

		m_buyOne_Price = transform.FindChild<Text>("GoldItemBuy_buttons/BuyOneButton/Cost_num");

		transform.FindChild<UISoulzButton>("GoldItemBuy_buttons/BuyOneButton/btn_Area").onClick.AddListener(OnClick_BuyOne);

		m_buyOne = transform.Find("GoldItemBuy_buttons/BuyOneButton").gameObject;
		m_buyFree = transform.Find("GoldItemBuy_buttons/BuyFreeButton").gameObject;
		m_buyFreeBtnArea = transform.FindChild<UISoulzButton>("GoldItemBuy_buttons/BuyFreeButton/btn_Area");
		// The free button shares OnClick_BuyOne, so a free purchase raises m_buyOne_Event with an
		// m_priceOne of zero or less.
		m_buyFreeBtnArea.onClick.AddListener(OnClick_BuyOne);

		if (transform.Find("NameClass/AvailHerosImg/btn_Area_Hero") != null)
		{
			transform.FindChild<UISoulzButton>("NameClass/AvailHerosImg/btn_Area_Hero").onClick.AddListener(OnHasHero_InventoryItemInfo);
		}

		if (transform.Find("UseButton") != null)
		{
			transform.Find("UseButton").gameObject.SetActive(false);
		}
	}

	void OnClick_BuyAll()
	{
		if (m_buyAll_Event != null)
		{
			m_buyAll_Event(m_shopIndex, m_priceType, m_priceAll, this);
		}
	}

	void OnClick_BuyOne()
	{
		if (m_buyOne_Event != null)
		{
			m_buyOne_Event(m_shopIndex, m_priceType, m_priceOne, this);
		}
	}

	/// <summary>
	/// Opens the hero list for the shop item. When the item is not owned, a new ItemData holding
	/// only the tid is passed instead. Picking a hero opens its card info with that item data.
	/// </summary>
	void OnHasHero_InventoryItemInfo()
	{
		if (m_heroList == null)
		{
			m_heroList = SoulzFactory.Instance.CreateUI<UIPopUp_HeroList_Select>(transform.Find("UIPopUp_HeroList_Select_Root"));
		}


		ItemData itemData = SoulzData.FindItem(m_shopData.tid);
		if (itemData == null)
		{
			itemData = new ItemData();
			itemData.tid = m_shopData.tid;
		}
		m_heroList.ShowUI(itemData, (__card_data) =>
		{
			UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.Inventory, __card_data.tid, __card_data, itemData);
		});
	}

	/// <summary>
	/// The data is filled before the panel is activated, and a hero list left open from an earlier
	/// entry is hidden.
	/// </summary>
	public void ShowUI(eMarketID mid, int _index)
	{
		m_shopIndex = _index;
		SetData(SoulzData.mainData.t_shop[(int)mid][_index]);
		gameObject.SetActive(true);

		if (m_heroList != null)
		{
			m_heroList.HideUI();
		}
	}

	private void SetData(ShopData _data)
	{
		m_shopData = _data;

		ItemData data = null;
		// TryGetValue leaves data null when the item is not owned, so the base shows a stack count
		// of 0.
		SoulzData.mainData.t_item.TryGetValue(_data.tid, out data);

		SetData(_data.tid, data);
	}

	/// <summary>
	/// Relies on m_shopData having been set through ShowUI. availCount is max_cnt minus buy_cnt,
	/// e.g. 5 and 2 give 3 left.
	/// </summary>
	public override void SetUI()
	{
		base.SetUI();

		int availCount = (m_shopData.max_cnt - m_shopData.buy_cnt);

		m_availCount.text = availCount.ToString();

		TBL.DataTable.SkillAndItem t = TBL.DataTable.SkillAndItemManager.GetData(m_tid);

		if (availCount > 0)
		{
			m_avail.SetActive(true);
			m_buyButtons.SetActive(true);
			m_SoldOut.SetActive(false);

			m_priceType = t.GetPriceType();

			if (m_buyAll_GoldBG != null) { m_buyAll_GoldBG.SetActive(m_priceType == PriceType.Gold); }
			if (m_buyAll_StoneBG != null) { m_buyAll_StoneBG.SetActive(m_priceType == PriceType.Stone); }
			if (m_buyAll_MedalBG != null) { m_buyAll_MedalBG.SetActive(m_priceType == PriceType.Medal); }

			m_buyOne_GoldBG.SetActive(m_priceType == PriceType.Gold);
			m_buyOne_StoneBG.SetActive(m_priceType == PriceType.Stone);
			m_buyOne_MedalBG.SetActive(m_priceType == PriceType.Medal);


			// Both prices start from buy_cnt - 1, one for a single unit and one for every
			// remaining unit. With buy_cnt 2 and 3 left, this calls GetPrice(1, 1) and GetPrice(1,
			// 3).
			m_priceOne = t.GetPrice(m_shopData.buy_cnt - 1, 1);
			m_priceAll = t.GetPrice(m_shopData.buy_cnt - 1, availCount);
			if (m_buyAll != null)
			{
				m_buyAll_Price.text = UIUtil.ToPriceString(m_priceAll);
				// Buy-all and its tip appear only when more than one unit remains.
				m_buyAll.SetActive((availCount > 1));
				m_buyAll_Tip.SetActive((availCount > 1));
			}
			m_buyOne_Price.text = UIUtil.ToPriceString(m_priceOne);
			// A positive single price shows the paid button; otherwise the free button is shown.
			m_buyOne.SetActive((m_priceOne > 0));
			m_buyFree.SetActive((m_priceOne <= 0));
		}
		else
		{
			// Sold out hides the count and all buttons; the price fields and price type keep their
			// previous values.
			m_avail.SetActive(false);
			m_buyButtons.SetActive(false);
			m_SoldOut.SetActive(true);
		}
	}
}
