/*
 * Hosts the market popup, switching between a selector screen and two lazily loaded sub-panels:
 * the basic item market and the cash shop. ShowUI stores the requested menu and button flags.
 * ShowUI_PostProcess then calls SetMarket, which sets the title bar, shows one view and hides the
 * others. After opening, SelectItemMarket switches views; it is reached from the selector buttons,
 * from each sub-panel's cross-link callback and from PopUp_SoulCashPanel. HideUI hides any loaded
 * sub-panel, then runs the caller's close callback, or tells LobbyController when none was given.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TBL.ClientTable;

public class UIMarketPanel : UIPopupBase
{
	//
	// MEMBER FIELDS
	//


	private double m_remainResetTimeSeconds = 0.0d;
	

	/// <summary>
	/// Menu that SetMarket acts on. None matches no branch there, so only the lock overlay gets
	/// updated.
	/// </summary>
	[SerializeField] eMarketMenu m_marketSelectMenu = eMarketMenu.None;

    public GameObject m_Market_Selector;
    /// <summary>
    /// These selector buttons are also registered as tutorial buttons 0 and 1 in
    /// ShowUI_PostProcess.
    /// </summary>
    UISoulzButton m_btnMarketSelect_0 = null;
    UISoulzButton m_btnMarketSelect_1 = null;

	/// <summary>
	/// Both sub-panels stay null until OnLoadedPart receives their part name, which is why they are
	/// null-checked before hiding.
	/// </summary>
	UIMarketPanel_Basic m_MarketBasic = null;
	UIMarketPanel_Cash m_MarketCash = null;

	/// <summary>
	/// Title bar flags filled from the ShowUI parameters. m_active_GotoItemShopBtn is passed only
	/// to the cash panel.
	/// </summary>
	bool m_active_ExitBtn = true;
	bool m_active_BackBtn = false;
	bool m_active_GotoItemShopBtn = true;

	/// <summary>
	/// When set, HideUI invokes this instead of LobbyController.OnHideUI.
	/// </summary>
	System.Action m_OnClose_Event;
    GameObject m_lockedItemShop;

    bool is_inited = false;


	//
	// OVERRIDE METHODS
	//

	public override void InitOnce()
	{
		// ShowUI calls this on every open, so the flag keeps listeners and arrow entries from
		// being added twice.
		if (is_inited == true)
			return;

		this.m_Market_Selector = this.transform.Find("Market_Selector").gameObject;
		// Moving the selector to the last sibling makes Unity draw it above the panel's other
		// children.
		m_Market_Selector.GetRectTransform().SetAsLastSibling();

        m_btnMarketSelect_0 = transform.FindChild<UISoulzButton>("Market_Selector/MarketSelect_grid/Viewport/ModeSelect_grid/UICell_ItemMaket/btn_Area");
        m_btnMarketSelect_0.onClick.AddListener(OnClick_MarketSelecter_Market);
        
		m_btnMarketSelect_1 = transform.FindChild<UISoulzButton>("Market_Selector/MarketSelect_grid/Viewport/ModeSelect_grid/UICell_CashMarket/btn_Area");
        m_btnMarketSelect_1.onClick.AddListener(OnClick_MarketSelecter_Cash);

        m_lockedItemShop = transform.Find("Market_Selector/MarketSelect_grid/Viewport/ModeSelect_grid/UICell_ItemMaket/Locked").gameObject;

		// The first two title callbacks both close this panel.
		CreateTitleTop().InitOnce
			(
				HideUISelf,
				HideUISelf,
				PopUp_SoulCashPanel,
				PopUp_HelpPanel
			);

		// Arrow
		LobbyArrowManager.Instance.AddToArrowList(LobbyArrowInfo.Create(eLobbyArrowID.Item_shop, transform.Find("Market_Selector/MarketSelect_grid/Viewport/ModeSelect_grid/UICell_ItemMaket/ArrowMarker").gameObject, null, transform.Find("Market_Selector/MarketSelect_grid/Viewport/ModeSelect_grid/UICell_ItemMaket/Locked").gameObject));

		is_inited = true;
	}

    /// <summary>
    /// Routes soul cash requests through SelectItemMarket, so the lock check still applies to basic
    /// market menus.
    /// </summary>
    public override void PopUp_SoulCashPanel(eMarketMenu _marketMenu)
    {
        SelectItemMarket(_marketMenu);
    }

    void OnClick_MarketSelecter_Market()
    {
        SelectItemMarket(eMarketMenu.Market_Item);
    }

    void OnClick_MarketSelecter_Cash()
    {
        SelectItemMarket(eMarketMenu.Cash_Default);
    }

    public void	SelectItemMarket(eMarketMenu _market)
    {
        // Only the three basic market menus are gated by the Market_Basic lock; cash menus always
        // switch. When locked, the call returns and the current view is kept.
        bool isContentsLocked = (_market == eMarketMenu.Market_Item || _market == eMarketMenu.Market_Skill || _market == eMarketMenu.Market_Special);
        if (isContentsLocked && ContentsManager.Instance.IsLocked(eTitleMenuID.Market_Basic, true))
            return;
        m_marketSelectMenu = _market;
        SetMarket();
    }

    /// <summary>
    /// Parameter order must match the casts in ShowUI: menu, exit flag, back flag, item shop link
    /// flag, close callback.
    /// </summary>
    public static void ShowUIHelper(eMarketMenu _marketSelectMenu, bool _isActive_ExitBtn, bool _isActive_BackBtn, bool _isActive_ItemShopGototn, System.Action _OnClose_Event) { UIManager.Instance.ShowUI<UIMarketPanel>(_marketSelectMenu, _isActive_ExitBtn, _isActive_BackBtn, _isActive_ItemShopGototn, _OnClose_Event); }
    public static void ShowUIHelper() { ShowUIHelper(eMarketMenu.None); }
    public static void ShowUIHelper(eMarketMenu _menu)
    {
        // Reads the Market row of the menu title table; a button shows when its column is above
        // zero, so Exit_button 0 hides exit. No close callback is passed, so HideUI falls back to
        // LobbyController.
        TBL.ClientTable.MenuTitle tbl = TBL.Container<TBL.ClientTable.MenuTitleManager, TBL.ClientTable.MenuTitle, int>.GetData((int)eTitleMenuID.Market);
        bool active_ExitBtn = tbl.Exit_button > 0;
        bool active_BackBtn = tbl.Back_button > 0;
        bool active_ItemShopGoto = true;
        ShowUIHelper(_menu, active_ExitBtn, active_BackBtn, active_ItemShopGoto, null);
    }

	public override void ShowUI(params System.Object[] _params)
	{
		InitOnce();
		// Fields are read after base.ShowUI. SetMarket, which uses them, runs later in
		// ShowUI_PostProcess.
		base.ShowUI(_params);

		m_marketSelectMenu = (eMarketMenu)_params[0];
		m_active_ExitBtn = (bool)_params[1];
		m_active_BackBtn = (bool)_params[2];
		m_active_GotoItemShopBtn = (bool)_params[3];
		m_OnClose_Event = (System.Action)_params[4];
	}

	public override void ShowUI_PostProcess()
	{
		LobbyController.Instance.HideLobbyDefaultPanel();
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIMarketPanel_MarketSelect_Grid, 0, m_btnMarketSelect_0);
		TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIMarketPanel_MarketSelect_Grid, 1, m_btnMarketSelect_1);
		SetMarket();

		if (LobbyController.Instance.shortcutProcesserMarket.IsPlaying())
			LobbyController.Instance.shortcutProcesserMarket.Stop();
	}

	void	SetMarket()
	{
        // 컨텐츠
        UpdateLockedContents();
        // Selector view hides both sub-panels, refreshes arrows, checks tutorial flow group 1 and
        // reports a market visit.
        if (m_marketSelectMenu == eMarketMenu.Market_Select)
        {
			m_TitleTopPanel.SetData(eTitleMenuID.MarketSelect);
            m_Market_Selector.SetActive(true);
            if( m_MarketBasic != null ) m_MarketBasic.HideUI();
            if( m_MarketCash != null ) m_MarketCash.HideUI();

            LobbyArrowManager.UpdateUIHelper();

			CheckTutorial_MarketItem(1);
			Net.Instance.Update_QuestUpdateType_0(GameDefine.QUEST_UPDATE_TYPE.VISIT_MARKET);
        }
        else if(m_marketSelectMenu == eMarketMenu.Market_Item ||
				m_marketSelectMenu == eMarketMenu.Market_Skill ||
				m_marketSelectMenu == eMarketMenu.Market_Special)
        {
			m_TitleTopPanel.SetData(eTitleMenuID.Market, m_active_ExitBtn, m_active_BackBtn);
            m_Market_Selector.SetActive(false);
			// Loads the Basic part only while it is still listed in partLoadList. m_MarketBasic is
			// assigned only in OnLoadedPart, so the next line needs that to have run.
			if (partLoadList.Contains("Basic"))
                LoadPart("Basic");
			m_MarketBasic.ShowUI(m_marketSelectMenu);

            if( m_MarketCash != null ) m_MarketCash.HideUI();

			CheckTutorial_MarketItem(2);
			Net.Instance.Update_QuestUpdateType_0(GameDefine.QUEST_UPDATE_TYPE.VISIT_MARKET);
        }
        else if (m_marketSelectMenu == eMarketMenu.Cash_Price ||
				 m_marketSelectMenu == eMarketMenu.Cash_Gacha ||
				 m_marketSelectMenu == eMarketMenu.Cash_Special ||
                 m_marketSelectMenu == eMarketMenu.Cash_Spot ||
				 m_marketSelectMenu == eMarketMenu.Cash_Price_Gold ||
				 m_marketSelectMenu == eMarketMenu.Cash_Default)
        {
			// The in-app and mail callbacks are reassigned after every ShowUI of the cash panel.
			m_TitleTopPanel.SetData(eTitleMenuID.CashShop_Stone, m_active_ExitBtn, m_active_BackBtn);
            m_Market_Selector.SetActive(false);
            if( partLoadList.Contains("Cash") )
                LoadPart("Cash");
            if( m_MarketBasic != null ) m_MarketBasic.HideUI();
			m_MarketCash.ShowUI(m_marketSelectMenu, m_active_GotoItemShopBtn, true);
			m_MarketCash.m_inappEvent = OnInappEvent;
            m_MarketCash.m_gotoMailEvent = OnGotoMail;
        }
	}

	void	CheckTutorial_MarketItem(int _flowGroup)
	{
		// Runs the market tutorial only while this save flag is uncleared and
		// IsPriceFreeSkillAndItem returns true for the item market. Group 1 comes from the
		// selector, group 2 from the basic market.
		if (TutorialManager.Instance.IsClearTutorial(eTutorialSaveFlag.INT_3001) == true)
			return;

		Net.ShopData _shop = null;
		if (GameUtil.IsPriceFreeSkillAndItem(eMarketMenu.Market_Item, 1, out _shop) == false)
			return;

		TutorialManager.Instance.CheckTutorialExcuteWithFlowGroup(eTutorialActivateLocation.LobbyMarketPanel, _flowGroup);
	}

	public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        UpdateUI();
    }

    void UpdateUI()
    {
		// Refreshes only sub-panels whose GameObject is active, then re-syncs the lock overlay.
		if ( m_MarketBasic != null && m_MarketBasic.gameObject.activeSelf )
			m_MarketBasic.ManagedRefresh();
		if( m_MarketCash != null && m_MarketCash.gameObject.activeSelf )
			m_MarketCash.ManagedRefresh();        
        UpdateLockedContents();
    }

    void UpdateLockedContents()
    {
        if (ContentsManager.Instance.IsLocked(eTitleMenuID.Market_Basic))
		{
			m_lockedItemShop.SetActive(true);
		}
		else
		{
			m_lockedItemShop.SetActive(false);
		}
    }

	public override void HideUI()
	{
		if( m_TitleTopPanel != null )
			m_TitleTopPanel.SetData(eTitleMenuID.MarketSelect);

        base.HideUI();

		if (m_MarketBasic != null)
		{
			// The ItemShop notify is removed here only if the basic part was ever loaded.
			NotifyManager.Instance.RemoveNotify(eNotifyType.ItemShop);
			m_MarketBasic.HideUI();
		}
        if( m_MarketCash != null )
            m_MarketCash.HideUI();

		if (m_OnClose_Event != null)
		{
			m_OnClose_Event();
		}
		else
		{
			LobbyController.Instance.OnHideUI(this);
		}
	}

    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);
        if( str == "Basic" )
        {
            // Each loaded part gets its controller component here, plus a callback that jumps to
            // the other market through the lock-checked selection path.
            m_MarketBasic = this.transform.Find("Basic").gameObject.AddComponent<UIMarketPanel_Basic>();
			m_MarketBasic.m_gotoCash = () => { OnClick_MarketSelecter_Cash(); };
        }
        else if( str == "Cash" )
        {
            m_MarketCash = this.transform.Find("Cash").gameObject.AddComponent<UIMarketPanel_Cash>();
			m_MarketCash.m_gotoMarket = () => { OnClick_MarketSelecter_Market(); };
        }
    }

	void OnInappEvent(eInappRetryEvent _event)
	{
		UIMarketPanel_Cash.OnInappEvent(this, _event);
	}

    void OnGotoMail()
    {
        // Closes the market before running the mailbox shortcut.
        this.HideUISelf();
        LobbyController.Instance.Shortcut(LobbyMenu.MailBox);
    }
}
