/*
 * Runs the options popup, which has four tabs, each backed by a sub-panel component. Tab contents
 * are loaded as parts on demand, and when a part arrives, OnLoadedPart attaches and initializes
 * the matching component. OnClick_Tab is the single switch point: it updates the tab buttons,
 * requests the part if it is still unloaded, shows the chosen sub-panel and hides the rest. ShowUI
 * opens on the tab passed as its first parameter, and ManagedRefresh replays the current tab.
 */
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.StringTable;
using System;
using System.Linq;
using static Net;
using BestHTTP;

using static BattleNet;

public class UIOptionPanelNew : UIPopupBase
{
    /// <summary>
    /// None is the current tab's value before any ShowUI, and no sub-panel branch matches it.
    /// </summary>
    public enum OptionPanelType
    {
        None,
        General,
        Account,
        Language,
        Notifications,
    }

    /// <summary>
    /// Last tab chosen through OnClick_Tab; ManagedRefresh reuses it.
    /// </summary>
    OptionPanelType  m_curOptionPanelType;
    private UISoulzButton m_generalButton;
    private UISoulzButton m_accountButton;
    private UISoulzButton m_notificationButton;
    private UISoulzButton m_langugeButton;

    UIOptionPanel_General_N m_General;
    UIOptionPanel_Account_N m_Account;
    UIOptionPanel_Notifications_N m_Notifications;
    UIOptionPanel_Language_N m_Language;

    bool m_inited = false;

    public override void InitOnce()
    {
        if( m_inited == true ) return;

        m_generalButton = transform.FindChild< UISoulzButton >("ListTab/General/btn_Area");
        m_generalButton.onClick.AddListener( 
        
            () =>
            {
                OnClick_Tab( OptionPanelType.General );
            }
        );

        m_accountButton = transform.FindChild< UISoulzButton >("ListTab/Account/btn_Area");
        m_accountButton.onClick.AddListener( 
        
            () =>
            {
                OnClick_Tab( OptionPanelType.Account );
            }
        );

        m_notificationButton = transform.FindChild< UISoulzButton >("ListTab/Notifications/btn_Area");
        m_notificationButton.onClick.AddListener( 
        
            () =>
            {
                OnClick_Tab( OptionPanelType.Notifications );
            }
        );
        m_langugeButton = transform.FindChild< UISoulzButton >("ListTab/Language/btn_Area");
        m_langugeButton.onClick.AddListener( 
        
            () =>
            {
                OnClick_Tab( OptionPanelType.Language );
            }
        );

        CreateTitleTop().InitOnce( HideUISelf, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel );
        transform.FindChild<Text>( "Version_text" ).text = GameUtil.GetVersionText();
        m_inited =true;
    }

    public override void OnLoadedPart( string str )
    {
        base.OnLoadedPart( str );

        // Part names are matched exactly. The account part is named UIOptionAccount, while the
        // other three use the tab name.
        if( str == "UIOptionAccount" )
        {
            // The component is added only when its part loads, so each sub-panel field stays null
            // until then.
            m_Account = transform.Find( "UIOptionAccount" ).gameObject.AddComponent< UIOptionPanel_Account_N >();
            m_Account.InitOnce();
        }
        else if( str == "General" )
        {
            m_General = transform.Find( "General" ).gameObject.AddComponent< UIOptionPanel_General_N >();
            m_General.InitOnce();
        }
        else if( str == "Notifications" )
        {
            m_Notifications = transform.Find( "Notifications" ).gameObject.AddComponent< UIOptionPanel_Notifications_N >();
            m_Notifications.InitOnce();
        }
        else if( str == "Language" )
        {
            m_Language = transform.Find( "Language" ).gameObject.AddComponent< UIOptionPanel_Language_N >();
            m_Language.InitOnce();
        }
    }

