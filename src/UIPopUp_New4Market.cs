/*
 * Announces a new cash shop item. ShowUIHelper opens the popup only when
 * SoulzData.new_special_items has entries; otherwise it runs the close action at once. ShowUI
 * takes the first item of that list, looks up its CashShop row, and rebuilds a goods cell under
 * Goods_root, adding the in-app product when in-app config is on. Goto opens the cash shop on the
 * tab that matches the row's category. Every hide clears the new-item list and runs the close
 * action.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

using static Net;
using TBL;

/// <summary>
/// Market(상점)에서 신규 상품앱 클릭하면 나오는 팝업.
/// </summary>
public class UIPopUp_New4Market : UISystemPopupBase
{
	#region Member Variables

	private SpecialItemData m_serverData;
	private UICashItemInfo m_CashItemInfo;

	private Action m_OnClose_Event;

	private bool m_inited;

	#endregion Member Variables


	#region Unity Callback

	public override void InitOnce()
	{
		if (m_inited == true)
		{
			return;
		}

		// Exit
		transform.FindChild<UISoulzButton>("Exit_button/btn_Area").onClick.AddListener(HideUISelf);

		// Goto
		transform.FindChild<UISoulzButton>("Goto/btnArea").onClick.AddListener(OnClick_GoTo);

		m_inited = true;
	}

	#endregion Unity Callback


	#region Public Function

	public static void ShowUIHelper(Action _OnClose_Event)
	{
		// 신상품이 없으면 바로 콜백 호출
		if (SoulzData.new_special_items == null || SoulzData.new_special_items.Count == 0)
		{
			if (_OnClose_Event != null)
			{
				_OnClose_Event();
			}
			return;
		}

		UIManager.Instance.ShowUI_N<UIPopUp_New4Market>(SoulzData.new_special_items, _OnClose_Event);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();

		base.ShowUI(_params);


		var _list = (List<SpecialItemData>)_params[0];
		// Only the first new item is shown, and the rest are dropped when HideUI clears the list.
		m_serverData = _list[0];


		m_OnClose_Event = (Action)_params[1];


		var tCashShopData = TBL.Container<TBL.DataTable.CashShopManager, TBL.DataTable.CashShop, int>.GetData(m_serverData.soul_shop_tid);

		hive.IAPProduct product = null;
		if (Net.Instance.InappConfig() == true)
		{
			product = SoulzData.hiveData.GetIAPProduct(tCashShopData);
		}

		// 인스턴싱
		if (m_CashItemInfo != null)
		{
			// The cell from the previous opening is destroyed first, so only one goods cell sits
			// under Goods_root.
			Destroy(m_CashItemInfo.gameObject);
		}
		m_CashItemInfo = SoulzFactory.Instance.Create_UICell_CashItemInfo(tCashShopData.ListingType, transform.Find("Goods_root"));
		m_CashItemInfo.SetData(tCashShopData, m_serverData, null, product);

		// 불필요한 버튼 삭제
		if (m_CashItemInfo.transform.Find("Close_button") != null)
		{
			m_CashItemInfo.transform.Find("Close_button").gameObject.SetActive(false);
		}
	}

	private void OnClick_GoTo()
	{
		HideUISelf();

		var tCashShopData = TBL.Container<TBL.DataTable.CashShopManager, TBL.DataTable.CashShop, int>.GetData(m_serverData.soul_shop_tid);

		// Maps ShopCategory 0 to 3 onto a market tab, and any other value leaves None. For
		// example, category 2 opens Cash_Special.
		var category = eMarketMenu.None;

		if (tCashShopData.ShopCategory == 0)
		{
			category = eMarketMenu.Cash_Price;
		}
		else if (tCashShopData.ShopCategory == 1)
		{
			category = eMarketMenu.Cash_Gacha;
		}
		else if (tCashShopData.ShopCategory == 2)
		{
			category = eMarketMenu.Cash_Special;
		}
		else if (tCashShopData.ShopCategory == 3)
		{
			category = eMarketMenu.Cash_Spot;
		}

		UIPopUp_CashShop.ShowUIHelper(category, false, true, null);
	}

	public override void HideUI()
	{
		base.HideUI();

		// 팝업창을 닫았을 때 게임 실행 팝업을 띄우는 경우가 있으므로 콜백을 넘겨줘야 한다.
		SoulzData.new_special_items.Clear();

		if (m_OnClose_Event != null)
		{
			m_OnClose_Event();
		}
	}

	#endregion Public Function
}
