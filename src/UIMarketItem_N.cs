/*
 * Market grid cell that adds stock, a price type background, a price or free marker and a sold-out
 * state to the base item cell. SetDataMarketItem stores the shop entry and passes a null ItemData
 * to SetData. SetUI runs the base first and stops there when no shop entry is set.
 */
using UnityEngine;
using UnityEngine.UI;
using static Net;

public class UIMarketItem_N : UIItemBase_N
{
	ShopData m_shopData = null;

	GameObject m_price;
	GameObject m_priceGoldBG;
	GameObject m_priceStoneBG;
	GameObject m_priceMedalBG;

	GameObject m_GoldBG;
	GameObject m_StoneBG;
	GameObject m_MedalBG;

	GameObject m_Stack;

	GameObject m_SoldOut;

	GameObject m_Free;

	Text m_priceNum;

	public override void InitOnce()
	{
		if (is_inited)
		{
			return;
		}
		base.InitOnce();

		m_price = transform.Find("Price_button").gameObject;
		m_priceGoldBG = transform.Find("Price_button/GoldBG").gameObject;
		m_priceStoneBG = transform.Find("Price_button/StoneBG").gameObject;
		m_priceMedalBG = transform.Find("Price_button/MedalBG").gameObject;

		m_GoldBG = transform.Find("BG/GoldBG").gameObject;
		m_StoneBG = transform.Find("BG/StoneBG").gameObject;
		m_MedalBG = transform.Find("BG/GrailBG").gameObject;

		m_priceNum = transform.FindChild<Text>("Price_button/ItemValue/Price_num");

		m_Stack = transform.Find("StackCount").gameObject;

		m_SoldOut = transform.Find("SoldOut").gameObject;

		m_Free = transform.Find("BuyFreeButton").gameObject;
	}

	public void SetDataMarketItem(int _index, ShopData _data)
	{
		m_shopData = _data;
		SetData(_data.tid, null);
	}

	public override void SetUI()
	{
		base.SetUI();

		if (m_shopData == null)
		{ return; }

		// Remaining stock, max_cnt minus buy_cnt, goes into the stack count and decides between
		// the price area and the sold-out mark.
		int stockCount = (m_shopData.max_cnt - m_shopData.buy_cnt);

		m_StackCount.text = stockCount.ToString();

		TBL.DataTable.SkillAndItem t = TBL.DataTable.SkillAndItemManager.GetData(m_tid);
		PriceType p = t.GetPriceType();
		m_GoldBG.SetActive(p == PriceType.Gold);
		m_StoneBG.SetActive(p == PriceType.Stone);
		m_MedalBG.SetActive(p == PriceType.Medal);

		if (m_StackIcon != null)
		{
			m_StackIcon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, SoulzData.GetMailIconPath(m_tid, 0));
		}

		if (stockCount <= 0)
		{
			m_price.SetActive(false);
			m_Stack.SetActive(false);
			m_Free.SetActive(false);
			m_SoldOut.SetActive(true);
		}
		else
		{
			m_price.SetActive(true);
			m_Stack.SetActive(true);
			m_SoldOut.SetActive(false);

			if (t == null)
			{ Debug.LogError("not found SkillAndItem  i = " + m_tid); }

			// Price of the next single unit, starting from buy_cnt - 1; zero or less shows the
			// free marker instead of a number.
			int price = t.GetPrice(m_shopData.buy_cnt - 1, 1);

			m_priceGoldBG.SetActive(p == PriceType.Gold);
			m_priceStoneBG.SetActive(p == PriceType.Stone);
			m_priceMedalBG.SetActive(p == PriceType.Medal);

			if (price > 0)
			{
				m_price.SetActive(true);
				m_Free.SetActive(false);
				m_priceNum.text = UIUtil.ToPriceString(price);
			}
			else
			{
				m_price.SetActive(false);
				m_Free.SetActive(true);
			}
		}

		if (m_redDot != null)
		{
			// Counts this shop's remaining stock plus the owned count, e.g. 3 in stock and 2 owned
			// give 5. The dot lights when some hero could level up with that many; sold out always
			// clears it.
			int myCnt = stockCount + SoulzData.GetItemCount(m_tid);
			if (stockCount <= 0)
			{
				m_redDot.SetActive(false);
			}
			else
			{
				m_redDot.SetActive(SoulzData.GetLevelUpSkillAndItemHasHeros(m_tid, myCnt).Count > 0);
			}
		}
	}
}
