/*
 * Drives the three-zone lobby scene: coInitOnce finds the map, zone objects and click colliders,
 * then awaits coInitOnceUI, which creates the lobby UI, restores the camera zone and runs a chain
 * of startup prompts and server requests. Afterwards Update polls pointer input and raycasts
 * against zone-menu and lobby colliders to open panels, while SetCameraZone and OnEndSetCameraZone
 * move the camera between zones with clip playback and sky, cloud and fog color blends. Shortcut
 * routes menu requests to zone jumps, quick menus or panels, and CameraZoomIn and CameraZoomOut
 * pair with the OnHide callbacks to bring back the default panels when a panel closes.
 * m_initOnceProcessing, m_IsChangingZone and m_cameraZoomState gate input and navigation while
 * work is under way, and a timer listener tracks the arena's open windows.
 */
using UnityEngine;
using LOG = NLib.Log;
using CLog = NLib.Log;
using System;
using System.Collections;
using System.Collections.Generic;
using Edelweiss.Coroutine;
using Container_UnionBuff = TBL.Container<TBL.UnionTable.UnionBuffManager, TBL.UnionTable.UnionBuff, int>;
using Container_ArenaOpen = TBL.Container<TBL.ArenaTable.ArenaOpenManager, TBL.ArenaTable.ArenaOpen, int>;

/// <summary>
/// 1,2,3 존에 대한 컨트롤러 입니다.
/// 로비 스크립트 입니다.
/// </summary>
public class LobbyController : MonoBehaviour {

    /// <summary>
    /// Read by CameraZoomIn: when true the completion handler waits for the zoom clip's remaining
    /// time, when false it runs as soon as the clip starts.
    /// </summary>
    private bool m_UseCameraZoomInOut = false;
    [SerializeField]
    private bool m_initOnceProcessing = false;
    [SerializeField]
    private LobbyGenObjManager m_lobbyGenObjManager;

    #region 로비 드래곤

    /// <summary>
    /// Selected union dragon; LoadSelectDragon replaces it when the selection changes,
    /// OnEndSetCameraZone moves it to the new zone, and OnEnable/OnDisable keep its visibility in
    /// step with this component.
    /// </summary>
    private LobbyDragon m_dragon;
    #endregion

    #region 맵 배경요소

    /// <summary>
    /// Per-zone effect roots found in coInitOnce; SetCameraZone turns on the target zone's root at
    /// the start of a move and OnEndSetCameraZone turns the other two off when the move ends.
    /// </summary>
    public GameObject m_zoneEffect01;
    public GameObject m_zoneEffect02;
    public GameObject m_zoneEffect03;

    /// <summary>
    /// Per-zone map object roots, switched on and off with the same timing as the effect roots
    /// above.
    /// </summary>
    public GameObject m_zoneObject01;
    public GameObject m_zoneObject02;
    public GameObject m_zoneObject03;

    public List<Collider> m_dragonColliders;
    /// <summary>
    /// Lobby colliders keyed by eLobbyCollider; InputProcess raycasts them when a press misses both
    /// the UI and every zone-menu collider, and hands the first hit to OnClick_LobbyCollider.
    /// </summary>
    public Dictionary<eLobbyCollider, Collider> m_lobbyColliders;

    /// <summary>
    /// Zone-menu colliders keyed by LobbyMenu, rebuilt on each coInitOnce;
    /// PickZoneMenuWithWorldCamera returns the key of the first collider the tap ray hits.
    /// </summary>
    public Dictionary<LobbyMenu, Collider> m_zoneMenus;

    public GameObject m_mapLobby;
    /// <summary>
    /// Materials tinted with SkyboxColor entries during and after zone moves; both are null-checked
    /// before use because they are only assigned when Map_Lobby is found.
    /// </summary>
    public Material skyboxMtl;
    public Material cloudMtl;

    #endregion

    #region 바로가기 로직

    [SerializeField]
    private CameraZone m_currentZone = CameraZone.Zone1;
    [SerializeField]
    private CameraZone m_preZone = CameraZone.Zone1;

    /// <summary>
    /// Zoom_In while a zone panel is open; OnLeft and OnRight refuse to change zones in that state,
    /// and GetZoomAniFromType reads the old value before CameraZoomIn or CameraZoomOut overwrite
    /// it.
    /// </summary>
    private CameraZoomState m_cameraZoomState = CameraZoomState.Zoom_Out;
    /// <summary>
    /// Animation component on the world camera; PlayCameraAnimation returns without playing
    /// anything when it is null.
    /// </summary>
    private Animation m_camAni;

    #endregion

    public LobbyArrowManager         m_lobbyArrowManager;

    #region 카메라 존 관련

    /// <summary>
    /// Both lists are indexed by the integer value of CameraZone, so each zone value needs an
    /// entry; FogColor[0] is also applied as the fog color during first setup.
    /// </summary>
    public List<Color> SkyboxColor = new List<Color>();
    public List<Color> FogColor = new List<Color>();
    /// <summary>
    /// Length in seconds of an animated zone move: the delay before OnEndSetCameraZone, the
    /// duration of the color tween, and the wait coInitOnceUI adds after starting an animated
    /// initial move.
    /// </summary>
    public float m_directionTime = 2.0f;
    /// <summary>
    /// Set at the start of SetCameraZone and cleared in OnEndSetCameraZone; TryShowQuickMenu
    /// refuses to open anything while it is true.
    /// </summary>
    private bool m_IsChangingZone = false;

    #endregion

    #region 로비카메라 존 안에서 혼자 있는 바로가기 메뉴로 이동할 때는 파노라마 효과 없이 Set해준다

    // 얘네는 혼자 있는 듯이 보임 거기에 바로 이동(카메라 이동x)
    private List<LobbyMenu> m_ZoneType_1 = new List<LobbyMenu>()
    {
        LobbyMenu.Arena,
        LobbyMenu.Battle,
        LobbyMenu.Challenge,
        LobbyMenu.Observer
    };
    // 마찬가지
    private List<LobbyMenu> m_ZoneType_2 = new List<LobbyMenu>()
    {
        LobbyMenu.Market,
        LobbyMenu.Market_Basic,
        LobbyMenu.Temple,
        LobbyMenu.Train,
        LobbyMenu.Craft
    };
    // 마찬가지
    private List<LobbyMenu> m_ZoneType_3 = new List<LobbyMenu>()
    {
        LobbyMenu.Rank,
        LobbyMenu.Friend,
        LobbyMenu.Clan
    };
    #endregion

    #region 바로가기 프로세스 처리

    /// <summary>
    /// Shortcut processors; TutorialStart plays shortcutProcesserChallenge for tutorial step one,
    /// and while it is playing it supplies the challenge panel's mode in OnClickZoneMenuProcess and
    /// is then stopped.
    /// </summary>
    public LobbyShortcutProcesserTrain shortcutProcesserTrain = new LobbyShortcutProcesserTrain();
    public LobbyShortcutProcesserMarket shortcutProcesserMarket = new LobbyShortcutProcesserMarket();
    public LobbyShortcutProcesserChallenge shortcutProcesserChallenge = new LobbyShortcutProcesserChallenge();

    #endregion

    /// <summary>
    /// m_UILobbyZoneMenu is looked up once the lobby UI exists and receives drag and tap events
    /// from InputProcess; the other two panels are fetched lazily in Update.
    /// </summary>
    private UILobbyZoneMenu m_UILobbyZoneMenu;
    private UIQMenuPanel m_uiQMenuPanel;
    private UILobbyBottomPanel m_uiBottomPanel;

    /// <summary>
    /// Handle of the running coInitOnceUI; Update checks it for a thrown exception, and the
    /// resolved flag makes that recovery happen once per initialization.
    /// </summary>
    private SafeCoroutine m_InitOnceUICoroutine = null;
    private bool m_InitOnceUIExeceptionResolved = false;

    /// <summary>
    /// Timer component added by coInitOnce and re-armed by CheckArenaTime; m_arenaEnable records
    /// whether an arena window is open now, as set by the two timer handlers.
    /// </summary>
    private RemainTimeListener m_arenaTimeListener;
    [SerializeField]
    private bool m_arenaEnable;

    /// <summary>
    /// Wait for UIEventPanel to become active; it is stopped before being restarted so only one
    /// such wait runs at a time.
    /// </summary>
    private SafeCoroutine m_waitActiveEventPanel;
    /// <summary>
    /// Number of coInitOnceUI runs on this controller; the hot-time or daily-reward event panel
    /// opens only when it equals one.
    /// </summary>
    private int runInitOnceUICount;
    /// <summary>
    /// Handles kept so WaitCoroutineUnique can replace a pending zone-end or zoom-end callback
    /// instead of queuing a second one.
    /// </summary>
    private SafeCoroutine m_cameraCoroutine;
    private SafeCoroutine m_zoominEndCoroutine;

    /// <summary>
    /// When false, ShowLobbyDefaultPanel leaves the quick menu panel hidden.
    /// </summary>
    public bool m_expandQuickMenu = true;

