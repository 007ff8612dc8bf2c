/*
 * Hosts the cash market panel inside a popup with a title bar and reports closing through an
 * optional action. ShowUIHelper packs the tab, two button flags and the close action. ShowUI
 * stores them, and SetMarket then shows the chosen tab and configures the title bar. The title
 * bar's cash-panel request is routed back to PopUp_SoulCashPanel, which switches the tab in place.
 * HideUI fires the close action after the base hide.
 */
using System;
using UnityEngine;

public class UIPopUp_CashShop : UIPopupBase
{
    [SerializeField]
    eMarketMenu m_marketSelectMenu;
    bool m_isActive_ExitBtn = true;
    bool m_isActive_BackBtn;
    Action m_OnClose_Event;

    UIMarketPanel_Cash m_MarketCash;

    bool is_inited = false;

    public UIPopUp_CashShop() : base() { }

    public override void InitOnce()
    {
        if ( is_inited )
            return;

        m_MarketCash = SoulzFactory.Instance.CreateUI<UIMarketPanel_Cash>(transform);

        CreateTitleTop()
            .InitOnce(
                HideUISelf,
                HideUISelf,
                PopUp_SoulCashPanel,
                PopUp_HelpPanel,
                null
            );

        is_inited = true;
    }

    public static void ShowUIHelper(eMarketMenu _marketSelectMenu, bool _isActive_ExitBtn, bool _isActive_BackBtn, Action _OnClose_Event)
    {
        var param = new object[]
        {
            _marketSelectMenu,
            _isActive_ExitBtn,
            _isActive_BackBtn,
            _OnClose_Event
        };
        UIManager.Instance.ShowUI<UIPopUp_CashShop>(param);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        m_marketSelectMenu = (eMarketMenu)_params[0];
        m_isActive_ExitBtn = (bool)_params[1];
        m_isActive_BackBtn = (bool)_params[2];
        m_OnClose_Event = (Action)_params[3];

        SetMarket();
    }

    public override void ShowUI_PostProcess()
    {
    }

    public override void PopUp_SoulCashPanel(eMarketMenu _marketMenu)
    {
        m_marketSelectMenu = _marketMenu;
        SetMarket();
    }

    void SetMarket()
    {
        m_MarketCash.ShowUI(m_marketSelectMenu, false, false);
        // Reassigned on every call so that in-app events always go through this popup's
        // OnInappEvent; the mail event is cleared.
        m_MarketCash.m_inappEvent = OnInappEvent;
        m_MarketCash.m_gotoMailEvent = null;

        m_TitleTopPanel.SetData(eTitleMenuID.CashShop_Stone, m_isActive_ExitBtn, m_isActive_BackBtn);
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
        UpdateUI();
    }

    void UpdateUI()
    {
        // Skips the refresh if InitOnce has not yet created the panel.
        if (m_MarketCash != null)
        {
            m_MarketCash.ManagedRefresh();
        }
    }

    public override void HideUI()
    {
        base.HideUI();
        // The action is not cleared, so it runs on every HideUI until a later ShowUI replaces it.
        if ( m_OnClose_Event != null )
            m_OnClose_Event();
    }

    void OnInappEvent(eInappRetryEvent _event)
    {
        UIMarketPanel_Cash.OnInappEvent(this, _event);
    }
}
