/*
 * Builds the cash shop panel. It splits the table's default-exposure CashShop rows into four
 * category lists, adds the limited and special offers the server reports, and shows one category
 * through a multi-prefab scroller. ShowUI calls InitOnce, which runs only once, then starts the
 * in-app chain that ends in OpenSoulShop and SetServerData. The scroller calls back into
 * GetPrefabType and SetCellView. Both read m_marketMenu, m_selectedIndex and m_shopDatas, so any
 * change to those is followed by a SetCount call so the cells are rebuilt.
 */
using System;
using System.Collections.Generic;

using hive;

using static Net;

using TBL;
using TBL.DataTable;

using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

public class UIMarketPanel_Cash : UIBase
{
	/// <summary>
	/// 현재 선택된 메뉴
	/// </summary>
	eMarketMenu m_marketMenu;

	/// <summary>
	/// 현재 선택되어 있지 않은 원본 메뉴
	/// (선택되어 있는 메뉴가 없으면 기본값을 m_marketMenu에 넣어주고 원본은 따로 가지고 있는다.)
	/// </summary>
	eMarketMenu m_marketMenu_Org;

	/// <summary>
	/// UI 스크롤 적용을 위해 껍데기를 담아줌
	/// </summary>
	SoulzScrollerController_Multi m_scroller = null;

	/// <summary>
	/// 변경 가능한 UI 리스트 담아준다.
	/// </summary>
	List<GameObject> m_scrollerPrefabList = null;

	/// <summary>
	/// 변경가능한 UI의 사이즈를 불러온다.
	/// </summary>
	List<float> m_scrollerSizeList = null;

	/// <summary>
	/// UI 초기화가 되있는지 확인
	/// </summary>
	bool m_scrollerInited = false;

	#region KOR
	/// <summary>
	/// 추가 설명 (한국어 설정에서만 사용)
	/// </summary>
	GameObject m_KorMoreInfo = null;
	#endregion

	#region Buttons
	/// <summary>
	/// Root of the general shop button; ShowUI shows or hides it from its second parameter.
	/// </summary>
	GameObject m_gotoMarketBtn = null;
	/// <summary>
	/// Assigned from outside; OnClick_Market invokes it only when it is set.
	/// </summary>
	public Action m_gotoMarket = null;

	/// <summary>
	/// Hive 추가 인앱 정의
	/// </summary>
    public Action<eInappRetryEvent> m_inappEvent = null;

    /// <summary>
    /// Hidden in InitOnce and then shown or hidden by ShowUI from its third parameter.
    /// </summary>
    GameObject m_gotoMailBtn = null;
    /// <summary>
    /// Assigned from outside; OnClick_GotoMail invokes it only when it is set.
    /// </summary>
    public Action m_gotoMailEvent = null;
	#endregion

	/// <summary>
	/// Set at the very end of InitOnce, so a second call returns at once and never adds the
	/// dictionary keys or button listeners twice.
	/// </summary>
	bool m_inited = false;

	/// <summary>
	/// 서버 데이타 클래스
	/// </summary>
	OpenSoulShopAck m_serverData = new OpenSoulShopAck();

    /// <summary>
    /// 기본 데이타 템플릿 소울 상점 아이템 데이터
    /// </summary>
    List<CashShop> m_shopDatasAll_Default = new List<CashShop>();

	/// <summary>
	/// 각 카테고리별 리스트.
	/// </summary>
	Dictionary<eMarketMenu, List<CashShop>> m_shopDatas = new Dictionary<eMarketMenu, List<CashShop>>();

	/// <summary>
	///  활성중인 UI 상태 (shopData의 인덱스)
	/// </summary>
	int m_selectedIndex = -1;

	/// <summary>
	/// 각 카테고리별 루트를 배치한다.
	/// </summary>
	Dictionary<eMarketMenu, GameObject> m_menuRoots = new Dictionary<eMarketMenu, GameObject>();
	/// <summary>
	/// 각 카테고리별 버튼을 배치한다.
	/// </summary>
	Dictionary<eMarketMenu, UISoulzButton> m_menuBtns = new Dictionary<eMarketMenu, UISoulzButton>();
	/// <summary>
	/// 각 카테고리별 배경을 배치한다.
	/// </summary>
	Dictionary<eMarketMenu, GameObject> m_menuBGs = new Dictionary<eMarketMenu, GameObject>();