    public static LobbyController Instance
    {
        // Returns null before SoulzMain exists and whenever the lobby is not the active scene, so
        // callers outside the lobby must check for null.
        get
        {
            if (SoulzMain.Instance == null)
            {
                return null;
            }
            if (SoulzMain.IsActiveScene(SceneName.lobby) == false)
            {
                return null;
            }
            return SoulzMain.Instance.m_lobby_controller;
        }
    }
    /// <summary>
    /// 1회성 초기화 코루틴
    /// </summary>
    /// <returns></returns>
    public IEnumerator coInitOnce()
    {
        // Marks the lobby scene change complete, then stops any coInitOnceUI left from an earlier
        // run and resets its exception flag so Update watches only the new one.
        SoulzMain.Instance.ChangeScene_Complete(SceneName.lobby);

        Util.StopSafeCoroutine(this, m_InitOnceUICoroutine);
        m_InitOnceUICoroutine = null;
        m_InitOnceUIExeceptionResolved = false;

        // Input is blocked from here on; the ten-second timer clears the flag even if
        // initialization never reaches its end, so the lobby cannot stay unresponsive.
        m_initOnceProcessing = true;
        this.WaitCoroutine(10.0f, () =>
        {
            this.InitOnceUIExeceptionResolve();
        });

        // 초기화
        m_currentZone = CameraZone.Zone1;
        // Zone state and collider collections are rebuilt on every call, so each lobby entry
        // starts from Zone1 at zoom-out before coInitOnceUI restores the saved zone.
        m_preZone = CameraZone.Zone1;
        m_cameraZoomState = CameraZoomState.Zoom_Out;
        m_dragonColliders = new List<Collider>();
        m_lobbyColliders = new Dictionary<eLobbyCollider, Collider>();
        m_zoneMenus = new Dictionary<LobbyMenu, Collider>();

        // 메인 카메라
        m_camAni = SoulzMain.Instance.GetWorldCamera().GetComponent<Animation>();

        // 최대한 초기화 후에 Update에 의해 접근하는 것에 대한 방지로 여기에서
        LoadSelectDragon();

        // Map_lobby 오브젝트 검색
        m_mapLobby = GameObject.Find("Map_Lobby");
        // The skybox and cloud materials are only taken from Map_Lobby's renderers when the object
        // is found, and the blur pause is released at the same time.
        if (m_mapLobby == null)
        {
            LOG.Error("LobbyScene에서 Map_Lobby 오브젝트 찾을 수 없다");
        }
        else
        {
            skyboxMtl = m_mapLobby.transform.FindChild<MeshRenderer>("Lobby_F/Lobby_Sky").material;
            cloudMtl = m_mapLobby.transform.FindChild<MeshRenderer>("Lobby_F/Lobby_B/LobbyCloud").material;
            BlurBehind.SetPause(false);
        }

        // The arena timer component is added once and reused on later entries; CheckArenaTime then
        // arms it for the next opening or closing time.
        if (m_arenaTimeListener == null)
        {
            m_arenaTimeListener = gameObject.AddComponent<RemainTimeListener>();
        }
        CheckArenaTime();

        // Map_lobby 오브젝트의 자식들 검색
        // -> 로비 배경 오브젝트
        m_zoneEffect01 = m_mapLobby.transform.FindChild<Transform>("Zone_Effect/Zone_01").gameObject;
        // Only Zone1's effect and object roots start active, matching m_currentZone being reset to
        // Zone1 above.
        m_zoneEffect01.SetActive(true);
        m_zoneEffect02 = m_mapLobby.transform.FindChild<Transform>("Zone_Effect/Zone_02").gameObject;
        m_zoneEffect02.SetActive(false);
        m_zoneEffect03 = m_mapLobby.transform.FindChild<Transform>("Zone_Effect/Zone_03").gameObject;
        m_zoneEffect03.SetActive(false);

        // 로비배경오브젝트
        m_zoneObject01 = m_mapLobby.transform.FindChild<Transform>("Lobby_F/Lobby_A").gameObject;
        m_zoneObject01.SetActive(true);
        m_zoneObject02 = m_mapLobby.transform.FindChild<Transform>("Lobby_F/Lobby_B").gameObject;
        m_zoneObject02.SetActive(false);
        m_zoneObject03 = m_mapLobby.transform.FindChild<Transform>("Lobby_F/Lobby_C").gameObject;
        m_zoneObject03.SetActive(false);

        // -> 드래곤 콜라이더.
        m_dragonColliders.Clear();
        // One union dragon collider per zone, added in zone order to the freshly cleared list.
        m_dragonColliders.Add(m_mapLobby.transform.FindChild<Collider>("UnionColliders/UinionBT_1zone"));
        m_dragonColliders.Add(m_mapLobby.transform.FindChild<Collider>("UnionColliders/UinionBT_2zone"));
        m_dragonColliders.Add(m_mapLobby.transform.FindChild<Collider>("UnionColliders/UinionBT_3zone"));

        // 로비 콜라이더
        m_lobbyColliders.Clear();
        // Only the HonorRank_3zone collider is registered, so OnClick_LobbyCollider only ever
        // receives that key from InputProcess.
        m_lobbyColliders.Add(eLobbyCollider.HonorRank_3zone, m_mapLobby.transform.FindChild<Collider>("LobbyColliders/HonorRank_3zone"));

        // Zone_Menu
        Transform Menu_Collider = GameObject.Find("Menu_Collider").transform;
        // -> 로비 존 메뉴
        m_zoneMenus.Clear();
        // Eleven zone-menu colliders under Menu_Collider, grouped by zone; Dictionary.Add throws
        // on a key already present, which is why the dictionary is cleared first.
        m_zoneMenus.Add(LobbyMenu.Observer, Menu_Collider.FindChild<Collider>("1Zone/ObserveCollider"));
        m_zoneMenus.Add(LobbyMenu.Challenge, Menu_Collider.FindChild<Collider>("1Zone/ChallengeCollider"));
        m_zoneMenus.Add(LobbyMenu.Battle, Menu_Collider.FindChild<Collider>("1Zone/BattleCollider"));
        m_zoneMenus.Add(LobbyMenu.Arena, Menu_Collider.FindChild<Collider>("1Zone/ArenaCollider"));

        m_zoneMenus.Add(LobbyMenu.Craft, Menu_Collider.FindChild<Collider>("2Zone/CraftCollider"));
        m_zoneMenus.Add(LobbyMenu.Train, Menu_Collider.FindChild<Collider>("2Zone/TrainCollider"));
        m_zoneMenus.Add(LobbyMenu.Market, Menu_Collider.FindChild<Collider>("2Zone/MarketCollider"));
        m_zoneMenus.Add(LobbyMenu.Temple, Menu_Collider.FindChild<Collider>("2Zone/TempleCollider"));

        m_zoneMenus.Add(LobbyMenu.Rank, Menu_Collider.FindChild<Collider>("3Zone/RankCollider"));
        m_zoneMenus.Add(LobbyMenu.Friend, Menu_Collider.FindChild<Collider>("3Zone/FriendCollider"));
        m_zoneMenus.Add(LobbyMenu.Clan, Menu_Collider.FindChild<Collider>("3Zone/ClanCollider"));

        // 최초 구동시에 Fog Color 지정
        RenderSettings.fogColor = FogColor[0];

        // Needs m_mapLobby, so it runs after the map lookup; it switches the whole Zone_Effect
        // branch according to the graphics option.
        LoadGraphicSetting();

        PlayerPrefsManager.BattleOpponentUserInfo.Load();

        UIManager.Instance.SetBlurTextureZone(m_currentZone);

        // UI 생성
        if (m_lobbyArrowManager == null)
        {
            // The arrow manager is added only when none is assigned; it is told about lobby entry
            // and updated only after the UI and generated objects exist.
            m_lobbyArrowManager = gameObject.AddComponent<LobbyArrowManager>();
        }

        // The UI coroutine is stored before being awaited so Update can see an exception thrown
        // inside it while this coroutine waits.
        m_InitOnceUICoroutine = Util.StartSafeCoroutine(this, coInitOnceUI());
        yield return m_InitOnceUICoroutine;
        // lobby_gen
        {
            if (m_lobbyGenObjManager == null)
            {
                // The generated-object manager is created under the scene root on first use and
                // reused on later entries; it is activated and run before unused assets are
                // unloaded.
                m_lobbyGenObjManager = SoulzFactory.Instance.CreateLobbyGenObjManager(SoulzMain.Instance.GetSceneRoot());
            }

            m_lobbyGenObjManager.gameObject.SetActive(true);
            m_lobbyGenObjManager.Run();
            yield return Util.StartSafeCoroutine(this, SoulzMain.Instance.coUnloadUnusedAssets("LobbyController end"));
        }
        m_lobbyArrowManager.OnLobbyEnter();

        m_lobbyArrowManager.UpdateUI();

        m_initOnceProcessing = false;
    }

    /// <summary>
    /// 선택된 드래곤 로드
    /// </summary>
    public void LoadSelectDragon()
    {
        // Selected union id; zero or less means no dragon is shown.
        int select_dragon = SoulzData.mainData.t_user.selected_union_buff;
        // A dragon whose TID differs from the selection is destroyed immediately and its model
        // dropped from the cache, looked up by the old TID before m_dragon is cleared. Example:
        // dragon 5 shown and selection 7 removes dragon 5 and creates dragon 7 below; selection 0
        // removes dragon 5 and creates none.
        if (m_dragon != null && select_dragon != m_dragon.TID)
        {
            int union_tid = m_dragon.TID;
            UnityEngine.MonoBehaviour.DestroyImmediate(m_dragon.gameObject);
            AssetBundleManager.Instance.RemoveCachedAsset(
                AssetBundleType.Lobby,
                Container_UnionBuff.GetData(union_tid).SimbolModel
                );
            m_dragon = null;
        }

        // Creates the model from the lobby bundle, attaches LobbyDragon and places it in the
        // current zone; when the selection is unchanged both blocks are skipped and the existing
        // dragon stays.
        if (m_dragon == null && select_dragon > 0)
        {
            TBL.UnionTable.UnionBuff dragon_table = Container_UnionBuff.GetData(select_dragon);
            GameObject dragon_obj = AssetBundleManager.Instance.CreateObject(
                AssetBundleType.Lobby, dragon_table.SimbolModel);

            m_dragon = dragon_obj.AddComponent<LobbyDragon>();
            m_dragon.InitOnce(select_dragon);
            m_dragon.SetZone(m_currentZone);
        }
    }

    /// <summary>
    /// 로비 하늘 이펙트 로드
    /// </summary>
    public void LoadGraphicSetting()
    {
        GameObject zone_effect = m_mapLobby.transform.FindChild<Transform>("Zone_Effect").gameObject;
        // The Zone_Effect branch is hidden only for the Performance option and shown for any other
        // option.
        zone_effect.SetActive(SoulzMain.s_graphic != eGraphicOption.Performance);
    }

    /// <summary>
    /// 화면상에 보이고 보이지 않기
    /// </summary>
    /// <param name="_visible"></param>
    public void MapVisible(bool _visible)
    {
        // Does nothing while this component is disabled; otherwise the map and the generated
        // objects are shown or hidden together, each only if it exists.
        if (enabled == false)
        {
            return;
        }
        if (m_mapLobby != null)
            m_mapLobby.SetActive(_visible);
        if (m_lobbyGenObjManager != null)
        {
            m_lobbyGenObjManager.gameObject.SetActive(_visible);
        }
    }
    #region UI 생성

