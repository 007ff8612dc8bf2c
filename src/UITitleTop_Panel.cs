/*
 * Drives the top bar of a menu screen: title, exit and back buttons, soul gold and soul stone
 * counters, an extra-currency list, user info and a soul timer. InitOnce must run first; it finds
 * children by fixed paths, adds the UIUserInfo and UISoulTimeBase components, wires button
 * listeners and stores the caller's callbacks. SetData then looks up a MenuTitle row by
 * eTitleMenuID, toggles each section from that row's columns, refreshes values through UpdateUI,
 * stores the row in m_tblMenu and calls OnEnable directly. The stored row later decides lobby map
 * visibility on enable and disable, and its NoQuickButton column can block the help, currency,
 * user-name and timer buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using Edelweiss.Coroutine;
using TBL.ClientTable;

public class UITitleTop_Panel : MonoBehaviour
{
    /// <summary>
    /// Set only at the end of InitOnce; later calls return at once, so listeners are not wired
    /// twice and no second UIUserInfo or UISoulTimeBase is added.
    /// </summary>
    bool m_Inited = false;

    /// <summary>
    /// The row last applied by SetData_Process, or whatever the inspector assigned before that.
    /// OnEnable and OnDisable skip map handling while it is null, and CheckNoQuickEvent reads its
    /// NoQuickButton.
    /// </summary>
    [SerializeField]
    MenuTitle              m_tblMenu;
    GameObject             m_Bg;
    GameObject             m_titleRoot;
    Image                  m_titleIcon;
    Text                   m_titleText;
    UISoulzInfoButton      m_titleInfoBtn;
    UISoulzButton          m_gotoHelpBtn;
    Transform              m_uILobbyTopCurrency;
    Text                   m_soulGold;
    public JMSpinCoinSprite m_soulGold_icon;
    Text                   m_soulStone;
    public JMSpinCoinSprite m_soulStone_icon;

    GameObject             m_btnExitRoot;
    UISoulzButton          m_btnExit;
    System.Action          m_OnClick_Exit;

    GameObject             m_btnBackRoot;
    UISoulzButton          m_btnBack;
    System.Action          m_OnClick_Back;

    /// <summary>
    /// Created with the panel; InitOnce fills its root object, starting type and the three
    /// dictionaries keyed by eEtcCurrency.
    /// </summary>
    UIEtcCurrency          m_etcCurrency = new UIEtcCurrency();
    UIUserInfo             m_uiUserInfo;
    UISoulTimeBase         m_uiSoulTimeBase;

    GameUtil.OnGotoCashShop_Delegate               m_OnClick_CashShop;
    public delegate void OnClick_Help_Delegate( int _helpID );
    OnClick_Help_Delegate m_OnClick_Help;

    public delegate void OnClick_NoQuickn();
    UITitleTop_Panel.OnClick_NoQuickn m_OnClick_NoQuick;

    /// <summary>
    /// Handle of a pending delayed map hide, hosted on LobbyController.Instance. It is stopped
    /// before a new hide starts and whenever the map is shown, so a late hide cannot undo a show.
    /// </summary>
    SafeCoroutine          m_MapVisibleRoutine;

    /// <summary>
    /// 한번만 호출해주면 알아서 각각의 위치를 SetAsLastSibling 해준다.
    /// </summary>
    public void InitOnce(
        System.Action _OnClick_Exit,               // 타이틀 - 닫기 버튼 델리게이트       
        System.Action _OnClick_Back,               // 타이틀 - 뒤로가기 버튼 델리게이트
        GameUtil.OnGotoCashShop_Delegate _OnClick_CashShop = null, // 캐시샵 버튼 델리게이트
        OnClick_Help_Delegate _OnClick_Help = null,       // Help버튼 델리게이트
        OnClick_NoQuickn _OnClick_NoQuick = null // Tutorial 락 버튼 델리게이트
        )
    {

        if (m_Inited)
            return;

        m_OnClick_CashShop = _OnClick_CashShop;
        m_OnClick_Help = _OnClick_Help;

        m_OnClick_NoQuick = _OnClick_NoQuick;

        // AddComponent runs only once per panel because of the m_Inited guard above.
        m_uiUserInfo = transform.Find("UserInfo").gameObject.AddComponent<UIUserInfo>();
        m_uiUserInfo.InitOnce();

        m_uiSoulTimeBase = transform.Find("UILobbyTopCurrency/UISoulTimer").gameObject.AddComponent<UISoulTimeBase>();
        // The timer's buy button is routed back to OnClick_BuySoulTimeBase, so the lobby and lock
        // checks apply to it too.
        m_uiSoulTimeBase.InitOnce(OnClick_BuySoulTimeBase);


        m_Bg = transform.Find("BG").gameObject;

        m_btnExitRoot = transform.Find("Exit_button").gameObject;
        m_btnExit = transform.FindChild<UISoulzButton>("Exit_button/btn_Area");
        // The listener is the private wrapper, which reads m_OnClick_Exit at click time; a null
        // callback makes the click do nothing.
        m_btnExit.onClick.AddListener(OnClick_Exit);
        m_OnClick_Exit = _OnClick_Exit;


        m_btnBackRoot = transform.Find("Back_button").gameObject;
        m_btnBack = transform.FindChild<UISoulzButton>("Back_button/btn_Area");
        m_btnBack.onClick.AddListener(OnClick_Back);
        m_OnClick_Back = _OnClick_Back;

        m_titleRoot = transform.Find( "Title" ).gameObject;
        m_titleIcon = transform.FindChild<Image>( "Title/Title_icon" );
        m_titleText = transform.FindChild<Text>( "Title/Title_Text" );
        m_titleInfoBtn = transform.FindChild<UISoulzInfoButton>( "Title/UIInfo_button" );
        m_gotoHelpBtn  = transform.FindChild<UISoulzButton>( "Title/btn_Help" );
        m_gotoHelpBtn.onClick.AddListener( OnClick_Help );

        m_uILobbyTopCurrency = transform.FindChild<Transform>( "UILobbyTopCurrency" );

        // Gold and stone buttons both lead to the cash shop, each with its own market menu.
        Button soulGoldBtn = transform.FindChild<UISoulzButton>("UILobbyTopCurrency/SoulGold/btn_Area");
        soulGoldBtn.onClick.AddListener(OnClick_Gold);
        m_soulGold = transform.FindChild<Text>("UILobbyTopCurrency/SoulGold/SoulGold_num");
        m_soulGold_icon = transform.FindChild<JMSpinCoinSprite>("UILobbyTopCurrency/SoulGold/SoulGold_icon");
        m_soulGold_icon.Init();

        Button soulStoneBtn = transform.FindChild<UISoulzButton>("UILobbyTopCurrency/SoulStone/btn_Area");
        soulStoneBtn.onClick.AddListener(OnClick_Stone);
        m_soulStone = transform.FindChild<Text>("UILobbyTopCurrency/SoulStone/SoulStone_num");
        m_soulStone_icon = transform.FindChild<JMSpinCoinSprite>("UILobbyTopCurrency/SoulStone/SoulStone_icon");
        m_soulStone_icon.Init();

        m_etcCurrency.m_rootObject = transform.Find("Etc_List").gameObject;
        m_etcCurrency.m_type = eEtcCurrency.Medal;

        // Essen, HeroSoul and Medal are added as keys to this dictionary and to both menu
        // dictionaries below.
        m_etcCurrency.m_valueIconDic = new System.Collections.Generic.Dictionary<eEtcCurrency, GameObject>();    // 가치에 따른 재화 아이콘 오브젝트
        m_etcCurrency.m_valueIconDic.Add(eEtcCurrency.Essen, transform.Find("UILobbyTopCurrency/SoulMedal/Essence_icon").gameObject);
        m_etcCurrency.m_valueIconDic.Add(eEtcCurrency.HeroSoul, transform.Find("UILobbyTopCurrency/SoulMedal/HeroSoul_icon").gameObject);
        m_etcCurrency.m_valueIconDic.Add(eEtcCurrency.Medal, transform.Find("UILobbyTopCurrency/SoulMedal/SoulMedal_icon").gameObject);

        m_etcCurrency.m_value = transform.FindChild<Text>("UILobbyTopCurrency/SoulMedal/SoulMedal_num");
        m_etcCurrency.m_menuObjectDic = new System.Collections.Generic.Dictionary<eEtcCurrency, GameObject>();   // 에센리스트 등등 몇개 있나. 여기선 3개다.
        m_etcCurrency.m_menuObjectDic.Add(eEtcCurrency.Essen, transform.Find("Etc_List/Essence").gameObject);
        m_etcCurrency.m_menuObjectDic.Add(eEtcCurrency.HeroSoul, transform.Find("Etc_List/HeroSoul").gameObject);
        m_etcCurrency.m_menuObjectDic.Add(eEtcCurrency.Medal, transform.Find("Etc_List/SoulMedal").gameObject);
        m_etcCurrency.m_menuValueDic = new System.Collections.Generic.Dictionary<eEtcCurrency, Text>();   // 에센리스트 등등들의 갯수 텍스트
        m_etcCurrency.m_menuValueDic.Add(eEtcCurrency.Essen, transform.FindChild<Text>("Etc_List/Essence/Essence_num"));
        m_etcCurrency.m_menuValueDic.Add(eEtcCurrency.HeroSoul, transform.FindChild<Text>("Etc_List/HeroSoul/HeroSoul_num"));
        m_etcCurrency.m_menuValueDic.Add(eEtcCurrency.Medal, transform.FindChild<Text>("Etc_List/SoulMedal/SoulMedal_num"));

        // The medal slot in the top bar calls OnClick_Etc_Show; each list entry passes its own
        // currency, and the list's own btn_Area passes None.
        transform.FindChild<UISoulzButton>("UILobbyTopCurrency/SoulMedal/btn_Area").onClick.AddListener(m_etcCurrency.OnClick_Etc_Show);

        transform.FindChild<UISoulzButton>("Etc_List/HeroSoul/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.HeroSoul); });
        transform.FindChild<UISoulzButton>("Etc_List/SoulMedal/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.Medal); });
        transform.FindChild<UISoulzButton>("Etc_List/Essence/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.Essen); });

        transform.FindChild<UISoulzButton>("Etc_List/btn_Area").onClick.AddListener(() => { m_etcCurrency.OnClick_Etc_Menu(eEtcCurrency.None); });

        // Moves this panel to the end of its parent's children, so in Unity UI it is drawn over
        // earlier siblings.
        transform.SetAsLastSibling();

        m_Inited = true;
    }

    /// <summary>
    /// Runs the lock check first, then passes the current row's HelpID; the help button is shown
    /// only for rows with HelpID above zero.
    /// </summary>
    void OnClick_Help()
    {
        // 퀵메뉴 락 체크
        if (CheckNoQuickEvent())
            return;

        if (m_OnClick_Help != null)
            m_OnClick_Help(m_tblMenu.HelpID);
    }

    public UISoulzButton GetExitButton()
    {
        return m_btnExit;
    }

    /// <summary>
    /// Exit and back buttons follow the row's Exit_button and Back_button columns (shown when above
    /// zero). An unknown id returns early and leaves the panel as it was, without activating it.
    /// </summary>
    public void SetData(eTitleMenuID _title_id)
    {
        MenuTitle tblMenu = TBL.Container<MenuTitleManager, MenuTitle, int>.GetData((int)_title_id);
        if (tblMenu == null)
            return;

        bool isActiveExitBtn = tblMenu.Exit_button > 0;
        bool isActiveBackBtn = tblMenu.Back_button > 0;

        SetData_Process(tblMenu, isActiveExitBtn, isActiveBackBtn);
    }

    /// <summary>
    /// Same lookup, but the caller's flags replace the table columns; the back button is hidden
    /// unless asked for.
    /// </summary>
    public void SetData(eTitleMenuID _title_id, bool _isActiveExitBtn, bool _isActiveBackBtn = false)
    {
        MenuTitle tblMenu = TBL.Container<MenuTitleManager, MenuTitle, int>.GetData((int)_title_id);
        if (tblMenu == null)
            return;

        SetData_Process(tblMenu, _isActiveExitBtn, _isActiveBackBtn);
    }

    /// <summary>
    /// Activating the object may trigger OnEnable while m_tblMenu still holds the previous row, so
    /// the explicit OnEnable at the end applies the new row's map setting.
    /// </summary>
    void SetData_Process(MenuTitle tblMenu, bool _isActiveExitBtn, bool _isActiveBackBtn)
    {
        gameObject.SetActive(true);

        // 타이틀
        if (tblMenu.Title > 0)
        {
            m_titleRoot.SetActive(true);
            m_titleIcon.sprite = AssetBundleManager.Instance.GetSpriteFromString(tblMenu.TitleIconAtlas, tblMenu.TitleIcon);
            m_titleText.text = TableUtil.GetString(tblMenu.TitleText);
            // A row with no HelpID shows the info button with TitleInfoID text; otherwise only the
            // help button is shown.
            if( tblMenu.HelpID <= 0)
            {
                m_titleInfoBtn.gameObject.SetActive( true );
                m_gotoHelpBtn.gameObject.SetActive(false);
                m_titleInfoBtn.SetTextID(tblMenu.TitleInfoID);
            }
            else
            {
                m_titleInfoBtn.gameObject.SetActive(false);
                m_gotoHelpBtn.gameObject.SetActive(true);
            }
        }
        else
        {
            m_titleRoot.SetActive(false);
        }

        // 기타 재화 리스트 설정
        m_etcCurrency.OnClick_Etc_Menu(tblMenu.GetEtcCurrency());
        // After the row's currency is selected and its data set, the list root is hidden so the
        // list always starts closed.
        m_etcCurrency.SetData(tblMenu.GetEtcCurrency());
            m_etcCurrency.m_rootObject.SetActive(false);

        bool isActiveScene          = SoulzMain.IsActiveScene( SceneName.lobby );

        // Outside the lobby, for rows other than IDs 24 and 1, the exit button is always hidden
        // and the back root shows if either flag is true; with exit true and back false, back
        // appears in place of exit. In the lobby or for those two rows, both flags apply as given.
        if ( isActiveScene == false &&                                                                  // lobby 이외의 Scene에서
            tblMenu.ID != 24 &&
            tblMenu.ID != 1 )                                                                           //  다른 메뉴에서 나가기 버튼을 숨겨줘야 할 조건이 되는 경우
        {
            m_btnExitRoot.SetActive(false);
            m_btnBackRoot.SetActive( _isActiveBackBtn ? true : _isActiveExitBtn );
        }
        else
        {
            m_btnExitRoot.SetActive(_isActiveExitBtn);
            m_btnBackRoot.SetActive(_isActiveBackBtn);
        }


        // Each section is shown only when its column is above zero.
        m_uiUserInfo.gameObject.SetActive(tblMenu.UserInfo > 0);
        m_Bg.SetActive(tblMenu.BGAct > 0);
        m_uILobbyTopCurrency.gameObject.SetActive(tblMenu.CurrencyAct > 0);

        // "N0" adds group separators and drops decimals, such as 1234567 becoming "1,234,567"
        // under an English culture.
        m_soulGold.text         = UIManager.Instance.m_show_soul_gold.ToString("N0");
        m_soulStone.text        = UIManager.Instance.m_show_soul_stone.ToString("N0");
        
        UpdateUI();

        // Stored after UpdateUI and before OnEnable, which needs the new row for the map check.
        m_tblMenu = tblMenu;
        OnEnable();
    }

    /// <summary>
    /// Requires InitOnce; refreshes the sub-widgets, passing OnClick_UserName to the user info, and
    /// rewrites both counters.
    /// </summary>
    public void UpdateUI()
    {
        m_etcCurrency.UpdateUI();
        m_uiSoulTimeBase.UpdateUI();
        m_uiUserInfo.UpdateUI( OnClick_UserName );

        m_soulGold.text         = UIManager.Instance.m_show_soul_gold.ToString("N0");
        m_soulStone.text        = UIManager.Instance.m_show_soul_stone.ToString("N0");
    }

    /// <summary>
    /// Each coin icon plays when the user's real total differs from the value shown, and resets
    /// with Init otherwise. MapOnOff 1 hides the lobby map while the panel is enabled, 2 shows it,
    /// and any other value leaves it alone.
    /// </summary>
    void OnEnable()
    {
        if (m_soulGold_icon != null)
        {
            if (SoulzData.mainData.t_user.soul_gold != UIManager.Instance.m_show_soul_gold)
                m_soulGold_icon.Play();
            else
                m_soulGold_icon.Init();
        }
        if (m_soulStone_icon != null)
        {
            if (SoulzData.mainData.t_user.soul_stone != UIManager.Instance.m_show_soul_stone)
                m_soulStone_icon.Play();
            else
                m_soulStone_icon.Init();
        }

        if (m_tblMenu == null || LobbyController.Instance == null)
            return;

        if (m_tblMenu.MapOnOff == 1)
            MapVisible(false);
        else if (m_tblMenu.MapOnOff == 2)
            MapVisible(true);


    }
    /// <summary>
    /// Only MapOnOff 1 hid the map in OnEnable, so only that case shows it again here.
    /// </summary>
    void OnDisable()
    {
        if (m_tblMenu != null && m_tblMenu.MapOnOff == 1 && LobbyController.Instance != null)
            MapVisible(true);
    }

    #region UI Event Action

    /// <summary>
    /// Showing is immediate: any pending hide is stopped and BlurBehind is unpaused. Hiding is
    /// deferred by a coroutine on LobbyController.Instance and starts only while that object is
    /// active in the hierarchy; otherwise nothing happens.
    /// </summary>
    public void MapVisible(bool visible)
    {
        if (visible)
        {
            Util.StopSafeCoroutine(LobbyController.Instance, m_MapVisibleRoutine);
            m_MapVisibleRoutine = null;

            if (LobbyController.Instance != null)
            {
                LobbyController.Instance.MapVisible(visible);
                BlurBehind.SetPause( false );
            }
        }
        else
        {
            if (LobbyController.Instance != null && LobbyController.Instance.gameObject.activeInHierarchy)
            {
                Util.StopSafeCoroutine(LobbyController.Instance, m_MapVisibleRoutine);
                m_MapVisibleRoutine = Util.StartSafeCoroutine(LobbyController.Instance, _MapVisible());
            }
        }
    }
    /// <summary>
    /// Waits one frame, then checks the controller again, since it may be gone by then, before
    /// pausing the blur and hiding the map.
    /// </summary>
    IEnumerator _MapVisible()
    {
        yield return null;
        if (LobbyController.Instance != null)
        {
            BlurBehind.SetPause( true );
            LobbyController.Instance.MapVisible(false);
        }
    }

    void OnClick_Exit()
    {
        // 여긴 quickUI가 아니니 체크하지 않아도 된다.

        if (m_OnClick_Exit != null)
            m_OnClick_Exit();
    }
    void OnClick_Back()
    {
        // 여긴 quickUI가 아니니 체크하지 않아도 된다.

        if (m_OnClick_Back != null)
            m_OnClick_Back();
    }
    /// <summary>
    /// Outside the lobby it logs a system message and stops; then the quick-menu lock and the
    /// Cash_Price shop lock can each stop it before the shop opens on Cash_Price.
    /// </summary>
    void OnClick_Stone()
    {
        if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
        {
            UIManager.Instance.LogSystemMsg(1200001552);
            return;
        }

        // 퀵메뉴 락 체크
        if (CheckNoQuickEvent())
            return;

        // 상점 오픈 여부 체크
        if (LobbyController.IsLockedSoulShop(eMarketMenu.Cash_Price))
            return;

        if (m_OnClick_CashShop != null)
            m_OnClick_CashShop(eMarketMenu.Cash_Price);
    }
    /// <summary>
    /// Same checks as OnClick_Stone, including the Cash_Price shop lock, but the shop opens on
    /// Cash_Price_Gold.
    /// </summary>
    void OnClick_Gold()
    {
        if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
        {
            UIManager.Instance.LogSystemMsg(1200001552);
            return;
        }

        // 퀵메뉴 락 체크
        if (CheckNoQuickEvent())
            return;

        // 상점 오픈 여부 체크
        if (LobbyController.IsLockedSoulShop(eMarketMenu.Cash_Price))
            return;

        if (m_OnClick_CashShop != null)
            m_OnClick_CashShop(eMarketMenu.Cash_Price_Gold);
    }

    /// <summary>
    /// After the lobby and lock checks, opens the user info popup for the current user's own uid.
    /// </summary>
    void OnClick_UserName()
    {
        if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
        {
            UIManager.Instance.LogSystemMsg(1200001552);
            return;
        }

        // 퀵메뉴 락 체크
        if (CheckNoQuickEvent())
            return;

        UIPopUp_UserInfoNew.ShowUIHelper(SoulzData.mainData.t_user.user_uid, null);
    }

    /// <summary>
    /// Returns true when the row's NoQuickButton is above zero, firing the no-quick callback first,
    /// so the calling click handler stops. Reads m_tblMenu directly.
    /// </summary>
    bool CheckNoQuickEvent()
    {
        bool isActive = m_tblMenu.NoQuickButton > 0;

        if (isActive && m_OnClick_NoQuick != null)
            m_OnClick_NoQuick();

        return isActive;
    }

    /// <summary>
    /// After the lobby and lock checks, hands the cash-shop callback to the timer, which runs the
    /// purchase.
    /// </summary>
    void OnClick_BuySoulTimeBase()
    {
        if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
        {
            UIManager.Instance.LogSystemMsg(1200001552);
            return;
        }

        // 퀵메뉴 락 체크
        if (CheckNoQuickEvent())
            return;

        if (m_uiSoulTimeBase == null)
            return;

        m_uiSoulTimeBase.BuySoulTimeBase(m_OnClick_CashShop);
    }

    #endregion

    /// <summary>
    /// Requires InitOnce, since it calls the timer component added there.
    /// </summary>
    public void ExplicitDestroy()
    {
        m_uiSoulTimeBase.ExplicitDestroy();
    }

    /// <summary>
    /// Looks up the user grade icon on each call and returns its world position.
    /// </summary>
    public Vector3 GetExpPotion()
    {
        return transform.Find( "UserInfo/UserGrade_icon" ).position;
    }
}