	/// <summary>
	/// Runs before the panel can be used. It fills m_shopDatas with all four category keys, which
	/// later code indexes directly. It creates the template cells, adds the scroller component and
	/// looks up every button, background and menu root.
	/// </summary>
	public override void InitOnce()
	{
		if (m_inited == true)
		{
			return;
		}

        // add default data 

        m_shopDatasAll_Default = Container<CashShopManager, CashShop, int>.list
                                .FindAll(x => { return x.ExposeType == (int)ItemExposeType.Default; });


        // Every category key is added here, and SetServerData only replaces values, so
        // m_shopDatas[...] for these four menus never throws a missing-key error afterwards.
        m_shopDatas.Add(eMarketMenu.Cash_Price, m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Price; }));
		// Orders ascending by SortinfOrder; List.Sort is not stable, so rows with equal
		// SortinfOrder may come out in any order.
		m_shopDatas[eMarketMenu.Cash_Price].Sort((l, r) => (l.SortinfOrder.CompareTo(r.SortinfOrder)));

		m_shopDatas.Add(eMarketMenu.Cash_Gacha, m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Gacha; }));
		m_shopDatas[eMarketMenu.Cash_Gacha].Sort((l, r) => (l.SortinfOrder.CompareTo(r.SortinfOrder)));

		m_shopDatas.Add(eMarketMenu.Cash_Special, m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Special; }));
		m_shopDatas[eMarketMenu.Cash_Special].Sort((l, r) => (l.SortinfOrder.CompareTo(r.SortinfOrder)));

		m_shopDatas.Add(eMarketMenu.Cash_Spot, m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Spot; }));
		m_shopDatas[eMarketMenu.Cash_Spot].Sort((l, r) => (l.SortinfOrder.CompareTo(r.SortinfOrder)));

		// All template cells and the scroller component sit under this one transform.
		Transform UI_ItemRoot = transform.Find("Content/Items");

		// UI Scroll 폰 설정
		m_scrollerPrefabList = new List<GameObject>();
		// Kept parallel to m_scrollerPrefabList: entry n holds the LayoutElement minWidth of
		// prefab n, and the scroller receives both lists together.
		m_scrollerSizeList = new List<float>();

        // cashitemgriil 생성
        for (int i = 1; i <= 8; ++i)
        {
            // Grid variants 1 to 8; a variant the factory does not return is skipped, so it adds
            // no entry to either list.
            var _obj = SoulzFactory.Instance.Create_UICell_CashItemGrid(i, UI_ItemRoot);

            if (_obj != null)
            {
                m_scrollerPrefabList.Add(_obj.gameObject);
                m_scrollerSizeList.Add(_obj.GetComponent<LayoutElement>().minWidth);
            }
        }


		// cashiteminfo 생성
		for (int i = 1; i <= 8; ++i)
		{
			// Info variants 1 to 8 are added without a null check, so the factory must return
			// every one of them.
			var _obj = SoulzFactory.Instance.Create_UICell_CashItemInfo(i, UI_ItemRoot);
			
			m_scrollerPrefabList.Add(_obj.gameObject);
			m_scrollerSizeList.Add(_obj.GetComponent<LayoutElement>().minWidth);
		}

        // offerwall
        var _obj_OfferWall = SoulzFactory.Instance.Create_UICell_CashOfferWall(UI_ItemRoot);
        // The offer wall cell is appended last and only when the factory returns it.
        if (_obj_OfferWall != null)
        {
            m_scrollerPrefabList.Add(_obj_OfferWall.gameObject);
            m_scrollerSizeList.Add(_obj_OfferWall.GetComponent<LayoutElement>().minWidth);
        }

        // create controller
		m_scroller = UI_ItemRoot.gameObject.AddComponent<SoulzScrollerController_Multi>();

		// Templates start hidden; SetCellView activates each cell it binds.
		foreach (var gameObject in m_scrollerPrefabList)
		{
			gameObject.SetActive(false);
		}

		m_KorMoreInfo = transform.Find("KorMoreInfo").gameObject;
		// Both link buttons sit under KorMoreInfo, which ShowUI shows only when the option
		// language is Korean.
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "KorMoreInfo/Link_Button/btn_Area").onClick.AddListener(() =>
		{
			NewHiveManager.Instance.ShowCustomWebview("300003");
		});

		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "KorMoreInfo/RateLink_Button/btn_Area").onClick.AddListener(() =>
		{
			Application.OpenURL("http://cdn.example/markup/img/tf/rates_1.html");
		});

		// Backgrounds per category; ChangeCashShop shows only the one for the resolved menu.
		m_menuBGs.Add(eMarketMenu.Cash_Price, transform.Find("BG/GMoneyBG").gameObject);
		m_menuBGs.Add(eMarketMenu.Cash_Gacha, transform.Find("BG/GachaBG").gameObject);
		m_menuBGs.Add(eMarketMenu.Cash_Special, transform.Find("BG/UnionBG").gameObject);
		m_menuBGs.Add(eMarketMenu.Cash_Spot, transform.Find("BG/SpotBG").gameObject);

		// Tab roots per category; ChangeCashShop hides any tab whose list is empty.
		m_menuRoots.Add(eMarketMenu.Cash_Price, transform.Find("UIPart_MarketSelector/GmoneyMarket").gameObject);
		m_menuRoots.Add(eMarketMenu.Cash_Gacha, transform.Find("UIPart_MarketSelector/GachaMarket").gameObject);
		m_menuRoots.Add(eMarketMenu.Cash_Special, transform.Find("UIPart_MarketSelector/UnionMarket").gameObject);
		m_menuRoots.Add(eMarketMenu.Cash_Spot, transform.Find("UIPart_MarketSelector/SpotMarket").gameObject);

		m_menuBtns.Add(eMarketMenu.Cash_Price, SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIPart_MarketSelector/GmoneyMarket/btn_area"));
		m_menuBtns.Add(eMarketMenu.Cash_Gacha, SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIPart_MarketSelector/GachaMarket/btn_area"));
		m_menuBtns.Add(eMarketMenu.Cash_Special, SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIPart_MarketSelector/UnionMarket/btn_area"));
		m_menuBtns.Add(eMarketMenu.Cash_Spot, SoulzUnityExtention.FindChild<UISoulzButton>(transform, "UIPart_MarketSelector/SpotMarket/btn_area"));

		// The foreach variable is fresh on each pass, so each listener keeps its own category key.
		foreach (var pair in m_menuBtns)
		{
			pair.Value.onClick.AddListener(() =>
			{
				OnMarket(pair.Key);
			});
		}

		// The button's root object is kept for ShowUI to toggle, while the listener goes on its
		// btnArea child.
		m_gotoMarketBtn = SoulzUnityExtention.FindChild<Transform>(transform, "GeneralShop_button").gameObject;
		SoulzUnityExtention.FindChild<UISoulzButton>(transform, "GeneralShop_button/btnArea").onClick.AddListener(OnClick_Market);

        m_gotoMailBtn = transform.Find("Mail_button").gameObject;
        m_gotoMailBtn.SetActive(false);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Mail_button/btnArea").onClick.AddListener(OnClick_GotoMail);

        // Arrow markers are registered under the mail and Item_shop IDs; ShowUI calls
        // UpdateUIHelper after showing or hiding these buttons.
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.mail, SoulzUnityExtention.FindChild<Transform>(transform, "Mail_button/ArrowMarker").gameObject, null, null));
        LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.Item_shop, SoulzUnityExtention.FindChild<Transform>(transform, "GeneralShop_button/ArrowMarker").gameObject, null, null));
        m_inited = true;
	}

    private void OnClick_GotoMail()
    {
        if (m_gotoMailEvent != null)
        {
            m_gotoMailEvent();
        }
    }

	private void OnClick_Market()
	{
		if (m_gotoMarket != null)
		{
			m_gotoMarket();
		}
	}

	/// <summary>
	/// Handles tab clicks and the go-to-cash-shop popup. Storing the menu in m_marketMenu_Org makes
	/// SetServerData reopen the same menu after the server data changes.
	/// </summary>
	private void OnMarket(eMarketMenu _type)
	{
		m_marketMenu_Org = _type;		
		ChangeCashShop(_type);
	}

	/// <summary>
	/// Expects _params[0] as an eMarketMenu and _params[1] and _params[2] as bools; fewer or
	/// different parameters throw in the casts. The menu shows the table-only lists at once, and
	/// the server lists replace them later through a callback.
	/// </summary>
	public override void ShowUI(params object[] _params)
	{
        InitOnce();

		gameObject.SetActive(true);

		m_marketMenu_Org = (eMarketMenu)_params[0];
		bool gotoMarket_btn = (bool)_params[1];
        bool gotoMail_btn = (bool)_params[2];

		m_gotoMarketBtn.SetActive(gotoMarket_btn);

        m_gotoMailBtn.SetActive(gotoMail_btn);
        LobbyArrowManager.UpdateUIHelper();

        // Binding the scroller to the template lists and the two callbacks happens only on the
        // first show.
        if (m_scrollerInited == false)
		{
			m_scroller.Set(0, m_scrollerSizeList, m_scrollerPrefabList, GetPrefabType, SetCellView);
			m_scrollerInited = true;
		}

        m_KorMoreInfo.SetActive(PlayerPrefsManager.Option.GetLanguage() == SystemLanguage.Korean);

        // Clears the scroller before ChangeCashShop sets the new count.
        m_scroller.SetCount(0);
        ChangeCashShop(m_marketMenu_Org);


        // On mobile with in-app enabled, a pending purchase is restored before the shop is opened.
        // Every path except a failed initialization ends in GetShopInfoInapp.
        if (Application.isMobilePlatform && Net.Instance.InappConfig())
        {
            NewHiveManager.Instance.InitializeInapp((bool __initSuccess, ResultAPI __initResult) =>
            {
                if (!__initSuccess)
                {
                    GameUtil.OnFail_InitializeInapp(__initResult);
                }
                else
                {
                    // Only a successful GetLastTranID leads to a restore, which uses
                    // SoulzData.mainData.iap_tran_id; otherwise the shop opens directly.
                    Net.Instance.GetLastTranID((bool isSuccess, GetLastTranIDAck lastTranIDAck) =>
                    {
                        if (isSuccess)
                        {
                            Net.Instance.RestoreInapp(SoulzData.mainData.iap_tran_id, (bool __restoreSuccess, ResultAPI __restoreResult, eInappResultType __resultType) =>
                            {
                                // NOT_OWNED and RESPONSE_FAIL count as a normal end of the
                                // restore; any other error still opens the shop and then logs a
                                // message with the error code.
                                if (__restoreSuccess ||
                                    __restoreResult.errorCode == ResultAPI.ErrorCode.NOT_OWNED ||
                                    __restoreResult.errorCode == ResultAPI.ErrorCode.RESPONSE_FAIL)
                                {
                                    GetShopInfoInapp();
                                }
                                else
                                {
                                    GetShopInfoInapp();
                                    UIManager.Instance.LogSystemMsg(Util.Format("{0} {1}", TableUtil.GetString(eStringID.INAPP_RESTORE_FAIL), NewHiveManager.ErrorCodeToString(__restoreResult.errorCode)));
                                }
                            });
                        }
                        else
                        {
                            GetShopInfoInapp();
                        }
                    });
                }
            });
        }
        else
        {
            // Off mobile or without in-app config, no restore happens.
            GetShopInfoInapp();
        }
	}

    /// <summary>
    /// 서버에서 가지고 있는 데이터를 분배, 구분
    /// </summary>
    /// <param name="_data"></param>
    void SetServerData(OpenSoulShopAck _data)
	{
		// Rebuilds every category from the default rows and adds the server's limited and special
		// items. It then re-sorts every category and re-resolves the stored menu, so a sold-out
		// item or a new offer shows after each server reply.
		m_serverData = _data;

		//---------------------
		// 오픈슬롯 갱신
		//---------------------

		// 클리어 데이터
		foreach (var items in m_shopDatas.Values)
		{
			// The cleared lists are then replaced by new FindAll results rather than filled again.
			items.Clear();
		}

        // 서버 아닌 데이터 갱신

        m_shopDatas[eMarketMenu.Cash_Price] = m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Price; });
        m_shopDatas[eMarketMenu.Cash_Gacha] = m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Gacha; });
        m_shopDatas[eMarketMenu.Cash_Special] = m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Special; });
        m_shopDatas[eMarketMenu.Cash_Spot] = m_shopDatasAll_Default.FindAll(x => { return x.ShopCategory == (int)ItemShopCategory.Spot; });

        // 서버 한정 아이템 추가
        foreach (var item in m_serverData.limited_items)
        {
            // Server entries whose ID is not in the table are skipped.
            var shopData = Container<CashShopManager, CashShop, int>.GetData(item.soul_shop_tid);
            if (shopData != null)
            {
                // With SoldOutDestrory equal to 1 and a negative count, the offer is left out of
                // every category.
                if (shopData.SoldOutDestrory == 1 && item.count < 0)
                {
                    continue;
                }
                // Each row goes only into the list that matches its ShopCategory; rows of other
                // categories are dropped.
                if (shopData.ShopCategory == (int)ItemShopCategory.Price)
                {
                    m_shopDatas[eMarketMenu.Cash_Price].Add(shopData);
                }
                if (shopData.ShopCategory == (int)ItemShopCategory.Gacha)
                {
                    m_shopDatas[eMarketMenu.Cash_Gacha].Add(shopData);
                }
                if (shopData.ShopCategory == (int)ItemShopCategory.Special)
                {
                    m_shopDatas[eMarketMenu.Cash_Special].Add(shopData);
                }
                if (shopData.ShopCategory == (int)ItemShopCategory.Spot)
                {
                    m_shopDatas[eMarketMenu.Cash_Spot].Add(shopData);
                }
            }
        }

        // 서버 스페셜 아이템 추가
        foreach (var item in m_serverData.special_items)
        {
            var shopData = Container<CashShopManager, CashShop, int>.GetData(item.soul_shop_tid);
            if (shopData != null)
            {
                if (shopData.SoldOutDestrory == 1 && item.count < 0)
                {
                    continue;
                }
                if (shopData.ShopCategory == (int)ItemShopCategory.Price)
                {
                    m_shopDatas[eMarketMenu.Cash_Price].Add(shopData);
                }
                if (shopData.ShopCategory == (int)ItemShopCategory.Gacha)
                {
                    m_shopDatas[eMarketMenu.Cash_Gacha].Add(shopData);
                }
                if (shopData.ShopCategory == (int)ItemShopCategory.Special)
                {
                    m_shopDatas[eMarketMenu.Cash_Special].Add(shopData);
                }
                if (shopData.ShopCategory == (int)ItemShopCategory.Spot)
                {
                    m_shopDatas[eMarketMenu.Cash_Spot].Add(shopData);
                }
            }
        }

        // soul shop menu: price/gacha/special/spot
		foreach (var pair in m_shopDatas)
		{
			// Server items were appended after the default rows, so this sort puts all rows in one
			// SortinfOrder sequence.
			pair.Value.Sort((l, r) => (l.SortinfOrder.CompareTo(r.SortinfOrder)));
		}


        // Passing the stored menu again lets Cash_Default pick a category by the new counts.
        ChangeCashShop(m_marketMenu_Org);
	}

	#region local functions

	/// <summary>
	/// Shop 상점이 현재 선택된 메뉴에 출력해야하는 상점 정보
	/// (각 메뉴에 상점 자료가 없을 경우 메뉴를 출력하지 않는다.)
	/// </summary>
	/// <param name="_marketMenu"></param>
	void ChangeCashShop(eMarketMenu _marketMenu)
	{
		// 구글 결제
		bool bPurchaseGold = false;

		// Cash_Price_Gold opens the Price menu and scrolls to the last page once the count is set.
		if (_marketMenu == eMarketMenu.Cash_Price_Gold)
		{
			_marketMenu = eMarketMenu.Cash_Price;

			bPurchaseGold = true;
		}
		else if (_marketMenu == eMarketMenu.Cash_Default)
		{
			// Cash_Default picks the first non-empty category in the order Spot, Special, Gacha,
			// and falls back to Price. For example, with Spot empty and three Special rows it
			// opens Special.
			if (m_shopDatas[eMarketMenu.Cash_Spot].Count > 0)
				_marketMenu = eMarketMenu.Cash_Spot;
			else if (m_shopDatas[eMarketMenu.Cash_Special].Count > 0)
				_marketMenu = eMarketMenu.Cash_Special;
			else if (m_shopDatas[eMarketMenu.Cash_Gacha].Count > 0)
				_marketMenu = eMarketMenu.Cash_Gacha;
			else
				_marketMenu = eMarketMenu.Cash_Price;
		}

		// A locked menu leaves the whole panel unchanged, including the previous selection and
		// count.
		if (LobbyController.IsLockedSoulShop(_marketMenu) == true)
		{
			return;
		}

		// An empty category falls back to Price even if Price is empty too.
		if (m_shopDatas[_marketMenu].Count <= 0)
		{
			m_marketMenu = eMarketMenu.Cash_Price;
		}
		else
		{
			m_marketMenu = _marketMenu;
		}

		// In Spot the first row starts expanded: index 0 makes GetPrefabType return the Info
		// prefab for it. Other menus start with nothing expanded.
		if (m_marketMenu == eMarketMenu.Cash_Spot)
		{
			m_selectedIndex = 0;
		}
		else
		{
			m_selectedIndex = -1;
		}

		// The argument is false only for the current menu's button and true for the others.
		foreach (var pair in m_menuBtns)
		{
			pair.Value.SetLayoutActive(m_marketMenu != pair.Key);
		}

		foreach (var pair in m_menuRoots)
		{
			pair.Value.SetActive(m_shopDatas[pair.Key].Count > 0);
		}

		foreach (var pair in m_menuBGs)
		{
			pair.Value.SetActive(m_marketMenu == pair.Key);
		}

        // The offer wall takes scroller index 0 in the Price menu, so the count is one higher. For
        // example, 5 Price rows give 6 cells.
        if (m_marketMenu == eMarketMenu.Cash_Price && NewHiveManager.Instance.IsOfferwallEnable())
        {
            m_scroller.SetCount(m_shopDatas[m_marketMenu].Count + 1);
        }
        else
        {
            m_scroller.SetCount(m_shopDatas[m_marketMenu].Count);
        }

		// 구글 결제
		if (bPurchaseGold == true)
		{
			m_scroller.JumpToLastPage();
		}
	}

	/// <summary>
	/// Opens the server shop after loading in-app product info when in-app is configured. A failed
	/// initialization stops here without opening the shop.
	/// </summary>
	void GetShopInfoInapp()
	{
		if (Net.Instance.InappConfig())
		{
			NewHiveManager.Instance.InitializeInapp((bool __initSuccess, ResultAPI __initResult) =>
			{
				if (!__initSuccess)
				{
					GameUtil.OnFail_InitializeInapp(__initResult);
				}
				else
				{
					NewHiveManager.Instance.GetShopInfoInapp((bool __shopInfoSuccess, ResultAPI __shopInfoResult) =>
					{
                        
						// RESPONSE_FAIL is treated as success; any other failure still opens the
						// shop and then reports the error.
						if (__shopInfoSuccess ||
							__shopInfoResult.errorCode == ResultAPI.ErrorCode.RESPONSE_FAIL)
						{
                            OpenSoulShop();
						}
						else
						{
							OpenSoulShop();
							GameUtil.OnFail_ShopInfoInapp(__shopInfoResult);
						}
					});
				}
			});
		}
		else
		{
			OpenSoulShop();
		}
	}
	#endregion

    /// <summary>
    /// The reply goes to SetServerData, which rebuilds the lists and the menu.
    /// </summary>
    private void OpenSoulShop()
    {
        Net.Instance.OpenSoulShop(SetServerData);
    }

	#region Cell
	/// <summary>
	/// Rebuilds the cells for the current menu with the same offer wall rule as ChangeCashShop,
	/// passing true as the second SetCount argument.
	/// </summary>
	public override void ManagedRefresh()
	{
		base.ManagedRefresh();
        if (m_marketMenu == eMarketMenu.Cash_Price && NewHiveManager.Instance.IsOfferwallEnable())
		{
            m_scroller.SetCount(m_shopDatas[m_marketMenu].Count + 1, true);
		}
		else
		{
            m_scroller.SetCount(m_shopDatas[m_marketMenu].Count, true);
		}
	}

	/// <summary>
	/// Sets which data row is expanded (-1 collapses all), rebuilds the cells so GetPrefabType can
	/// swap Grid and Info prefabs, then scrolls to one row before it, clamped at 0. For example, 4
	/// jumps to 3 and 0 stays at 0.
	/// </summary>
	public void OnClick_Select(int _index)
	{
		m_selectedIndex = _index;

		if (m_marketMenu == eMarketMenu.Cash_Price && NewHiveManager.Instance.IsOfferwallEnable())
		{
			m_scroller.SetCount(m_shopDatas[m_marketMenu].Count + 1, true);
		}
		else
		{
			m_scroller.SetCount(m_shopDatas[m_marketMenu].Count, true);
		}
		m_scroller.JumpToIndexForce(Mathf.Max(0, _index - 1), 0.1f);
	}

	/// <summary>
	/// Returns the prefab type for a scroller index. In Price with the offer wall on, index 0 is
	/// the offer wall and the rest shift down one; for example, scroller index 3 reads row 2.
	/// </summary>
	int GetPrefabType(int _dataIndex)
	{
		if (m_marketMenu == eMarketMenu.Cash_Price && NewHiveManager.Instance.IsOfferwallEnable())
		{
			if (_dataIndex == 0)
			{
				return (int)PrefabGridType.Cmn_CashOfferWall;
			}
			_dataIndex -= 1;
		}

		// _dataIndex is now an index into the current category list, the same kind of index
		// m_selectedIndex holds.
		var data = m_shopDatas[m_marketMenu][_dataIndex];

		// Each listing type maps to a Grid prefab when its row is not the selected one and to the
		// matching Info prefab when it is.
		if (data.ListingType == (int)ItemListingType.One)
		{
			if (m_selectedIndex != _dataIndex)
				return (int)PrefabGridType.Cmn_CashItemGrid_1;

			return (int)PrefabGridType.Cmn_CashItemInfo_1;
		}
		if (data.ListingType == (int)ItemListingType.Two)
		{
			if (m_selectedIndex != _dataIndex)
				return (int)PrefabGridType.Cmn_CashItemGrid_2;

			return (int)PrefabGridType.Cmn_CashItemInfo_2;
		}
		if (data.ListingType == (int)ItemListingType.Three)
		{
			if (m_selectedIndex != _dataIndex)
				return (int)PrefabGridType.Cmn_CashItemGrid_3;
			
			return (int)PrefabGridType.Cmn_CashItemInfo_3;
		}
		if (data.ListingType == (int)ItemListingType.Four)
		{
			if (m_selectedIndex != _dataIndex)
				return (int)PrefabGridType.Cmn_CashItemGrid_4;
			
			return (int)PrefabGridType.Cmn_CashItemInfo_4;
		}
		if (data.ListingType == (int)ItemListingType.Five)
		{
			if (m_selectedIndex != _dataIndex)
				return (int)PrefabGridType.Cmn_CashItemGrid_5;
			
			return (int)PrefabGridType.Cmn_CashItemInfo_5;
		}
		// Listing type Six returns Cmn_CashItemInfo_5_1 whether or not its row is selected.
		if (data.ListingType == (int)ItemListingType.Six)
		{
            if (m_selectedIndex != _dataIndex)
                return (int)PrefabGridType.Cmn_CashItemInfo_5_1;

            return (int)PrefabGridType.Cmn_CashItemInfo_5_1;
		}
		if (data.ListingType == (int)ItemListingType.Seven)
		{
			if (m_selectedIndex != _dataIndex)
				return (int)PrefabGridType.Cmn_CashItemGrid_6;
			
			return (int)PrefabGridType.Cmn_CashItemInfo_6;
		}
        if (data.ListingType == (int)ItemListingType.Eight)
        {
            if (m_selectedIndex != _dataIndex)
                return (int)PrefabGridType.Cmn_CashItemGrid_7;

            return (int)PrefabGridType.Cmn_CashItemInfo_7;
        }

        // A listing type that matches none of the cases above uses Grid_1.
        return (int)PrefabGridType.Cmn_CashItemGrid_1;
	}

	/// <summary>
	/// Binds a scroller cell to its row. It uses the same offer wall shift as GetPrefabType, so the
	/// index matches the prefab chosen for it.
	/// </summary>
	void SetCellView(GameObject _Go, int _index)
	{
		if (_Go == null)
		{
			return;
		}

		_Go.SetActive(true);

		if (m_marketMenu == eMarketMenu.Cash_Price && NewHiveManager.Instance.IsOfferwallEnable())
		{
			if (_index == 0)
			{
                _Go.GetComponent<UICell_CashOfferWall>().InitOnce();

				return;
			}

			_index -= 1;
		}

		// After the shift, _index is a row index, which the grid click handler below passes to
		// OnClick_Select.
		var tbl = m_shopDatas[m_marketMenu][_index];
		IAPProduct product = null;

		// Without in-app config the cell gets a null product.
		if (Net.Instance.InappConfig())
		{
			product = SoulzData.hiveData.GetIAPProduct(tbl);
		}

        // Server entries are matched by table ID; when a row has both a limited and a special
        // entry, the limited one is used.
        var limitData = m_serverData.limited_items.Find(x => x.soul_shop_tid == tbl.ID);
        var specialData = m_serverData.special_items.Find(x => x.soul_shop_tid == tbl.ID);
        var badgeData = m_serverData.badge_list.Find(x => x.soul_shop_tid == tbl.ID);
		// Info cells carry the close and buy handlers; any other cell is treated as a
		// UICashItemGrid.
		if (_Go.GetComponent<UICashItemInfo>() != null)
		{
			var targetCell = _Go.GetComponent<UICashItemInfo>();

            if (limitData != null)
			{
                targetCell.SetData(tbl, limitData, badgeData, product);
			}
            else if (specialData != null)
            {
                targetCell.SetData(tbl, specialData, badgeData, product);
            }
			else
			{
                targetCell.SetData(tbl, null, badgeData, product);
			}
			// Closing collapses the expanded row through the same refresh path as selecting one.
			targetCell.m_OnClick_Close = () =>
			{
				OnClick_Select(-1);
			};
            // The handler captures limitData and specialData as they were when the cell was bound.
            targetCell.m_OnClick_Item = (__cell, __tbl) =>
			{
				var priceType = (PriceType)__tbl.PriceType;

				var canBuy = GameUtil.CanBuy(priceType, __cell.GetPriceTag());

				// Only a Stone price that cannot be paid opens the popup, whose chosen menu goes
				// through OnMarket; other prices continue to the purchase.
				if (canBuy == false && priceType == PriceType.Stone)
				{
					GameUtil.ShowGotoCashShopPopup(priceType, (__marketMenu) =>
					{
						OnMarket(__marketMenu);
					});
					return;
				}

				if (limitData != null)
				{
                    // Limited offers pass their offer ID with 0 for the special ID. On success the
                    // cell refreshes and the shop is reloaded, so SetServerData can drop a
                    // sold-out item.
                    Net.Instance.BuySoulShop_Limit(__tbl, limitData.limit_time_offer_id, 0, (__success, __resultApi, __resultType) =>
					{
						if (__success)
						{
							__cell.UpdateUI();
							GetShopInfoInapp();
						}
						else
						{
							GameUtil.OnPurchaseOrRestoreFail(__resultApi, __resultType);
						}
					});
				}
                else if (specialData != null)
                {
                    // Special offers pass 0 for the limited ID and their own offer ID, and reload
                    // the same way after a successful purchase.
                    Net.Instance.BuySoulShop_Limit(__tbl, 0, specialData.special_offer_id, (__success, __resultApi, __resultType) =>
                    {
                        if (__success)
                        {
                            __cell.UpdateUI();
                            GetShopInfoInapp();
                        }
                        else
                        {
                            GameUtil.OnPurchaseOrRestoreFail(__resultApi, __resultType);
                        }
                    });
                }
				else
				{
                    // A plain purchase refreshes only this cell and does not reload the server
                    // data.
                    Net.Instance.BuySoulShop(__tbl, (__success, __resultApi, __resultType) =>
					{
						if (__success)
						{
							__cell.UpdateUI();
						}
						else
						{
							GameUtil.OnPurchaseOrRestoreFail(__resultApi, __resultType);
						}
					});
				}
			};
		}
		else
		{
			var targetCell = _Go.GetComponent<UICashItemGrid>();

            if (limitData != null)
			{
                targetCell.SetData(tbl, limitData, badgeData, product);
			}
            else if (specialData != null)
            {
                targetCell.SetData(tbl, specialData, badgeData, product);
            }
			else
			{
                targetCell.SetData(tbl, null, badgeData, product);
			}

            // Listing type 8 opens the UIPopUp_14DaysPack popup for this row's ID instead of
            // expanding the cell.
            if (tbl.ListingType == 8)
            {
                targetCell.m_OnClick_Event = () =>
                {
                    UIPopUp_14DaysPack.ShowUIHelper(tbl.ID);
                };
            }
            else
            {
                // The captured _index is the row index after the offer wall shift, matching what
                // GetPrefabType compares with m_selectedIndex.
                targetCell.m_OnClick_Event = () =>
                {
                    OnClick_Select(_index);
                };
            }
		}
	}
	#endregion

	/// <summary>
	/// Static handler taking a panel and a retry event; a null panel returns at once.
	/// </summary>
	public static void OnInappEvent(UIBase _targetPanel, eInappRetryEvent _event)
	{
		if (_targetPanel == null)
		{
			return;
		}

		switch (_event)
		{
			case eInappRetryEvent.Unknown:
			case eInappRetryEvent.Fail:
			case eInappRetryEvent.NetworkFail:
			case eInappRetryEvent.NotFoundProduct:
			break;
		}
	}
}