    private void CreateUI(System.Type _type)
    {
        // A creation result that is not a UIBase is skipped without InitOnce.
        UIBase ui = UIManager.Instance.CreateUI(_type) as UIBase;
        if (ui == null)
        {
            return;
        }
        ui.InitOnce();
    }
    /// <summary>
    /// 보여줘야할 UI들을 순차적으로 호출한다(생성)
    /// </summary>
    /// <returns></returns>
    public IEnumerator coInitOnceUI()
    {
        // Counted before the first yield, so runs that later stop or throw are included.
        runInitOnceUICount++;

        // Waits for the persistent asset list first; the CashShop atlas is then loaded
        // synchronously ahead of the shop prefabs.
        yield return Util.StartSafeCoroutine(this, AssetBundleManager.Instance.coLoadDontDestoryAssetList());

        // CashShop sprite 는 어쩔수 없이 미리 로딩한다 
        AssetBundleManager.Instance.Load<SpAtlas>(AssetBundleType.ui_atlas, AtlasType.CashShop.ToString());
        string[] prefabNameList = new string[]{
            typeof(UITitleTop_Panel).ToString(),
            "UICell_CashItemStoneGrid",
            "UICell_CashItemGoldGrid",
            "UICell_CashItemSpecial",
            "UICashItemInfoWindow_Gold",
            "UICashItemInfoWindow_Special",
            "UICashItemInfoWindow_Stone",
        };
        AssetBundleType _abType = AssetBundleType.ui;
        // Preloads these prefabs into the cache without creating them: names already cached are
        // skipped, the rest are loaded one at a time with empty callbacks.
        for (int i = 0; i < prefabNameList.Length; ++i)
        {
            string _prefabName = prefabNameList[i];
            if (AssetBundleManager.Instance.IsCachedAsset<GameObject>(_abType, _prefabName))
            {
                continue;
            }
            yield return Util.StartSafeCoroutine(SoulzMain.Instance, 
                AssetBundleManager.Instance.coLoadAsync<GameObject>(_abType, _prefabName, (float __progress) =>
                {

                }, (UnityEngine.Object __loded_asset) =>
                {

                }));
        }

        #region 로딩화면
        // UI types are created in this order, and each type's name doubles as its prefab name in
        // the ui bundle.
        System.Type[] create_ui_list = new System.Type[]{
            typeof(UIPopUp_CashShop),
            typeof(UILobbyTutorialPanelN),
            typeof(UILobbyZoneMenu),
            typeof(UIQMenuPanel),
            typeof(UIDeckPanel_New),
            typeof(UIPopUp_AskPanel_General),
            typeof(UILobbyBottomPanel),
            typeof(UITemplePanel_new),
            typeof(UIPopUp_CardInfo),
        };

        // 로딩 화면 프로그래스바 범위 설정
        UIManager.Instance.SetProgressOffset(0.5f, 1.0f);

        // 생성
        for (int i = 0; i < create_ui_list.Length; ++i)
        {
            System.Type uiType = create_ui_list[i];
            // A cached prefab is created at once with full progress for its index; any other is
            // loaded asynchronously, reporting progress for index i out of the nine types, and
            // created in the load completion callback.
            if (AssetBundleManager.Instance.IsCachedAsset<GameObject>(AssetBundleType.ui, uiType.ToString()))
            {
                UIManager.Instance.UpdateProgress(i, create_ui_list.Length, 1.0f);
                CreateUI(uiType);
            }
            else
            {
                yield return Util.StartSafeCoroutine(SoulzMain.Instance,
                    AssetBundleManager.Instance.coLoadAsync<GameObject>(AssetBundleType.ui, uiType.ToString(),
                        (float __progress)=>
                    {
                        UIManager.Instance.UpdateProgress(i, create_ui_list.Length, __progress);
                    },
                        (UnityEngine.Object __loded_asset)=>
                    {
                        CreateUI(uiType);
                    }));
            }
        }
        #endregion

        // Waits for the end of the frame so the new UI exists before the zone menu is looked up
        // and the loading screen is hidden.
        yield return new WaitForEndOfFrame();

        m_UILobbyZoneMenu = UIManager.Instance.GetUI_N<UILobbyZoneMenu>();
        SingletonDestroy<SoundManager>.Instance.PlayBGM(AssetBundleType.sound.ToString(), TableUtil.DefineSound.LobbyBGM);
        UISceneLoadingPanel.HideUIHelper();

        // 인앱 초기화 후 미처리 결제 복구
        if (TutorialManager.Instance.IsClearTutorial(eTutorialSaveFlag.INT_1001) && Application.isMobilePlatform && Net.Instance.InappConfig())
        {
            // Runs only on mobile after tutorial 1001 is cleared and the server config enables
            // in-app purchases, and is not awaited. After a successful init, pending purchases are
            // restored; a failed restore shows a message unless the error code is NOT_OWNED or
            // RESPONSE_FAIL.
            NewHiveManager.Instance.InitializeInapp((bool __initSuccess, hive.ResultAPI __initResult) =>
            {
                if (__initSuccess)
                {
                    Net.Instance.RestoreInapp(SoulzData.mainData.iap_tran_id, (bool __restoreSuccess, hive.ResultAPI __restoreResult, eInappResultType __resultType) =>
                    {
                        if (__restoreSuccess == false &&
                            __restoreResult.errorCode != hive.ResultAPI.ErrorCode.NOT_OWNED &&
                            __restoreResult.errorCode != hive.ResultAPI.ErrorCode.RESPONSE_FAIL)
                        {
                            UIManager.Instance.LogSystemMsg(Util.Format("{0} {1}", TableUtil.GetString(eStringID.INAPP_RESTORE_FAIL), NewHiveManager.ErrorCodeToString(__restoreResult.errorCode)));
                        }
                    });
                }
            });
        }

        // 첫 로비 진입시 알림 허용
        if (Application.isMobilePlatform && PlayerPrefsManager.GetLobbyEnterCount() <= 0)
        {
            // Applies on mobile while no lobby entry has been counted; the count is only increased
            // at the very end of this coroutine.
            PlayerPrefsManager.Option.SetNotification_Game(true);
            NewHiveManager.Instance.SetRemotePush(true, false, null);
        }

        // 프로모션 배너와 소식 출력
        if (Application.isMobilePlatform && SoulzData.hiveData.wasShownNotice == false && TutorialManager.Instance.IsClearTutorial_FirstBattle())
        {
            // Banner and news are shown one after the other, each awaited by polling a flag set in
            // its callback, with half a second between them; wasShownNotice is set only after both
            // callbacks arrive.
            bool completeApi = false;
            NewHiveManager.Instance.ShowPromotionBanner(false, () =>
            {
                completeApi = true;
            });
            while (completeApi == false)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.5f);
            completeApi = false;
            NewHiveManager.Instance.ShowPromotionNews(false, (bool __successPromotionNews) =>
            {
                completeApi = true;
            });
            while (completeApi == false)
            {
                yield return null;
            }

            SoulzData.hiveData.wasShownNotice = true;
        }

        #region 카메라 정상화
        // Seconds to wait after starting the initial camera move: zero for the immediate Zone1
        // setup, m_directionTime for an animated move.
        float last_zooming_time = 0.0f;

        // True when the CurrentQuest menu is locked; on the first lobby entry this chooses an
        // immediate Zone1 setup (locked) or an animated move to Zone2 (unlocked).
        bool last_clear_tutorial_zone2 = ContentsManager.Instance.IsLocked(eTitleMenuID.CurrentQuest);

        // 카메라 기본지역 처리. 현재 존에 맞게 카메라를 보낸다.
        UIManager.Instance.HideUI_N<UILobbyZoneMenu>();
        // Zone1 is set directly and finished with OnEndSetCameraZone instead of SetCameraZone
        // because the camera already starts there and needs no clip. On later entries the zone
        // saved by SetCameraZone is restored, with Zone2 and Zone3 reached through their InitZone
        // options.
        if (SoulzMain.Instance.m_LobbyInited == false && last_clear_tutorial_zone2 == true)
        {
            m_currentZone = CameraZone.Zone1;
            OnEndSetCameraZone();
            UILobbyZoneMenu.ShowUIHelper();
            last_zooming_time = 0.0f;

        }
        else if (SoulzMain.Instance.m_LobbyInited == false && last_clear_tutorial_zone2 == false)
        {
            SetCameraZone(CameraZone.Zone2, CameraZoneOption.InitZone2);
            last_zooming_time = m_directionTime;
        }
        else if (SoulzMain.Instance.m_LobbyLastCameraZone == CameraZone.Zone1)
        {
            m_currentZone = CameraZone.Zone1;
            OnEndSetCameraZone();
            UILobbyZoneMenu.ShowUIHelper();
            last_zooming_time = 0.0f;
        }
        else if (SoulzMain.Instance.m_LobbyLastCameraZone == CameraZone.Zone2)
        {
            SetCameraZone(CameraZone.Zone2, CameraZoneOption.InitZone2);
            last_zooming_time = m_directionTime;
        }
        else if (SoulzMain.Instance.m_LobbyLastCameraZone == CameraZone.Zone3)
        {
            SetCameraZone(CameraZone.Zone3, CameraZoneOption.InitZone3);
            last_zooming_time = m_directionTime;
        }
        // Set after the branch so only the first entry takes the tutorial-based path.
        SoulzMain.Instance.m_LobbyInited = true;

        if (last_zooming_time > 0.0f)
        {
            yield return new WaitForSeconds(last_zooming_time);
        }
        #endregion

        // Bottom and quick menus appear, and input is unblocked, only after the camera move's wait
        // has passed.
        UILobbyBottomPanel.ShowUIHelper(false);
        UIQMenuPanel.ShowUIHelper();
        m_initOnceProcessing = false;

        // 메일 리스트
        if (AliveManager.Instance.GetState() == eAliveState.AliveNormal)
        {
            // The mail list is requested without waiting; a non-empty successful reply sets the
            // mail notify and refreshes the UI whenever it arrives.
            Net.Instance.MailList((bool __success) =>
            {
                if (__success == true && SoulzData.mail_list.Count > 0)
                {
                    NotifyManager.Instance.SetNotify(eNotifyType.Mail);
                    UIManager.Instance.ManagedRefresh();
                }
            });
        }

        // 복귀 보상
        if (AliveManager.Instance.GetState() == eAliveState.AliveNormal)
        {
            // The return reward request is awaited before continuing, although its result is not
            // used here.
            bool isComplete = false;
            Net.Instance.GetReturnRewardData((bool __success, Net.ReturnReward __return_reward) =>
            {
                isComplete = true;
            });
            while (isComplete == false)
            {
                yield return null;
            }
        }

        #region 로비튜토리얼

