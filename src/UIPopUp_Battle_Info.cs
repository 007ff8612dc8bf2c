/*
 * Wraps a battle info menu in a popup and forwards its close, history and exit clicks to actions
 * supplied at show time. InitOnce creates the menu once and binds it to this class's own handlers,
 * so ShowUI can swap the stored actions on each show without rewiring. Only closing hides the
 * popup; the other two handlers just forward.
 */
using System;

public class UIPopUp_Battle_Info : UISystemPopupBase
{
    UIBattle_Info m_infoMenu;
    public UIBattle_Info InfoMenu { get { return m_infoMenu; } }

    System.Action m_OnClick_CloseMenu;
    System.Action m_OnClick_ViewHistory;
    System.Action m_OnClick_ExitBattle;

    bool m_inited = false;

    public UIPopUp_Battle_Info() : base () { }

    public override void InitOnce()
    {
        if ( m_inited )
            return;
        m_inited = true;

        m_infoMenu = SoulzFactory.Instance.Create_UIBattle_Info(transform);
        // Binds the private handlers, not the caller's actions, because those actions are not
        // stored until ShowUI runs.
        m_infoMenu.InitOnce(OnClick_CloseMenu, OnClick_ViewHistory, OnClick_ExitBattle);
        m_infoMenu.SetActiveHistoryButton(false);
        // The history button is turned off, and the menu stays hidden until ShowUI shows and
        // refreshes it.
        m_infoMenu.Hide();
        m_infoMenu.gameObject.AddComponent<UIHandGuide_Auto_Closer>();
    }

    public static void ShowUIHelper(System.Action _OnClick_CloseMenu, System.Action _OnClick_ViewHistory, System.Action _OnClick_ExitBattle)
    {
        var param = new object[] { _OnClick_CloseMenu, _OnClick_ViewHistory, _OnClick_ExitBattle };
        UIManager.Instance.ShowUI<UIPopUp_Battle_Info>(param);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        m_OnClick_CloseMenu = (System.Action)_params[0];
        m_OnClick_ViewHistory = (System.Action)_params[1];
        m_OnClick_ExitBattle = (System.Action)_params[2];

        m_infoMenu.Show();
        m_infoMenu.UpdateUI();
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();
    }

    public override bool DoDestoryWhenChangeScene()
    {
        return true;
    }

    void OnClick_CloseMenu()
    {
        // Hides first, so the caller's action runs with the popup already hidden.
        HideUISelf();
        if ( m_OnClick_CloseMenu != null )
            m_OnClick_CloseMenu();
    }

    void OnClick_ViewHistory()
    {
        if ( m_OnClick_ViewHistory != null )
            m_OnClick_ViewHistory();
    }

    void OnClick_ExitBattle()
    {
        if ( m_OnClick_ExitBattle != null )
            m_OnClick_ExitBattle();
    }
}