    void OnClick_Tab( OptionPanelType _optionPanelType )
    {
        m_curOptionPanelType = _optionPanelType;

        // The selected tab's button gets false and every other button gets true.
        m_generalButton.SetLayoutActive( m_curOptionPanelType != OptionPanelType.General );
        m_accountButton.SetLayoutActive( m_curOptionPanelType != OptionPanelType.Account );
        m_notificationButton.SetLayoutActive( m_curOptionPanelType != OptionPanelType.Notifications );
        m_langugeButton.SetLayoutActive( m_curOptionPanelType != OptionPanelType.Language );


        if( m_curOptionPanelType == OptionPanelType.General ) //General
        {
            // A part still listed in partLoadList has not been loaded, so a load is requested
            // first. The null checks below cover any sub-panel whose component is not attached
            // yet.
            if( partLoadList.Contains( "General" ) )
            {
                LoadPart( "General" );
            }

            if( m_General != null )
            {
                m_General.ShowUI();
            }

            if( m_Account != null )
            {
                m_Account.HideUI();
            }

            if( m_Notifications != null )
            {
                m_Notifications.HideUI();
            }

            if( m_Language != null )
            {
                m_Language.HideUI();
            }
        }
        else if( m_curOptionPanelType == OptionPanelType.Account ) //Account
        {
            if( partLoadList.Contains( "UIOptionAccount" ) )
            {
                LoadPart( "UIOptionAccount" );
            }

            if( m_General != null ) m_General.HideUI();
            if( m_Account != null ) m_Account.ShowUI();
            if( m_Notifications != null ) m_Notifications.HideUI();
            if( m_Language != null ) m_Language.HideUI();
        }
        else if( m_curOptionPanelType == OptionPanelType.Notifications ) //Notifications
        {
            if( partLoadList.Contains( "Notifications" ) )
            {
                LoadPart( "Notifications" );
            }

            if( m_General != null ) m_General.HideUI();
            if( m_Account != null ) m_Account.HideUI();
            if( m_Notifications != null ) m_Notifications.ShowUI();
            if( m_Language != null ) m_Language.HideUI();
        }
        else if( m_curOptionPanelType == OptionPanelType.Language ) //Language
        {
            if( partLoadList.Contains( "Language" ) )
            {
                LoadPart( "Language" );
            }

            if( m_General != null ) m_General.HideUI();
            if( m_Account != null ) m_Account.HideUI();
            if( m_Notifications != null ) m_Notifications.HideUI();
            if( m_Language != null ) m_Language.ShowUI();
        }
    }

    private void QuitGame()
    {
        SoulzMain.Instance.QuitApp();
    }

    public static void ShowUIHelper( OptionPanelType _type )
    {
        // The tab type travels as the first ShowUI parameter, and the lobby's default panel is
        // hidden after the popup is shown.
        UIManager.Instance.ShowUI_N< UIOptionPanelNew >( _type );

        LobbyController.Instance.HideLobbyDefaultPanel();
    }

    public override void ShowUI( params object[] _params )
    {
        // InitOnce runs before base.ShowUI so the tab buttons exist when OnClick_Tab uses them.
        InitOnce();

        base.ShowUI( _params );

        this.m_TitleTopPanel.SetData( eTitleMenuID.Option );

        // _params[0] must be an OptionPanelType; an empty array or a different type throws here.
        OnClick_Tab(((OptionPanelType)_params[0]));
    }

    public override void HideUI()
    {
        // Every loaded sub-panel is hidden before the popup itself, and then the lobby is told
        // that this popup closed.
        if( m_General != null )
        {
            m_General.HideUI();
        }

        if( m_Account != null )
        {
            m_Account.HideUI();
        }

        if( m_Language != null )
        {
            m_Language.HideUI();
        }

        if( m_Notifications != null )
        {
            m_Notifications.HideUI();
        }

        base.HideUI();
        LobbyController.Instance.OnHideUI( this );
    }

    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        // Re-applying the current tab refreshes button states and panel visibility. With None,
        // only the buttons change, and all of them are set active.
        OnClick_Tab(m_curOptionPanelType);
    }
}