        // Whether a lobby tutorial started; when true, the last-battle lookup, the rejoin prompt
        // and the start-option popups below are all skipped.
        bool is_tutorial_playing = TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.Lobby);
        #endregion

        #region 재시작했으면 바로 다음 크리쳐 배틀로 반영

        bool is_last_battle_result = false;
        if (is_tutorial_playing == false &&
            BattleNet.Instance.m_needLastCid)
        {
            // The flag is cleared before the request so the lookup runs once per need; a
            // successful reply stores last_cid, which the rejoin prompt below reads, so this must
            // finish first.
            BattleNet.Instance.m_needLastCid = false;
            is_last_battle_result = false;
            Net.Instance.GetLastCID(
                (bool __success, Net.GetLastCidAck __ack) =>
                {
                    is_last_battle_result = true;
                    if (__success)
                    {
                        SoulzData.mainData.t_user.last_cid = __ack.last_cid;
                    }
                });
            while (is_last_battle_result == false)
            {
                yield return null;
            }
        }

        #endregion

        #region 일본 클랜 멤버 초기화

        // The clan info update runs and is awaited only when a clan invite uid is set.
        if (SoulzData.mainData.t_user.invite_clan_uid > 0)
        {
            bool is_clan_change_info = false;
            Net.Instance.ClanChangeInfo(true, () =>
            {
                is_clan_change_info = true;
            });
            while (is_clan_change_info == false)
            {
                yield return null;
            }
        }
        #endregion

        #region 로비 진임시 재접메시지 처리
        // Set when the player chooses to rejoin the unfinished battle; it suppresses the review,
        // start-option and event popups below.
        bool connectBattleRelogin = false;
        if (is_tutorial_playing == false && string.IsNullOrEmpty(SoulzData.mainData.t_user.last_cid) == false)
        {
            bool is_complete = false;
            // An unfinished battle id asks Yes or No: Yes reconnects to that battle, No gives it
            // up; the coroutine waits for either answer.
            string confirm_msg = TableUtil.GetString(1200000001);
            UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, confirm_msg,
                (ePopUpAskResult __ask_result) =>
                {
                    if (__ask_result == ePopUpAskResult.Yes)
                    {
                        BattleNet.Instance.ConnectBattleReLogin();
                        connectBattleRelogin = true;
                    }
                    else
                    {
                        Net.Instance.GiveUpLastBattle();
                    }
                    is_complete = true;
                },
                default(UIPopUp_AskPanel_General.eOption));
            while (is_complete == false)
            {
                yield return null;
            }
        }
        #endregion

        bool isShowRateLink = false;
        if (connectBattleRelogin == false && is_tutorial_playing == false)
        {
            // The review popup is tried at most once per m_lobbyStartShowRateLink request, since
            // the flag is cleared either way, and the coroutine then polls every 0.1 seconds until
            // the popup closes.
            isShowRateLink = false;
            // 리뷰 처리
            if (SoulzMain.Instance.m_lobbyStartShowRateLink)
            {
                isShowRateLink = UIManager.Instance.TryPopUp_AskPanel_RateLink();
            }
            SoulzMain.Instance.m_lobbyStartShowRateLink = false;

            while (isShowRateLink && UIManager.Instance.IsActiveUI<UIPopUp_AskPanel_RateLink>())
                yield return new WaitForSeconds(0.1f);

            // 이벤트팝업은 LobbyStartOption을 실행한 뒤에 처리해야만 이후의 ActiveUI체크에서 옳은 값이 탐지된다
            bool isShowQuickBattle = SoulzMain.Instance.m_LobbyStartOption == eLobbyStartOption.ShowDeckPanel;
            // ShowDeckPanel with friend info opens the friend battle deck panel for that friend;
            // without the info the Battle shortcut is used.
            if (isShowQuickBattle && SoulzMain.Instance.lobbyStartDeckPanelInfo != null)
            {
                HideLobbyDefaultPanel();
                UIDeckPanel_New.ShowUIHelper(UIDeckPanel_New.eDeckOpenType.Battle_Friend,
                    SoulzMain.Instance.lobbyStartDeckPanelInfo.friend_uid,
                    SoulzMain.Instance.lobbyStartDeckPanelInfo.friend_nick,
                    SoulzMain.Instance.lobbyStartDeckPanelInfo.friend_room_name,
                    0,
                    true,
                    false,
                    () => { }
                    );
            }
            else if (isShowQuickBattle)
            {
                HideLobbyDefaultPanel();
                Shortcut(LobbyMenu.Battle);
            }
            else if (SoulzMain.Instance.m_LobbyStartOption == eLobbyStartOption.ShowFirstDeck)
            {
                TutorialStart();
            }
            else if (SoulzMain.Instance.m_LobbyStartOption == eLobbyStartOption.ShowChallengePanel)
            {
                // Both challenge options use the Challenge shortcut; OnClickZoneMenuProcess reads
                // m_LobbyStartOption to choose Challenge or Basic mode. The challenge panel has no
                // zoom clip, so that read happens inside Shortcut, before the option is reset
                // below.
                HideLobbyDefaultPanel();
                Shortcut(LobbyMenu.Challenge);
            }
            else if (SoulzMain.Instance.m_LobbyStartOption == eLobbyStartOption.ShowChallengePanel_Basic)
            {
                HideLobbyDefaultPanel();
                Shortcut(LobbyMenu.Challenge);
            }
            else
            {
                // With no start option: remaining guide quests open the guide mission tab once the
                // first battle tutorial is cleared; with every guide quest done, only the first
                // run opens the HotTime tab when any hot time is active, else DailyReward28.
                bool isShowEventPanel = false;
                if (TutorialManager.Instance.IsClearTutorial_FirstBattle() && SoulzData.RemainGuideQuest())
                {
                    // 퀘스트 보상이 남아있다면 (이벤트 UI를 오픈)
                    UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.GuideMission);
                    isShowEventPanel = true;
                }
                else if (SoulzData.RemainGuideQuest() == false)
                {
                    // 로비에 진입할 때 모두 완료한 상태 
                    if (runInitOnceUICount == 1)
                    {
                        // 타임 이벤트 처리
                        if (SoulzData.GetHotTime(DefineValue.HotTime.ANY) != null)
                        {
                            UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.HotTime);
                        }
                        else
                        {
                            UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.DailyReward28);
                        }
                        isShowEventPanel = true;
                    }
                }

                if (isShowEventPanel)
                {
                    // The coroutine then waits until UIEventPanel is active, so the checks after
                    // it see the panel as open.
                    Util.StopSafeCoroutine(this, m_waitActiveEventPanel);

                    m_waitActiveEventPanel = Util.StartSafeCoroutine(this,
                        UIManager.Instance.coWaitActiveUI<UIEventPanel>(() =>
                    {

                    }));
                    yield return m_waitActiveEventPanel;
                }
            }

            // The Hive join popup is offered only outside tutorials, for ladder_grade above 1, and
            // only when PlayerPrefs say it should be shown.
            if (TutorialManager.Instance.IsPlaying() == false)
            {
                if (SoulzData.mainData.t_user.ladder_grade > 1)
                {
                    if (PlayerPrefsManager.IsShowJoinHiveUserPopup())
                    {
                        UIPopUp_AskPanel_Hive.ShowUIHelper(null);
                    }
                }
            }
        }

        // 초기화 처리시에만 사용한다.
        SoulzMain.Instance.lobbyStartDeckPanelInfo = null;
        // Start options serve a single initialization, so they are cleared whether or not they
        // were used.
        SoulzMain.Instance.m_LobbyStartOption = eLobbyStartOption.none;

        // Unlocked-content messages are awaited before the lobby entry counter increases; a run
        // that stops earlier leaves the counter unchanged.
        yield return Util.StartSafeCoroutine(this,
            ContentsManager.Instance.coShowUnlockedContentsMessage(() =>
            {

            }));

        PlayerPrefsManager.IncLobbyEnterCount();
    }
    #endregion
    /// <summary>
    /// ui 표시 직후에 하자
    /// </summary>
    public void ShowLobbyDefaultPanelWithCurrentZone()
    {
        ShowLobbyDefaultPanel(GetCurrentZone());
    }
    public void ShowLobbyDefaultPanel(CameraZone _zone)
    {
        // The quick menu shows only when expanded; the bottom panel and the zone menu for the
        // given zone always show.
        if (m_expandQuickMenu == true)
        {
            UIQMenuPanel.ShowUIHelper();
        }
        UILobbyBottomPanel.ShowUIHelper(true);
        UIManager.Instance.ShowUI_N<UILobbyZoneMenu>(_zone);
    }

    // camera Zoom In용
    public void HideLobbyDefaultPanel()
    {
        // Callers pair this with ShowLobbyDefaultPanel, directly or through OnHideUI, once their
        // own panel closes.
        UIManager.Instance.HideUI_N<UIQMenuPanel>();
        UIManager.Instance.HideUI_N<UILobbyBottomPanel>();
        UIManager.Instance.HideUI_N<UILobbyZoneMenu>();
    }

    #region 로비 바로가기 메뉴

    public bool Shortcut(LobbyMenu _shotcutID)
    {
        // The blur texture is set even when the shortcut is then refused.
        UIManager.Instance.SetBlurTextureLobby(_shotcutID);

        // LobbyMenu is cast to eTitleMenuID, so the lock check relies on the two enums sharing
        // values.
        eTitleMenuID _id = (eTitleMenuID)_shotcutID; // 하위 활성화 메뉴는 모두 eTitleMenuID리턴하기 때문에 체크해서 필터링하기 힘들다.
        // 바로가기 가능한지 체크하고 불가능하면 불가 메시지 노출
        bool isFilteringShortcut = true;
        // Lobby is never lock-checked; a locked menu returns false without running the shortcut.
        if (_id != eTitleMenuID.Lobby)
        {
            if (ContentsManager.Instance.IsLocked(_id, isFilteringShortcut))
            {
                return false;
            }
        }

        return ShortcutProcess(_shotcutID);
    }
    private bool ShortcutProcess(LobbyMenu _shotcutID)
    {
        eTitleMenuID _id = (eTitleMenuID)_shotcutID; // 하위 활성화 메뉴는 모두 eTitleMenuID리턴하기 때문에 체크해서 필터링하기 힘들다.

        // The active UI list is reset and hidden first so the target opens over a bare lobby.
        UIManager.Instance.ResetUIActiveListAndHide();

        bool is_valid = true;
        switch (_shotcutID)
        {
            case LobbyMenu.Lobby:
                ShowLobbyDefaultPanelWithCurrentZone();
                break;
            // 1Zone
            // 기록
            case LobbyMenu.Observer:
            // 도전
            case LobbyMenu.Challenge:
            // 대전
            case LobbyMenu.Battle:
            // 아레나
            case LobbyMenu.Arena:
            // 2Zone
            // 제작소
            case LobbyMenu.Craft:
            // 훈련소
            case LobbyMenu.Train:
            // 상점
            case LobbyMenu.Market:
            case LobbyMenu.Market_Basic:
            // 신전
            case LobbyMenu.Temple:
            // 3Zone
            // 랭킹
            case LobbyMenu.Rank:
            // 친구
            case LobbyMenu.Friend:
            // 클랜
            case LobbyMenu.Clan:
                // Zone menus jump the camera to the menu's zone without animation, then open the
                // menu as a click would.
                SetCameraZoneImmediately(_shotcutID);
                break;

            // 설정
            case LobbyMenu.Option:
                UIOptionPanelNew.ShowUIHelper(UIOptionPanelNew.OptionPanelType.Account);
                break;
            // 캐쉬샵 구매
            case LobbyMenu.CashShop_Stone:
                // Cash shop entries hide the default panels and bring them back for the current
                // zone when the market panel closes.
                HideLobbyDefaultPanel();
                UIMarketPanel.ShowUIHelper(
                    eMarketMenu.Cash_Price,
                    true,
                    false,
                    true,
                    () =>
                    {
                        ShowLobbyDefaultPanelWithCurrentZone();
                    });
                break;

            case LobbyMenu.CashShop_Gold:
                HideLobbyDefaultPanel();
                UIMarketPanel.ShowUIHelper(
                    eMarketMenu.Cash_Price_Gold,
                    true,
                    false,
                    true,
                    () =>
                    {
                        ShowLobbyDefaultPanelWithCurrentZone();
                    });
                break;

            // 튜토리얼시 시작덱 선택
            case LobbyMenu.StartDeckSelect:
                UIPopUp_StartDeckSelect.ShowUIHelper(
                    (UIPopUp_StartDeckSelect.eResult __ret) =>
                    {
                        if (__ret == UIPopUp_StartDeckSelect.eResult.SelectedDeck)
                        {
                            // Only a selected deck continues to the Battle shortcut; any other
                            // result leaves the lobby as it is.
                            Shortcut(LobbyMenu.Battle);
                        }
                    });
                break;

            // 퀵메뉴
            // 영웅, 가방, 퀘스트, 우편, 덱
            case LobbyMenu.HeroCollection:
            case LobbyMenu.Inventory:
            case LobbyMenu.Quest:
            case LobbyMenu.MailBox:
            case LobbyMenu.DeckManager:
                // Quick-menu entries pass the cast id to ShowQuickMenu; an id without a case there
                // opens nothing.
                ShowQuickMenu(_id);
                break;

            // 시작하기 버튼 : 퀘스트와 통합된 튜토리얼
            case LobbyMenu.StartButton:
                TutorialStart();
                break;

            // Any menu not listed above makes the shortcut return false.
            default:
                string err = "구현되지않은 바로가기입니다. ContentsID:" + _shotcutID;
                is_valid = false;
                break;
        }

        return is_valid;
    }

    public void TryShowQuickMenu(eTitleMenuID _menu)
    {
        // Ignored during a zone move. Option always opens; every other menu opens only when the
        // Help entry is unlocked.
        if (IsChangingZone())
        {
            return;
        }

        if (_menu == eTitleMenuID.Option)
        {
            ShowQuickMenu(_menu);
        }
        else
        {
            bool isFilteringShortcut = true;
            if (ContentsManager.Instance.IsLocked(eTitleMenuID.Help, isFilteringShortcut))
            {
                return;
            }

            ShowQuickMenu(_menu);
        }
    }

    // 바로가기 UI 구동 만들기
    private void ShowQuickMenu(eTitleMenuID _menu)
    {
        // Help and the hero list restore the lobby through OnHideUI when closed, while Quest and
        // MailBox hide the default panels before opening.
        switch (_menu)
        {
            case eTitleMenuID.Option:
                UIOptionPanelNew.ShowUIHelper(UIOptionPanelNew.OptionPanelType.Account);
                break;
            case eTitleMenuID.Help:
                UIHelpPanel.ShowUIHelper(
               -1,
               true,
               false,
               () =>
               {
                   Instance.OnHideUI(typeof(UIHelpPanel));
               }
               );
                break;
            case eTitleMenuID.Deck:
                UIDeckPanel_New.ShowUIHelper_Deck(() =>
                {

                });
                break;
            case eTitleMenuID.Quest:
                Instance.HideLobbyDefaultPanel();
                UIQuestPanel.ShowUIHelper();
                break;
            case eTitleMenuID.Inventory:
                UIInventoryPanel_New.ShowUIHelper(UIInventoryPanel_New.eOpenType.Lobby, null);
                break;
            case eTitleMenuID.MailBox:
                ShowMailBox();
                break;
            case eTitleMenuID.HeroCollection:
                UIPopUp_HeroList.ShowUIHelper(
                    UIPopUp_HeroList.eGridType.HeroCollectionList,
                    eHeroSortType.HeroTier_Descending,
                    eUnion.None,

                    false, // 전투에 참여중인 히어로는 보호처리
                    true,
                    false,

                    (UIPopUp_HeroList.eResult __result) =>
                    {
                        Instance.OnHideUI(typeof(UIPopUp_HeroList));
                    }
                );
                break;
        }
    }

    private void ShowMailBox()
    {
        Instance.HideLobbyDefaultPanel();
        UIMailPanel.ShowUIHelper();
    }

    public void OnClickZoneMenu(LobbyMenu _menu)
    {
        // Maps each zone menu to its panel type, with all four union entries sharing the union
        // select popup; an unlisted menu opens nothing but still sets the blur texture after the
        // switch.
        switch (_menu)
        {
            case LobbyMenu.Observer:
                ClickZoneMenuProcess<UIObserverPanel_New>();
                break;

            case LobbyMenu.Challenge:
                ClickZoneMenuProcess<UIChallengePanel>();
                break;

            case LobbyMenu.Battle:
                ClickZoneMenuProcess<UIDeckPanel_New>();
                break;

            case LobbyMenu.Arena:
                ClickZoneMenuProcess<UIArenaPanelNew>();
                break;

            case LobbyMenu.Craft:
                ClickZoneMenuProcess<UICraftPanel_new>();
                break;

            case LobbyMenu.Train:
                ClickZoneMenuProcess<UITrainPanel_new>();
                break;

            case LobbyMenu.Market:
            case LobbyMenu.Market_Basic:
                ClickZoneMenuProcess<UIMarketPanel>();
                break;

            case LobbyMenu.Temple:
                ClickZoneMenuProcess<UITemplePanel_new>();
                break;

            case LobbyMenu.Rank:
                ClickZoneMenuProcess<UIRankPannel_renew>();
                break;

            case LobbyMenu.Friend:
                ClickZoneMenuProcess<UIFriendPanelNew2>();
                break;

            case LobbyMenu.Clan:
                ClickZoneMenuProcess<UIClanPanel>();
                break;

            case LobbyMenu.Union_1:
            case LobbyMenu.Union_2:
            case LobbyMenu.Union_3:
            case LobbyMenu.Union:
                ClickZoneMenuProcess<UIPopUp_UnionSelect>();
                break;

            default:
                break;
        }

        UIManager.Instance.SetBlurTextureLobby(_menu);
    }

    // 최초진입시 로딩 후 컨텐츠 튜토리얼이 진행되어야 할 경우에만 메소드를 재사용 한다.
    private void ClickZoneMenuProcess<T>() where T : UIBase
    {
        Type ty = typeof(T);
        // An expired item market is refreshed from the server first and the panel opens from the
        // request callback; every other panel opens at once.
        if (ty == typeof(UIMarketPanel) && SoulzData.IsExpiredMarket(eMarketID.Item))
        {
            Net.Instance.ReqUpdateShop(eMarketID.Item, false, false, 0, () =>
            {
                OnClickZoneMenuProcess<T>();
            });
        }
        else
        {
            OnClickZoneMenuProcess<T>();
        }
    }

    private void OnClickZoneMenuProcess<T>() where T : UIBase
    {
        Type ty = typeof(T);
        // When CameraZoomIn runs the handler at once, the panel opens before HideLobbyDefaultPanel
        // below hides the default panels.
        Instance.CameraZoomIn<T>(() =>
        {
            if (ty == typeof(UIArenaPanelNew))
            {
                // Arena: a ticket with a ready deck opens the deck start popup, a ticket with some
                // picked cards resumes picking, and anything else opens the arena panel.
                if (SoulzData.HasArenaTicket() && SoulzData.IsReadyArenaDeck())
                {
                    UIPopUp_DeckStartNew.ShowUIHelper();
                }
                else if (SoulzData.HasArenaTicket() && SoulzData.GetArenaDeckCardList().Count > 0)
                {
                    UIPopUp_PickCardsNew.ShowUIHelper();
                }
                else
                {
                    UIArenaPanelNew.ShowUIHelper();
                }
            }
            else if (ty == typeof(UIDeckPanel_New))
            {
                UIDeckPanel_New.ShowUIHelper_Battle(() =>
                {

                });
            }
            else if (ty == typeof(UICraftPanel_new))
            {
                UICraftPanel_new.ShowUIHelper();
            }
            else if (ty == typeof(UITrainPanel_new))
            {
                UITrainPanel_new.ShowUIHelper();
            }
            else if (ty == typeof(UIMarketPanel))
            {
                UIMarketPanel.ShowUIHelper();
            }
            else if (ty == typeof(UITemplePanel_new))
            {
                UITemplePanel_new.ShowUIHelper();
            }
            else if (ty == typeof(UIFriendPanelNew2))
            {
                UIFriendPanelNew2.ShowUIHelper();
            }
            else if (ty == typeof(UIRankPannel_renew))
            {
                UIRankPannel_renew.ShowUIHelper();
            }
            else if (ty == typeof(UIObserverPanel_New))
            {
                UIObserverPanel_New.ShowUIHelper();
            }
            else if (ty == typeof(UIChallengePanel))
            {
                // The start option picks Challenge or Basic and is then cleared; a playing
                // challenge shortcut processor overrides it with its own mode and is stopped.
                // Closing the panel restores the lobby and checks lobby tutorials again.
                eSingleModeType single_mode_type = eSingleModeType.None;
                if (SoulzMain.Instance.m_LobbyStartOption == eLobbyStartOption.ShowChallengePanel)
                {
                    single_mode_type = eSingleModeType.Challenge;
                }
                else if (SoulzMain.Instance.m_LobbyStartOption == eLobbyStartOption.ShowChallengePanel_Basic)
                {
                    single_mode_type = eSingleModeType.Basic;
                }
                else
                {
                    single_mode_type = eSingleModeType.None;
                }

                SoulzMain.Instance.m_LobbyStartOption = eLobbyStartOption.none;
                if (shortcutProcesserChallenge.IsPlaying())
                {
                    single_mode_type = shortcutProcesserChallenge.GetMode();
                    shortcutProcesserChallenge.Stop();
                }

                UIChallengePanel.ShowUIHelper(single_mode_type, () =>
                    {
                        OnHideUI(typeof(UIChallengePanel));

                        TutorialManager.Instance.CheckTutorialExcute(eTutorialActivateLocation.Lobby);
                    });
            }
            else if (ty == typeof(UIClanPanel))
            {
                UIClanPanel.ShowUIHelper();
            }
            else if (ty == typeof(UIPopUp_UnionSelect))
            {
                UIPopUp_UnionSelect.ShowUIHelper();
            }
            else
            {
                // Types without a dedicated case open through UIManager's generic show.
                UIManager.Instance.ShowUI_N<T>();
            }
        });
        HideLobbyDefaultPanel();
    }

    public void OnHideUI(UIBase _uibase)
    {
        // Both overloads restore the default panels for the current zone and reverse the zoom clip
        // for the closing panel type.
        OnHideUI(_uibase.GetType());
    }
    /// <summary>
    /// 각종 UI 닫히면 카메라 원래 위치 복기 처리
    /// </summary>
    /// <param name="_ty"></param>
    public void OnHideUI(System.Type _ty)
    {
        ShowLobbyDefaultPanelWithCurrentZone();
        CameraZoomOut(_ty);
    }

    /// <summary>
    /// 덱매니저 패널 닫힐 때
    /// </summary>
    public void OnHide_UIDeckPanel()
    {
        ShowLobbyDefaultPanelWithCurrentZone();
        CameraZoomOut(typeof(UIDeckPanel_New));
    }
    /// <summary>
    /// 친구 패널 닫힐 때
    /// </summary>
    public void OnHide_UIFriendPanel()
    {
        ShowLobbyDefaultPanelWithCurrentZone();
        CameraZoomOut(typeof(UIFriendPanelNew2));
    }


    /// <summary>
    /// 아레나 판넬 및 팝업들 닫힐 때
    /// </summary>
    public void OnHide_UIArenaPanel(bool _activeLobbyDefault, eArenaPanelCloseOption _close_option)
    {
        // The default panels and zoom-out are restored only when requested; the close option can
        // then reopen the pick-cards popup or the arena panel.
        if (_activeLobbyDefault)
        {
            ShowLobbyDefaultPanelWithCurrentZone();
            CameraZoomOut(typeof(UIArenaPanelNew));
        }

        if (_close_option == eArenaPanelCloseOption.Popup_PickCardsNew)
        {
            UIPopUp_PickCardsNew.ShowUIHelper();
        }
        else if (_close_option == eArenaPanelCloseOption.Popup_ArenaPanelNew)
        {
            UIArenaPanelNew.ShowUIHelper();
        }
    }

    #endregion

    #region 카메라 연출 모듈

    private void PlayCameraAnimation(eLobbyCameraAni _aniName, out float _aniTime, bool _setImmediatelyEndPos)
    {
        // -1 means nothing could be played: there is no Animation component or no clip with that
        // name.
        _aniTime = -1.0f;

        if (m_camAni == null)
        {
            return;
        }

        // 연출 길이 구하기
        AnimationState state = m_camAni[_aniName.ToString()];
        if (state == null)
        {
            CLog.Error("애니메이션 이름이 존재하지 않음 " + _aniName.ToString());
            return;
        }

        state.speed = 1.0f;

        // Immediate mode jumps to the clip end and uses Play, otherwise it cross-fades. The
        // reported time is what remains: a 1.5-second clip at time 0 gives 1.5, an immediate jump
        // gives 0, and it never goes below zero.
        if (_setImmediatelyEndPos)
        {
            state.time = state.length;
        }

        _aniTime = state.length - state.time;
        _aniTime = Mathf.Max(0.0f, _aniTime);

        if (_setImmediatelyEndPos)
        {
            m_camAni.Play(_aniName.ToString());
        }
        else
        {
            m_camAni.CrossFade(_aniName.ToString());
        }
    }
    private void PlayReverseCameraAnimation(eLobbyCameraAni _aniName, bool _setImmediatelyEndPos)
    {
        // Reverse playback goes through Util.PlayReverse and reports no remaining time.
        Util.PlayReverse(m_camAni, _aniName.ToString(), _setImmediatelyEndPos);
    }

    #endregion

    public CameraZone GetCurrentZone()
    {
        return m_currentZone;
    }

    // 로비에서의 대전
    public void OnQuickBattle()
    {
        // The zone is captured now so every exit path restores the panels for the zone the battle
        // started from.
        var zone = m_currentZone;
        // Uses the deck stored at the saved deck index.
        Net.DeckData deck_data = SoulzData.GetAllDeck()[PlayerPrefsManager.GetDeckIndex()];

        HideLobbyDefaultPanel();
        Net.Instance.ReqBattle(deck_data.uid, BattleNetMode.battle, 0, (bool _result, ulong _deck_uid, Net.AckBase _ack) =>
        {
            if (_result)
            {
                // Cancelling the wait sends a logout, disconnects and restores the lobby panels; a
                // connect error or a failed battle request hides the wait panel and restores them
                // too.
                UIBattleWaitPanel.ShowUIHelper(BattleNetMode.battle, () =>
                {
                // 대전 대기중 취소 버튼 처리
                BattleNet.Instance.Send(BattleNetPacketSend.BattleLogout);
                    BattleNet.Instance.Disconnect();

                    ShowLobbyDefaultPanel(zone);
                });
                BattleNet.Instance.ConnectBattle(_deck_uid, 0, false, (int _server_error_code) =>
                {
                    UIBattleWaitPanel.HideUIHelper();
                    ShowLobbyDefaultPanel(zone);
                });
            }
            else
            {
                UIBattleWaitPanel.HideUIHelper();
                ShowLobbyDefaultPanel(zone);
            }
        });
    }

    // 달려 있는 메뉴
    public void OnLeft(bool _Immediately)
    {
        // Zone changes are refused while zoomed in. Left steps Zone1 to Zone3, Zone3 to Zone2 and
        // Zone2 to Zone1.
        if (m_cameraZoomState == CameraZoomState.Zoom_In)
            return;

        CameraZoneOption cameraOption = CameraZoneOption.None;
        if (_Immediately)
            cameraOption = CameraZoneOption.None;
        else
            cameraOption = CameraZoneOption.Immediately;

        if (m_currentZone == CameraZone.Zone1)
        {
            SetCameraZone(CameraZone.Zone3, cameraOption);
        }
        else if (m_currentZone == CameraZone.Zone2)
        {
            SetCameraZone(CameraZone.Zone1, cameraOption);
        }
        else if (m_currentZone == CameraZone.Zone3)
        {
            SetCameraZone(CameraZone.Zone2, cameraOption);
        }
    }

    public void OnRight(bool _Immediately)
    {
        // Right steps Zone1 to Zone2, Zone2 to Zone3 and Zone3 to Zone1, the reverse cycle of
        // OnLeft.
        if (m_cameraZoomState == CameraZoomState.Zoom_In)
            return;

        CameraZoneOption cameraOption = CameraZoneOption.None;
        if (_Immediately)
            cameraOption = CameraZoneOption.None;
        else
            cameraOption = CameraZoneOption.Immediately;

        if (m_currentZone == CameraZone.Zone1)
        {
            SetCameraZone(CameraZone.Zone2, cameraOption);
        }
        else if (m_currentZone == CameraZone.Zone2)
        {
            SetCameraZone(CameraZone.Zone3, cameraOption);
        }
        else if (m_currentZone == CameraZone.Zone3)
        {
            SetCameraZone(CameraZone.Zone1, cameraOption);
        }
    }
    private void InitOnceUIExeceptionResolve()
    {
        // Only lifts the input block; initialization is not restarted.
        m_initOnceProcessing = false;
    }
    void Update()
    {
        // If coInitOnceUI threw, input is unblocked once; the resolved flag stops this from
        // repeating each frame.
        if (m_InitOnceUICoroutine != null && m_InitOnceUIExeceptionResolved == false)
        {
            if (m_InitOnceUICoroutine.ThrewException)
            {
                m_InitOnceUIExeceptionResolved = true;
                this.InitOnceUIExeceptionResolve();
            }
        }

        // Nothing below runs outside the lobby scene or during a scene change.
        if (SoulzMain.GetActiveScene() != SceneName.lobby)
        {
            return;
        }
        if (SoulzMain.IsChangingScene())
        {
            return;
        }
        // UI
        if (m_uiQMenuPanel == null)
        {
            m_uiQMenuPanel = UIManager.Instance.GetUI_N<UIQMenuPanel>();
        }
        if (m_uiBottomPanel == null)
        {
            m_uiBottomPanel = UIManager.Instance.GetUI_N<UILobbyBottomPanel>();
        }
        // While the quick menu is visible, a red dot at normal scale on the bottom panel's quick
        // menu button is set to its other scale.
        if (m_uiQMenuPanel != null && m_uiBottomPanel != null)
        {
            if (m_uiBottomPanel.IsNormalScale_QuickMenuBtn_RedDot() && m_uiQMenuPanel.gameObject.activeInHierarchy)
            {
                m_uiBottomPanel.SetScale_QuickMenuBtn_RedDot(false);
            }
        }

        // Hive message counts are polled every 60 seconds; since the last time starts at zero, the
        // first poll happens once Time.time passes 60.
        float elapsed = Time.time - m_lastUpdateHiveDataTime;
        if (elapsed > 60.0f)
        {
            UpdateHiveDataProcess();
        }

        InputProcess();
    }

    public LobbyArrowManager GetArrowManager()
    {
        return m_lobbyArrowManager;
    }

    // 미확인 메일,보상 처리
    private float m_lastUpdateHiveDataTime = 0.0f;
    public void UpdateHiveDataProcess()
    {
        // The time is stamped before the request so Update waits a full minute before asking
        // again.
        m_lastUpdateHiveDataTime = Time.time;

        NewHiveManager.Instance.GetNewMessageCount();
    }

    // 마우스 입력 업데이트 처리
    #region 마우스 입력 업데이트

    public bool EnableInput()
    {
        // Input is off when the main app blocks it or while lobby initialization runs.
        if (SoulzMain.Instance.EnableInput() == false)
        {
            return false;
        }
        if (m_initOnceProcessing)
        {
            return false;
        }

        return true;
    }

    private void InputProcess()
    {
        // Tutorial path: reacts to a pointer release while a tutorial clip with a touch command
        // plays and no loading panel is up. A touch that passes the check advances the clip when
        // the command is the special button command, or when the clip has no web event name.
        TBL.TutorialTable.Tutorial _clip = TutorialManager.Instance.GetCurrentClip();
        if (TutorialManager.Instance.IsPlaying() &&
            _clip != null &&
            TutorialManager.Instance.HasTouchCommand() &&
            Util.GetPointUp() &&
            UIManager.Instance.IsActiveUI<UILoadingPanel>() == false &&
            EnableInput()
            )
        {
            bool isWebEvent = string.IsNullOrEmpty(_clip.WebEventName) == false;

            // 튜토리얼 전용 커맨드
            bool isSpecialButtonCommand = Util.EqualIgnoreCase(_clip.TouchCommand_Key, eTutorialTouchCommand.button_IgnoreActiveBlock_IgnoreWebEvent.ToString());

            bool isSuccessTouch = TutorialManager.Instance.CheckSuccessTouchCommand(Util.GetPointPosition());
            if (isSuccessTouch && isSpecialButtonCommand /* 끝날때까지 전용 버튼 */ )
            {
                TutorialManager.Instance.PlayNextClip();
            }
            else
            if (isSuccessTouch && isWebEvent == false /* 터치하면 넘어가는 부분만 */ )
            {
                TutorialManager.Instance.PlayNextClip();
            }
        }
        // 일반적인 상태
        else if (Util.GetPointDown() && EnableInput())
        {
            // Normal path on press: with the zone menu shown, a press hitting no UI and no
            // zone-menu collider tests the lobby colliders (first hit wins) and hands drag and tap
            // to UILobbyZoneMenu. A press on a zone-menu collider, or any press while the zone
            // menu is hidden, goes to this class's handlers when no UI is hit.
            bool hasCollision = UIManager.Instance.CheckCollision();
            Vector2 point = Util.GetPointPosition();

            LobbyMenu zone_menu;
            if (hasCollision == false &&
                UIManager.Instance.IsActiveUI<UILobbyZoneMenu>() &&
                PickZoneMenuWithWorldCamera(point, out zone_menu) == false)
            {
                foreach (var pair in m_lobbyColliders)
                {
                    Ray ray = SoulzMain.Instance.GetWorldCamera().ScreenPointToRay(point);
                    RaycastHit hit;
                    if (pair.Value.Raycast(ray, out hit, float.MaxValue))
                    {
                        OnClick_LobbyCollider(pair.Key);
                        break;
                    }
                }
                // UILobbyZoneMenu 쪽에서 이벤트를 받기 위함
                Util.StartSafeCoroutine(this,
                    Util.DragOrTapEvent(
                        m_UILobbyZoneMenu.OnPointerDown,
                        m_UILobbyZoneMenu.OnTap,
                        m_UILobbyZoneMenu.OnBeginDrag,
                        m_UILobbyZoneMenu.OnDrag,
                        null));
            }
            else
            if (CheckCollisionUI() == false)
            {
                Util.StartSafeCoroutine(this,
                    Util.DragOrTapEvent(
                        OnPointDown,
                        OnTap,
                        OnDragBegin,
                        OnDrag,
                        OnDragEnd));
            }
        }
    }

    private void OnPointDown(Vector2 _point)
    {

    }

    private void OnTap(Vector2 _point)
    {
        // UI collision is checked again at tap time because UI may have appeared after the press.
        if (CheckCollisionUI())
        {
            return;
        }
        OnTapProcess(_point);
    }

    public void OnTapProcess(Vector2 _point)
    {
        // A tap on a soul stone is consumed first; otherwise the zone-menu collider hit, if any,
        // opens its menu.
        if (SoulzMain.Instance.GetWorldCamera() == null)
        {
            return;
        }

        if (m_lobbyGenObjManager == null)
        {
            return;
        }

        if (m_lobbyGenObjManager.TapSoulStone(_point))
        {
            return;
        }

        LobbyMenu _pickZoneMenu;
        var _isPick = PickZoneMenuWithWorldCamera(_point, out _pickZoneMenu);

        // 로비 존 메인 메뉴 입력 처리
        if (_isPick)
        {
            OnClickZoneMenu(_pickZoneMenu);
        }
    }

    private bool PickZoneMenuWithWorldCamera(Vector2 _point, out LobbyMenu _pickZoneMenu)
    {
        // Returns false with None when there is no world camera or no collider is hit; otherwise
        // the first hit in the dictionary's enumeration order wins.
        _pickZoneMenu = LobbyMenu.None;
        Camera pickCamera = SoulzMain.Instance.GetWorldCamera();
        if (pickCamera == null)
        {
            return false;
        }
        bool _isPick = false;
        foreach (KeyValuePair<LobbyMenu, Collider> kvp in m_zoneMenus)
        {
            Ray ray = pickCamera.ScreenPointToRay(_point);
            RaycastHit hit;
            if (kvp.Value.Raycast(ray, out hit, float.MaxValue))
            {
                _isPick = true;
                _pickZoneMenu = kvp.Key;
                break;
            }
        }
        return _isPick;
    }

    private void OnDragBegin(Vector2 _point)
    {

    }
    private void OnDrag(Vector2 _point)
    {

    }
    private void OnDragEnd(Vector2 _point)
    {

    }

    private bool CheckCollisionUI()
    {
        if (UIManager.Instance.CheckCollision() == true)
        {
            return true;
        }

        return false;
    }

    public void SetShotcutToZone(CameraZone _zone)
    {
        // Starts an animated move only when the zone differs; the same zone does nothing.
        if (m_currentZone != _zone)
        {
            SetCameraZone(_zone, CameraZoneOption.None);
        }
    }

    #endregion

    #region 카메라 존 제어 모듈

    /// <summary>
    /// 카메라 존 훙려있지 않을 때.
    /// 바로 옮길 때
    /// </summary>
    /// <param name="_menu"></param>
    private void SetCameraZoneImmediately(LobbyMenu _menu)
    {
        // 현재 카메라 시점과 바로가기 메뉴가 속하는 존과 동일하지 않으면 카메라 시점 변경 처리
        CameraZoneOption option = CameraZoneOption.Immediately;

        // Finds the zone list that contains the menu and jumps there without animation; a menu in
        // none of the lists keeps the current zone. The menu opens afterwards in either case.
        if (m_ZoneType_1.Contains(_menu))
        {
            SetCameraZone(CameraZone.Zone1, option);
        }
        else if (m_ZoneType_2.Contains(_menu))
        {
            SetCameraZone(CameraZone.Zone2, option);
        }
        else if (m_ZoneType_3.Contains(_menu))
        {
            SetCameraZone(CameraZone.Zone3, option);
        }

        OnClickZoneMenu(_menu);
    }

    /// <summary>
    /// 카메라 존 변경
    /// </summary>
    /// <param name="_zone"></param>
    /// <param name="_option"></param>
    private void SetCameraZone(CameraZone _zone, CameraZoneOption _option = CameraZoneOption.None)
    {
        // The zone menu hides for the move and reappears in OnEndSetCameraZone.
        UIManager.Instance.HideUI_N<UILobbyZoneMenu>();

        m_IsChangingZone = true;

        #region Effect

        //Zone을 먼저 바꿔서 효과 처리하자
        m_preZone = m_currentZone;
        // Zone fields change before the clip so clip choice and color blend can read both; the
        // target zone's roots turn on now while the old zone's stay on until the move ends.
        m_currentZone = _zone;

        SoulzMain.Instance.m_LobbyLastCameraZone = m_currentZone;

        switch (m_currentZone)
        {
            case CameraZone.Zone1:
                m_zoneEffect01.SetActive(true);
                m_zoneObject01.SetActive(true);
                break;
            case CameraZone.Zone2:
                m_zoneEffect02.SetActive(true);
                m_zoneObject02.SetActive(true);
                break;
            case CameraZone.Zone3:
                m_zoneEffect03.SetActive(true);
                m_zoneObject03.SetActive(true);
                break;
        }

        #endregion

        #region 연출모듈

        // Option Level Zone2에 있다면 Zone2로 이동 연출
        eLobbyCameraAni _aniName = eLobbyCameraAni.None;

        // 애니메이션 Play 방향 체크
        bool _playReverse = false;

        // Forward clips cover Zone1 to 2, 2 to 3 and 3 to 1; the opposite moves play the same clip
        // backwards, e.g. Zone2 to Zone1 plays 01to02 reversed. InitZone2 plays 01to02 forward and
        // InitZone3 plays 03to01 reversed, both starting from Zone1. A move to the same zone
        // matches no pair and plays nothing.
        if (_option == CameraZoneOption.InitZone2)
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation01to02;
        }
        else if (_option == CameraZoneOption.InitZone3)
        {
            // Play 방향 역방향 처리
            _playReverse = true;

            _aniName = eLobbyCameraAni.LobbyCamera_Animation03to01;
        }
        else if (m_preZone == CameraZone.Zone1 && m_currentZone == CameraZone.Zone2)
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation01to02;
        }
        else if (m_preZone == CameraZone.Zone2 && m_currentZone == CameraZone.Zone3)
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation02to03;
        }
        else if (m_preZone == CameraZone.Zone3 && m_currentZone == CameraZone.Zone1)
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation03to01;
        }
        else
        {
            _playReverse = true;
            if (m_preZone == CameraZone.Zone2 && m_currentZone == CameraZone.Zone1)
            {
                _aniName = eLobbyCameraAni.LobbyCamera_Animation01to02;
            }
            else if (m_preZone == CameraZone.Zone3 && m_currentZone == CameraZone.Zone2)
            {
                _aniName = eLobbyCameraAni.LobbyCamera_Animation02to03;
            }
            else if (m_preZone == CameraZone.Zone1 && m_currentZone == CameraZone.Zone3)
            {
                _aniName = eLobbyCameraAni.LobbyCamera_Animation03to01;
            }
        }

        // 애니메이션 처리
        if (_aniName != eLobbyCameraAni.None)
        {
            // Immediately jumps either direction to the clip's end; every other option plays it
            // over time.
            if (_playReverse)
            {
                // 바로 이동: 시간이 완전 제로함(성능 우선시)
                if (_option == CameraZoneOption.Immediately)
                {
                    PlayReverseCameraAnimation(_aniName, true);
                }
                else
                {
                    PlayReverseCameraAnimation(_aniName, false);
                }
            }
            else
            {
                float _aniTime;
                // 바로 이동: 시간이 완전 제로함(성능 우선시)
                if (_option == CameraZoneOption.Immediately)
                {
                    PlayCameraAnimation(_aniName, out _aniTime, true);
                }
                else
                {
                    PlayCameraAnimation(_aniName, out _aniTime, false);
                }
            }
        }

        #endregion

        // 바로 이동: 시간이 완전 제로함(성능 우선시)
        if (_option == CameraZoneOption.Immediately)
        {
            // Immediate moves finish at once; otherwise the end runs after m_directionTime,
            // replacing any pending end, while an iTween drives directionUpdate from 0 to 1 over
            // the same time.
            OnEndSetCameraZone();
        }
        else
        {
            this.WaitCoroutineUnique(ref m_cameraCoroutine, m_directionTime, OnEndSetCameraZone);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1.0f, "time", m_directionTime, "onupdate", "directionUpdate"));
        }
    }

    private void OnEndSetCameraZone()
    {
        // Settles sky and cloud on the target zone's color, indexing SkyboxColor by the zone's
        // integer value.
        if (skyboxMtl != null)
        {
            skyboxMtl.SetColor("_Color", SkyboxColor[(int)m_currentZone]);
        }
        if (cloudMtl != null)
        {
            cloudMtl.SetColor("_Color", SkyboxColor[(int)m_currentZone]);
        }

        UIManager.Instance.SetBlurTextureZone(m_currentZone);

        // When the zone roots exist, the dragon moves to the current zone and the other two zones'
        // effects and objects are turned off, leaving only the current zone active.
        bool isLoadedEffect = m_zoneEffect01 != null || m_zoneEffect02 != null || m_zoneEffect03 != null;
        if (isLoadedEffect)
        {
            if (m_dragon != null)
            {
                m_dragon.SetZone(m_currentZone);
            }
            switch (m_currentZone)
            {
                case CameraZone.Zone1:
                    m_zoneEffect02.SetActive(false);
                    m_zoneEffect03.SetActive(false);

                    m_zoneObject02.SetActive(false);
                    m_zoneObject03.SetActive(false);
                    break;
                case CameraZone.Zone2:
                    m_zoneEffect01.SetActive(false);
                    m_zoneEffect03.SetActive(false);

                    m_zoneObject01.SetActive(false);
                    m_zoneObject03.SetActive(false);
                    break;
                case CameraZone.Zone3:
                    m_zoneEffect01.SetActive(false);
                    m_zoneEffect02.SetActive(false);
                    m_zoneObject01.SetActive(false);
                    m_zoneObject02.SetActive(false);
                    break;
            }
        }

        // Shows the zone menu for the new zone and ends the move, so TryShowQuickMenu works again.
        UIManager.Instance.ShowUI_N<UILobbyZoneMenu>(m_currentZone);
        m_IsChangingZone = false;
    }

    void directionUpdate(float value)
    {
        // Called by iTween with a value from 0 to 1; sky, cloud and fog blend from the previous
        // zone's colors to the new zone's, so at 0.5 each sits halfway between its two entries.
        int preZone = (int)m_preZone;
        int next = (int)m_currentZone;
        if (skyboxMtl != null)
        {
            skyboxMtl.SetColor("_Color", Color.Lerp(SkyboxColor[preZone], SkyboxColor[next], value));
        }
        if (cloudMtl != null)
        {
            cloudMtl.SetColor("_Color", Color.Lerp(SkyboxColor[preZone], SkyboxColor[next], value));
        }
        RenderSettings.fogColor = Color.Lerp(FogColor[preZone], FogColor[next], value);
    }

    #endregion

    private eLobbyCameraAni GetZoomAniFromType(Type _ty, CameraZoomState _zoomState)
    {
        // Market, craft, train and temple panels have zoom clips; every other type, including
        // challenge, arena and deck panels, gets None, which makes CameraZoomIn run its handler at
        // once and CameraZoomOut skip the reverse.
        eLobbyCameraAni _aniName = eLobbyCameraAni.None;
        if (_ty == typeof(UICraftPanel_new))
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation02toCraft;
        }
        else if (_ty == typeof(UITrainPanel_new))
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation02toTrain;
        }
        else if (_ty == typeof(UIMarketPanel))
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation02toMarket;
        }
        else if (_ty == typeof(UITemplePanel_new))
        {
            _aniName = eLobbyCameraAni.LobbyCamera_Animation02toTemple;
        }
        else if (_ty == typeof(UIChallengePanel) ||
            (_ty == typeof(UIDeckPanel_New) && _zoomState == CameraZoomState.Zoom_Out) ||
            (_ty == typeof(UIArenaPanelNew)) ||
            (_ty == typeof(UIPopUp_DeckStartNew)))
        {
            _aniName = eLobbyCameraAni.None;
        }
        return _aniName;
    }

    public void CameraZoomIn<T>(System.Action _complete_handler) where T : UIBase
    {
        // The clip is chosen from the state before it switches to Zoom_In. A clip jumps straight
        // to its end, so the remaining time handed to the delayed handler is zero.
        eLobbyCameraAni _aniName = GetZoomAniFromType(typeof(T), m_cameraZoomState);
        m_cameraZoomState = CameraZoomState.Zoom_In;

        if (_aniName == eLobbyCameraAni.None)
        {
            _complete_handler();
        }
        else
        {
            float aniTimes = -1.0f;
            PlayCameraAnimation(_aniName, out aniTimes, true);
            if (m_UseCameraZoomInOut == false)
            {
                _complete_handler();
            }
            else
            {
                this.WaitCoroutineUnique(ref m_zoominEndCoroutine, aniTimes, () =>
                {
                    _complete_handler();
                });
            }
        }
    }

    /// <summary>
    /// 카메라 줌 아웃 처리
    /// </summary>
    /// <param name="popup"></param>
    public void CameraZoomOut(UIBase popup)
    {
        CameraZoomOut(popup.GetType());
    }

    public void CameraZoomOut(Type _ty)
    {
        // Reverses the panel's clip back to its start at once and returns the blur texture to the
        // current zone.
        eLobbyCameraAni _aniName = GetZoomAniFromType(_ty, m_cameraZoomState);

        m_cameraZoomState = CameraZoomState.Zoom_Out;

        if (_aniName != eLobbyCameraAni.None)
        {
            PlayReverseCameraAnimation(_aniName, true);
        }
        UIManager.Instance.SetBlurTextureZone(m_currentZone);
    }

    public static void GetLobbyTrainWorldTrans(eTrainSlotNumber _slot_number,
            out Vector3 _pos, out Vector3 _scale, out Quaternion _rot)
    {
        // Defaults stay when the LobbyObjectPos prefab or the train_slot child is missing; the
        // child name uses the slot's integer value.
        _pos = Vector3.zero;
        _scale = Vector3.one;
        _rot = Quaternion.identity;

        GameObject pos_root = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "LobbyObjectPos");
        if (pos_root == null)
        {
            CLog.Error("prefab.WorldObject.LobbyObjectPos 찾을 수 없음");
            return;
        }
        Transform pos_trans = pos_root.transform.FindChild<Transform>("train_slot_" + (int)_slot_number);
        if (pos_trans != null)
        {
            _pos = pos_trans.position;
            _scale = pos_trans.localScale;
            _rot = pos_trans.rotation;
        }
    }

    public static Vector3 GetLobbyCraftWorldPos(int _slot_index_1_2_3)
    {
        // Returns Vector3.zero when the prefab or child is missing; index 2 reads child
        // craft_slot_2.
        Vector3 _pos = Vector3.zero;
        string path = "prefab.WorldObject.LobbyObjectPos";
        GameObject pos_root = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "LobbyObjectPos");
        if (pos_root == null)
        {
            CLog.Error(path + "을 찾을 수 없습니다");
            return _pos;
        }
        Transform pos_trans = pos_root.transform.FindChild<Transform>("craft_slot_" + _slot_index_1_2_3);
        if (pos_trans != null)
        {
            _pos = pos_trans.position;
        }
        return _pos;
    }

    public static void SetTempleHeroTransfrom(Transform target)
    {
        // The marker's world scale is copied into the target's local scale, so the result matches
        // the marker when the target's parents are unscaled.
        if (target == null)
        {
            CLog.Error("target is null");
            return;
        }

        string path = "prefab.WorldObject.LobbyObjectPos";
        GameObject pos_root = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "LobbyObjectPos");
        if (pos_root == null)
        {
            CLog.Error(path + "을 찾을 수 없습니다");
            return;
        }

        Transform pos_trans = pos_root.transform.FindChild<Transform>("temple_hero_pos");
        if (pos_trans != null)
        {
            target.localScale = pos_trans.lossyScale;
            target.rotation = pos_trans.rotation;
            target.position = pos_trans.position;
        }
    }
    public static void SetTempleGateTransform(GameObject target)
    {
        // Same placement as the temple hero, except that a missing temple_Gate_pos child is
        // logged.
        if (target == null)
        {
            CLog.Error("target is null");
            return;
        }

        string path = "prefab.WorldObject.LobbyObjectPos";
        GameObject pos_root = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.WorldObject, "LobbyObjectPos");
        if (pos_root == null)
        {
            CLog.Error(path + "을 찾을 수 없습니다");
            return;
        }

        Transform pos_trans = pos_root.transform.FindChild<Transform>("temple_Gate_pos");

        if (pos_trans == null)
        {
            CLog.Error(path + " 오브젝트가 LobbyObjectPos에 없습니다:");
            return;
        }

        Transform t = target.transform;
        t.localScale = pos_trans.lossyScale;
        t.rotation = pos_trans.rotation;
        t.position = pos_trans.position;
    }

    #region LobbyController 그외 이벤트

    public void ExplicitDestroy(bool _cleanupMemory)
    {
        // Only deactivates the generated objects; the controller itself stays.
        if (m_lobbyGenObjManager != null)
        {
            m_lobbyGenObjManager.gameObject.SetActive(false);
        }
    }
    void OnDisable()
    {
        // The dragon's active state follows this component, hidden on disable and shown again on
        // enable.
        if (m_dragon != null)
        {
            m_dragon.gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {
        if (m_dragon != null)
        {
            m_dragon.gameObject.SetActive(true);
        }
    }
    void OnDestroy()
    {

    }
    #endregion

    /// <summary>
    /// coZooming_in 에서 사용
    /// </summary>
    /// <returns></returns>
    public bool IsChangingZone()
    {
        return m_IsChangingZone;
    }

    #region 관전
    public void ConnectObserve(string nick, string battle_mode, string room_name, int team)
    {
        // Empty room names are ignored, and only free_battle mode goes on to the prompt; other
        // modes show a system message.
        if (room_name == string.Empty)
        {
            return;
        }

        if (battle_mode != "free_battle")
        {
            UIManager.Instance.LogSystemMsg(1200001581);
            return;
        }

        string err_msg = Util.Format(TableUtil.GetString(1200001047), nick);
        if (battle_mode == "observe")
        {
            err_msg = Util.Format(TableUtil.GetString(1200001050), nick);
        }
        UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo,
            err_msg,
            (ePopUpAskResult __ask_result) =>
            {
                // Yes hides the lobby panels and connects as observer; when the connection reports
                // an error, the friend and user info panels close and the lobby panels return for
                // the current zone.
                if (__ask_result == ePopUpAskResult.Yes)
                {
                    Instance.HideLobbyDefaultPanel();

                    BattleNet.Instance.ConnectObserve(battle_mode, room_name, team, (int _server_error_code) =>
                    {
                        UIManager.Instance.HideUI_N<UIFriendPanelNew2>();
                        UIManager.Instance.HideUI_N<UIPopUp_UserInfoNew>();
                        Instance.ShowLobbyDefaultPanel(Instance.GetCurrentZone());
                    });
                }
            });
    }
    #endregion

    #region 로비 상점 구매 체크

    public static bool IsLockedSoulShop(eMarketMenu _priceType)
    {
        switch (_priceType)
        {
            case eMarketMenu.Cash_Price:
            case eMarketMenu.Cash_Price_Gold:
                return false;
            case eMarketMenu.Cash_Special:
                return false;

            default:
                break;
        }
        return false;
    }

    #endregion

    public static void SetInitArenaProcessing(bool _processing)
    {
        // Forwards the flag only when the deck start popup exists.
        UIPopUp_DeckStartNew new_deck_popup = UIManager.Instance.GetUI_N<UIPopUp_DeckStartNew>();
        if (new_deck_popup != null)
        {
            new_deck_popup.SetInitArenaProcessing(_processing);
        }
    }

    #region Lobby Tutorial Step

    /// <summary>
    /// 로비에서 튜토리얼은 3단계로 나뉜다.
    /// 
    ///  - Step1 : 루도고 정벌이 필요하거나 기본모드를 클리어하지 않았다.
    ///  - Step2 : 루도고 정벌을 완료 했고 덱을 보유하지 않았다.
    ///  - Step3 : 루도고 정벌 완료 하고 덱이 있지만 전투 1회를 하지 않았다.
    /// </summary>
    /// <returns></returns>
    public eLobbyTutorialState GetLobbyTutorialState()
    {
        // 기본 챌린지(비면), 튜토리얼 챌린지 미완료, 시작 덱 미지급
        if (TutorialManager.Instance.IsClearTutorial_SingleModeChallenge() == false)
        {
            // Checks run in order and the first unmet one decides: challenge tutorial, then first
            // deck selection, then at least one battle, then Rank unlock; a player past all four
            // gets None.
            return eLobbyTutorialState.Step_1;
        }
        if (TutorialManager.Instance.IsClearTutorial_FirstDeckSelect() == false)
        {
            return eLobbyTutorialState.Step_2;
        }
        // 튜토리얼 1회차 대전 완료했는지 여부
        if (SoulzData.mainData.t_user.battle_game_count <= 0)
        {
            return eLobbyTutorialState.Step_3;
        }
        // 대전 1회 튜토리얼 로비 첫 진입시에 팝업 1회 출력
        if (ContentsManager.Instance.IsLocked(eTitleMenuID.Rank))
        {
            return eLobbyTutorialState.BattleGradingProcess;
        }
        return eLobbyTutorialState.None;
    }

    /// <summary>
    /// 튜토리얼 시작하기 버튼이 눌렸을 때, 로비 튜토리얼 Step단계를 구하고 해당 Step을 시작한다.
    /// </summary>
    public void TutorialStart()
    {
        // 상태별 해당 Step의 프로세스 시작 처리
        switch (GetLobbyTutorialState())
        {
            // Step 1 starts the challenge processor, step 2 asks for a starting deck and goes to
            // Battle on selection, step 3 goes to Battle, grading starts a quick battle, and None
            // does nothing.
            case eLobbyTutorialState.Step_1:
                shortcutProcesserChallenge.Play(eSingleModeType.Challenge);
                break;
            case eLobbyTutorialState.Step_2:
                UIPopUp_StartDeckSelect.ShowUIHelper(
                   (UIPopUp_StartDeckSelect.eResult __ret) =>
                   {
                       if (__ret == UIPopUp_StartDeckSelect.eResult.SelectedDeck)
                       {
                           Instance.Shortcut(LobbyMenu.Battle);
                       }
                   }
                    );
                break;
            case eLobbyTutorialState.Step_3:
                Shortcut(LobbyMenu.Battle);
                break;
            case eLobbyTutorialState.BattleGradingProcess:
                this.OnQuickBattle();
                break;
            default: // None 상태 ERROR CASE
                break;
        }
    }
    #endregion

    // 아레나 시작 시간 체크
    public void CheckArenaTime()
    {
        // Server time becomes a time of day after a fixed nine-hour offset; only hours, minutes
        // and seconds are used.
        DateTime now = Util.ConvertFromUnixTimestampMilliSec(SoulzData.ServerTime);
        now = now.AddHours(9);

        int second = 0;
        TimeSpan nowTime = new TimeSpan(now.Hour, now.Minute, now.Second);

        // Rows must be in ascending StartTime order, since the loop stops at the first window that
        // has not begun. Example: window 43200 to 46800 seconds; at 39600 it waits 3600 seconds,
        // at 45000 the window is open for 1800 more.
        for (int i = 0; i < Container_ArenaOpen.list.Count; i++)
        {
            TBL.ArenaTable.ArenaOpen _open = Container_ArenaOpen.list[i];

            TimeSpan _startTime = TimeSpan.FromSeconds(_open.StartTime);
            TimeSpan _endTime = TimeSpan.FromSeconds(_open.EndTime);

            if (nowTime.TotalSeconds < _startTime.TotalSeconds)
            {
                second = (int)_startTime.TotalSeconds - (int)nowTime.TotalSeconds;
                break;
            }
            if (nowTime.TotalSeconds >= _startTime.TotalSeconds && nowTime.TotalSeconds <= _endTime.TotalSeconds)
            {
                second = (int)_endTime.TotalSeconds - (int)nowTime.TotalSeconds;
                // Inside a window the listener gets the enable handler and CheckArenaTime,
                // targeting one second past the window's end.
                m_arenaTimeListener.Init(OnArenaTime_Changed_Enable, CheckArenaTime, SoulzData.ServerTimeSeconds + second + 1);
                return;
            }
        }

        // Past the last window, the wait runs to midnight plus the first window's start: at 82800
        // with a first start of 43200, 3600 + 43200 = 46800 seconds.
        if (second <= 0)
        {
            TimeSpan endTime = new TimeSpan(24, 0, 0);
            second = (int)endTime.TotalSeconds - (int)nowTime.TotalSeconds;
            second += Container_ArenaOpen.list[0].StartTime;
        }

        // Outside a window the listener gets the wait handler and CheckArenaTime, targeting one
        // second past the next start.
        m_arenaTimeListener.Init(OnArenaTime_Changed_Wait, CheckArenaTime, SoulzData.ServerTimeSeconds + second + 1);
    }
    void OnArenaTime_Changed_Enable(double remain_total_seconds)
    {
        // Marks the arena open and sets the arena notify when the player holds a ticket.
        m_arenaEnable = true;

        // 티켓이 있으면 Notify
        if (SoulzData.HasArenaTicket() == true)
        {
            NotifyManager.Instance.SetNotify(eNotifyType.Arena);
        }
    }
    void OnArenaTime_Changed_Wait(double remain_total_seconds)
    {
        m_arenaEnable = false;
    }
    public bool ArenaEnable()
    {
        return m_arenaEnable;
    }

    /// <summary>
    /// 로비 콜라이더를 클릭했을 때의 처리
    /// </summary>
    /// <param name="_lobbyCollider"></param>
    void OnClick_LobbyCollider(eLobbyCollider _lobbyCollider)
    {
        switch (_lobbyCollider)
        {
            case eLobbyCollider.HonorRank_3zone:
                // The honor rank collider opens its web view only when the last camera zone is
                // Zone3; other keys do nothing.
                if (SoulzMain.Instance.m_LobbyLastCameraZone == CameraZone.Zone3)
                {
                    NewHiveManager.Instance.ShowCustomWebview("300004");
                }
                break;
            default:
                break;
        }
    }
}
