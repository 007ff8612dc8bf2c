/*
 * Keeps the registry of live UI instances and decides which ones are shown, hidden, escaped or
 * destroyed. Each UIBase is stored once per type, keyed by type name, in one of three dictionaries
 * chosen by UIBase.GetUIRootType. CreateUI and coCreateUI fill them, FindExistUI reads them and
 * RemoveInstacne empties them. A separate ordered list, m_UIActiveList_All, holds what is on
 * screen with the newest entry last: ShowUI_N appends, HideUI_Process removes, and escape and
 * parent-close handling treat its tail as the top. Around this sit helpers for scene changes,
 * loading progress, pointer raycasts, drag threshold, server notices, currency rolling and blurred
 * backgrounds.
 */
using Edelweiss.Coroutine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TBL;
using TBL.ClientTable;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Action = System.Action;

public partial class UIManager : MonoBehaviour
{
    /// <summary>
    /// A first raycast hit with this name counts as passing through to the world, not as a UI hit,
    /// in CheckCollisionWithRaycast.
    /// </summary>
    const string CANVAS_WORLD_NAME = "CanvasWorld";

    [SerializeField]
    public RectTransform m_UIRootMain;
    [SerializeField]
    public RectTransform m_UIRootPopup;
    [SerializeField]
    private RectTransform m_UIRootSystemPopup;

    /// <summary>
    /// Created in coInitOnce; until then SetProgressText does nothing.
    /// </summary>
    private UISceneLoadingPanel m_UISceneLoadingPanel;
    public UIQuestGrid uiQuestGrid;
    private SystemMessage m_uiSystemMessage;

    private RectTransform m_handGuideRoot;
    private UIHandGuide m_handGuide;
    private UIHandGuide_Auto m_handGuideAuto;
    private RectTransform m_handGuideAutoRoot;

    private Transform m_uiCheatButtonRoot;
    private UICheat_Button m_uiCheatButton;

    [SerializeField]
    private List<UIBase> m_UIActiveList_All = new List<UIBase>();
    /// <summary>
    /// The created instances per root type, one per type name; RemoveInstacne destroys a GameObject
    /// only when its key is found in one of these.
    /// </summary>
    private Dictionary<string, UIBase> m_UIMainList = new Dictionary<string, UIBase>();
    private Dictionary<string, UIBase> m_UIPopupList = new Dictionary<string, UIBase>();
    private Dictionary<string, UIBase> m_UISystemPopupList = new Dictionary<string, UIBase>();
    [SerializeField]
    private List<RectTransform> m_UIRootListAll = new List<RectTransform>();
    [SerializeField]
    private List<RaycastResult> tempRayCastList = new List<RaycastResult>();
    [SerializeField]
    private List<GameObject> m_raycastList = new List<GameObject>();

    /// <summary>
    /// Null while SoulzMain has no instance, so callers that run during startup or teardown need a
    /// null check.
    /// </summary>
    public static UIManager Instance { get { if (SoulzMain.Instance == null) return null; return SoulzMain.Instance.m_UIManager; } }

    public UICheat_Button CheatButton { get { return m_uiCheatButton; } }


    /// <summary>
    /// Fixes the canvas reference height at 720 and widens the reference width only for aspects
    /// wider than 1280 by 720, then sizes every listed transform to span the current screen at that
    /// width. Example: a 2160x1080 maximum gives aspect 2.0 and width_max 1440, so the reference
    /// becomes 1440x720; on a 2160x1080 screen the height is 1080*1440/2160 = 720. A 4:3 maximum
    /// gives 960, which is not above 1280, so the scaler keeps its existing reference resolution.
    /// </summary>
    private static void SetUIRootSizeWithCurrentScreen(CanvasScaler _canvas_scaler, List<RectTransform> _uiroot_list)
    {
        if (_canvas_scaler == null)
            return;

        // The aspect comes from SoulzMain's maximum size, while the height below uses the live
        // Screen size.
        float aspect_current = (float)SoulzMain.m_MaxWidth / (float)SoulzMain.m_MaxHeiht;
        int width_max = Mathf.CeilToInt(720f * aspect_current);
        if (width_max > 1280)
            _canvas_scaler.referenceResolution = new Vector2(width_max, 720f);

        float uiroot_width = _canvas_scaler.referenceResolution.x;

        float uiroot_height = (float)Screen.height * uiroot_width / (float)Screen.width;
        uiroot_height = Mathf.Round(uiroot_height);

        // Every entry, nested children included, is centered at the origin at unit scale with the
        // full reference size.
        foreach (var it in _uiroot_list.Iter())
        {
            UIUtil.SetAnchor(it, UIUtil.eAnchor.Center);
            it.anchoredPosition3D = Vector3.zero;
            it.localScale = Vector3.one;
            it.sizeDelta = new Vector2(uiroot_width, uiroot_height);
        }
    }

    /// <summary>
    /// Returns a new list of every created instance, shown or not, in main, popup and system-popup
    /// order; ExplicitDestroy can remove dictionary entries while it walks this copy.
    /// </summary>
    private List<UIBase> GetInstanceAll()
    {
        List<UIBase> list_all = new List<UIBase>();
        list_all.AddRange(m_UIMainList.Values.ToList());
        list_all.AddRange(m_UIPopupList.Values.ToList());
        list_all.AddRange(m_UISystemPopupList.Values.ToList());
        return list_all;
    }


    /// <summary>
    /// Scene-change cleanup decided per instance. Chat is left untouched. A UI whose
    /// DoDestoryWhenChangeScene is true is destroyed and leaves the active list. Panel and popup
    /// bases always leave the active list but are destroyed only when _cleanupMemory is set. System
    /// popups and any other types are left as they are.
    /// </summary>
    public void ExplicitDestroy(bool _cleanupMemory)
    {
        var list_all = GetInstanceAll();

        list_all.ForEach(it =>
        {
            bool destroy = false;
            bool remove_ui = false;
            // Checked first, so chat survives even when its DoDestoryWhenChangeScene would return
            // true.
            if (it is UIPopUp_Chat)
            {
                destroy = false;
                remove_ui = false;
            }
            else if (it.DoDestoryWhenChangeScene())
            {
                destroy = true;
                remove_ui = true;
            }
            else if (it is UIPanelBase
                || it is UIPopupBase)              // Special UI. Protection from a map change destruction.
            {
                if (_cleanupMemory)
                    destroy = true;
                remove_ui = true;
            }
            else if (it is UISystemPopupBase)
            {
                destroy = false;
            }

            // Destroy takes effect at the end of the frame, so RemoveAndHide below can still
            // deactivate the same object.
            if (destroy)
            {
                it.ExplicitDestroy();
                RemoveInstacne(it);
            }

            if (remove_ui)
            {
                RemoveAndHide(it);
            }
        });
    }

    /// <summary>
    /// Unregisters one instance: drops it from the active list, releases its cached asset, and
    /// destroys its GameObject only if the matching dictionary held its key.
    /// </summary>
    private void RemoveInstacne(UIBase inst)
    {
        if (inst == null)
            return;

        var ty = inst.GetType();
        var key = ty.ToString();
        var key_asset = ty.ToString();      // AssetName and type name is equal even if multiple instance to same asset.

        // Removes this exact reference, whereas RemoveActiveUI removes the first entry of the same
        // type.
        m_UIActiveList_All.Remove(inst);    // Force destory. Exception but for.

        bool cache_removed = false;
        // The built-in cache is tried first, and the bundle cache only when nothing was removed
        // there, so the asset is released from at most one cache.
        cache_removed = AssetBundleManager.Instance.RemoveCachedAsset_BuiltIn(AssetBundleType.ui, key_asset);
        if (cache_removed == false)
            cache_removed = AssetBundleManager.Instance.RemoveCachedAsset(AssetBundleType.ui, key_asset);

        var rootType = UIBase.GetUIRootType(ty);
        if (rootType == UIBase.UIRootType.SystemPopup)
        {
            // Destroy runs only when the key was registered, so an instance not created through
            // CreateUI keeps its GameObject.
            if (m_UISystemPopupList.Remove(key))
            {
                Destroy(inst.gameObject);
            }
        }
        else if (rootType == UIBase.UIRootType.Popup)
        {
            if (m_UIPopupList.Remove(key))
            {
                Destroy(inst.gameObject);
            }
        }
        else if (rootType == UIBase.UIRootType.Main)
        {
            if (m_UIMainList.Remove(key))
            {
                Destroy(inst.gameObject);
            }
        }
    }

    /// <summary>
    /// Stops the pending free-battle wait before the scene changes, so its popup or refusal does
    /// not fire in the middle of the change.
    /// </summary>
    public void ChangeScenePrev()
    {
        StopWaitFreeBattleAsk();
    }

    /// <summary>
    /// Called after a scene loads. Lobby and battleNet create the system message group and both
    /// hand guides once and hide the guides. Non-master servers create the cheat button once.
    /// Finally the drag threshold is reset, lower in battle.
    /// </summary>
    public void ChangeScenePost(SceneName _loaded_scene)
    {
        if (_loaded_scene == SceneName.lobby || _loaded_scene == SceneName.battleNet)
        {
            // Created lazily and kept across scenes; the null checks let later scene loads reuse
            // them.
            if (m_uiSystemMessage == null)
                m_uiSystemMessage = SoulzFactory.Instance.CreateUiSystemMessageGroup(GetUIRootSystem());


            if (m_handGuide == null)
            {
                var go = SoulzFactory.Instance.CreateUIHandGuide(m_handGuideRoot);
                m_handGuide = go.AddComponent<UIHandGuide>();
            }
            m_handGuide.Hide();

            if (m_handGuideAuto == null)
            {
                m_handGuideAuto = SoulzFactory.Instance.CreateUIHandGuideAuto(m_handGuideAutoRoot);
            }
            m_handGuideAuto.Hide();
        }

        // Servers named master get no cheat button; once created, the button is not removed here.
        if (Net.Instance.serverName != Net.ServerName.master)
        {
            if (m_uiCheatButton == null)
            {
                m_uiCheatButton = SoulzFactory.Instance.CreateUI<UICheat_Button>(m_uiCheatButtonRoot);
                m_uiCheatButton.gameObject.SetActive(true);
            }
        }

        // 전투 시작시 drag threshold 조절
        if (_loaded_scene == SceneName.battleNet)
        {
            // m_DragThreshold_Min is the floor that SetDragThresHold clamps to, so battle uses the
            // smallest allowed drag distance.
            Instance.SetDragThresHold(m_DragThreshold_Min);
        }
        else
        {
            Instance.SetDragThresHold(TableUtil.DefineEventSystem.DragThreshold);
        }
    }


    #region instance_handling

    /// <summary>
    /// Returns the registered instance or creates one synchronously; the cast gives null if the
    /// component is not a T.
    /// </summary>
    public T CreateUI<T>() where T : UIBase
    {
        return CreateUI(typeof(T)) as T;
    }

    /// <summary>
    /// Only one instance per type exists, so an existing one is returned as is. A new one is loaded
    /// by type name, placed hidden under the parent chosen by FindUIRootFromType, and registered.
    /// </summary>
    public Component CreateUI(Type _type)
    {
        var exist_inst = GetUI_N(_type);
        if (exist_inst != null)
            return exist_inst;

        var parent = FindUIRootFromType(_type);

        // The asset name is the namespace-qualified type name, the same name coReloadBuiltInAsset
        // preloads.
        var asset = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.ui, _type.ToString());
        var new_ui = CreateObject(_type, asset, parent);
        // A null result is not registered and is returned as null.
        if (new_ui != null)
            AddToUIList(new_ui as UIBase);

        return new_ui;
    }

    /// <summary>
    /// The asynchronous form of CreateUI, with the same one-per-type rule; the asset load spans
    /// frames and the component goes to _result, which is called on both the existing-instance path
    /// and the creation path.
    /// </summary>
    public IEnumerator coCreateUI(Type _type, Action<Component> _result)
    {
        var getUI = GetUI_N(_type);
        if (getUI != null)
        {
            _result(getUI);
            yield break;
        }

        var findUiRoot = FindUIRootFromType(_type);
        GameObject asset = null;
        // Waits for the load to finish; progress is ignored and the completion callback stores the
        // asset for CreateObject below.
        yield return Util.StartSafeCoroutine(this, AssetBundleManager.Instance.coLoadAsync<GameObject>(AssetBundleType.ui, _type.ToString(), __progress =>
        {

        }, __loadedAsset =>
        {
            asset = __loadedAsset as GameObject;
        }));

        var newComp = CreateObject(_type, asset, findUiRoot);
        if (newComp != null)
            AddToUIList(newComp as UIBase);
        _result(newComp);
    }

    /// <summary>
    /// Instantiates under _parent without keeping world position, deactivates the object, then adds
    /// the component; on an inactive object Unity holds back Awake and OnEnable until it is
    /// activated.
    /// </summary>
    private Component CreateObject(Type _type, GameObject _asset, Transform _parent)
    {
        Component new_comp = null;

        var inst = AssetBundleManager.Instance.CreateObject(_asset);  // Load최적화를 위해 Load는 ShowUI에서 호출
        if (inst != null)
        {
            inst.transform.SetParent(_parent, false);
            inst.SetActive(false);  // 일단 화면에서 숨기고, 
            new_comp = inst.AddComponent(_type);
        }
        return new_comp;
    }

    public T GetUI_N<T>() where T : UIBase
    {
        return FindExistUI(typeof(T)) as T;
    }
    public Component GetUI_N(Type _type)
    {
        return FindExistUI(_type);
    }

    /// <summary>
    /// Looks only in the dictionary for the type's root type; a type with none of the three root
    /// types gives null.
    /// </summary>
    private UIBase FindExistUI(Type ty)
    {
        var inst = default(UIBase);
        var key = ty.ToString();
        var rootType = UIBase.GetUIRootType(ty);
        if (rootType == UIBase.UIRootType.SystemPopup)
            m_UISystemPopupList.TryGetValue(key, out inst);
        else if (rootType == UIBase.UIRootType.Popup)
            m_UIPopupList.TryGetValue(key, out inst);
        else if (rootType == UIBase.UIRootType.Main)
            m_UIMainList.TryGetValue(key, out inst);

        return inst;
    }

    /// <summary>
    /// Searches by name in system-popup, popup and main order and returns the first match.
    /// </summary>
    private UIBase FindExistUI(string key)
    {
        var inst = default(UIBase);
        m_UISystemPopupList.TryGetValue(key, out inst);
        if (inst == null)
            m_UIPopupList.TryGetValue(key, out inst);
        if (inst == null)
            m_UIMainList.TryGetValue(key, out inst);
        return inst;
    }


    #endregion

    public bool IsActiveUI(Type _ty)
    {
        return IsActiveUIProcess(_ty);
    }
    public bool IsActiveUI<T>() where T : UIBase
    {
        return IsActiveUIProcess(typeof(T));
    }
    /// <summary>
    /// Compares exact runtime types, so an active subclass does not count as active for its base
    /// type.
    /// </summary>
    private bool IsActiveUIProcess(Type _ty)
    {
        var find_index = m_UIActiveList_All.FindIndex(it => it.GetType() == _ty);
        return find_index >= 0;
    }


    /// <summary>
    /// True when any shown UI reports IsBlockTutorial; an empty active list gives false.
    /// </summary>
    public bool IsBlockTutorial()
    {
        bool isExist = m_UIActiveList_All.Exists(x =>
        {
            bool Exist = true;
            return x.IsBlockTutorial() == Exist;
        });
        return isExist;
    }
    /// <summary>
    /// Whether battle input is locked. When a tutorial panel is shown, its IsLockInput answer
    /// decides alone. Otherwise each of the four popups counts only if it is registered and active
    /// in the hierarchy, because ShowUI_N can deactivate an entry that stays in the active list.
    /// </summary>
    public bool IsLockInputBattle()
    {
        // The tutorial answer is returned even when false, so the popup checks below are skipped.
        var tutorialPanel = m_UIActiveList_All.Find(x => { return (x is UITutorialPanelBase); });
        if (tutorialPanel != null)
        {
            var tutorial_panel_base = tutorialPanel as UITutorialPanelBase;
            return tutorial_panel_base.IsLockInput();
        }

        if (m_UIActiveList_All.Exists(x => x is UIPopUp_BattleCardsInfo))
        {
            var popupBattleCardsInfo = GetUI_N<UIPopUp_BattleCardsInfo>();
            if (popupBattleCardsInfo != null
                && popupBattleCardsInfo.gameObject.activeInHierarchy)
                return true;
        }

        if (m_UIActiveList_All.Exists(x => x is UIPopUp_BattleHistory))
        {
            var popupBattleHistory = GetUI_N<UIPopUp_BattleHistory>();
            if (popupBattleHistory != null
                && popupBattleHistory.gameObject.activeInHierarchy)
                return true;
        }

        if (m_UIActiveList_All.Exists(x => x is UIPopUp_CardInfo))
        {
            var popupCardInfo = GetUI_N<UIPopUp_CardInfo>();
            if (popupCardInfo != null
                && popupCardInfo.gameObject.activeInHierarchy)
                return true;
        }

        if (m_UIActiveList_All.Exists(x => x is UIPopup_NotifyReconnect))
        {
            var popup_notify_reconnect = GetUI_N<UIPopup_NotifyReconnect>();
            if (popup_notify_reconnect != null
                && popup_notify_reconnect.gameObject.activeInHierarchy)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Picks the parent for a new UI: a child of its root named after the type, else a child named
    /// Default, else the root itself.
    /// </summary>
    public Transform FindUIRootFromType(Type _ty)
    {
        Transform uiRoot = null;
        UIBase.UIRootType rootType = UIBase.GetUIRootType(_ty);
        switch (rootType)
        {
            case UIBase.UIRootType.SystemPopup: uiRoot = m_UIRootSystemPopup; break;
            case UIBase.UIRootType.Popup: uiRoot = m_UIRootPopup; break;
            case UIBase.UIRootType.Main: uiRoot = m_UIRootMain; break;
        }
        Transform result = null;

        var findName = _ty.ToString();
        // Transform.Find checks direct children by name, so only an immediate child of the root
        // can match.
        var find_go = uiRoot.Find(findName);
        if (find_go != null)
        {
            result = find_go;
        }
        else
        {
            find_go = uiRoot.Find("Default");
            if (find_go != null)
            {
                result = find_go;
            }
            else
            {
                result = uiRoot;
            }
        }

        return result;
    }


    /// <summary>
    /// Dictionary.Add throws on a duplicate key; CreateUI and coCreateUI look up GetUI_N first, so
    /// each type is added only once through them.
    /// </summary>
    private void AddToUIList(UIBase inst)
    {
        var ty = inst.GetType();
        var key = ty.ToString();
        var rootType = UIBase.GetUIRootType(ty);
        if (rootType == UIBase.UIRootType.SystemPopup)
            m_UISystemPopupList.Add(key, inst);
        else if (rootType == UIBase.UIRootType.Popup)
            m_UIPopupList.Add(key, inst);
        else if (rootType == UIBase.UIRootType.Main)
            m_UIMainList.Add(key, inst);
    }

    /// <summary>
    /// Moves inst to the end of the active list, the top of the screen; any earlier entry of it is
    /// removed first, so showing it again brings it forward without duplicating it.
    /// </summary>
    private void AddToActiveUIList(UIBase inst)
    {
        if (inst == null)
            return;
        var ty = inst.GetType();
        if (m_UIActiveList_All.Contains(inst))
            m_UIActiveList_All.RemoveAll(it => it == inst);

        if (UIBase.GetUIRootType(ty) == UIBase.UIRootType.SystemPopup
            || UIBase.GetUIRootType(ty) == UIBase.UIRootType.Popup
            || UIBase.GetUIRootType(ty) == UIBase.UIRootType.Main)
        {
            m_UIActiveList_All.Add(inst);
        }
    }

    /// <summary>
    /// Removes the first active entry of the same runtime type, which is this instance because the
    /// registry holds one instance per type.
    /// </summary>
    private void RemoveActiveUI(UIBase _inst)
    {
        var ty = _inst.GetType();
        if (UIBase.GetUIRootType(ty) == UIBase.UIRootType.SystemPopup
            || UIBase.GetUIRootType(ty) == UIBase.UIRootType.Popup
            || UIBase.GetUIRootType(ty) == UIBase.UIRootType.Main)
        {
            var remove_index = m_UIActiveList_All.FindIndex(it => it.GetType() == ty);
            if (remove_index >= 0)
                m_UIActiveList_All.RemoveAt(remove_index);
        }
    }

    /// <summary>
    /// 자동으로 숨김 처리되는 리스트.
    /// </summary>
    private List<UIBase> GetAutoActiveDeactiveList()
    {
        // Returns the shown UIs in order minus loading, tutorial and chat panels; parent-close
        // handling takes its last entry as the UI just under the one being shown or hidden.
        var ignoreList = new List<Type>() { typeof(UILoadingPanel), typeof(UILobbyTutorialPanelN), typeof(UIBattleTutorialPanel), typeof(UIPopUp_Chat) };
        return m_UIActiveList_All.FindAll(it => false == ignoreList.Contains(it.GetType()));
    }



    #region Show

    /// <summary>
    /// Fire-and-forget form of coShowUI; when the UI must be loaded first it appears in a later
    /// frame.
    /// </summary>
    public void ShowUI<T>(params object[] _params) where T : UIBase
    {
        Util.StartSafeCoroutine(this, coShowUI<T>(_params));
    }
    /// <summary>
    /// If the UI is not created yet, turns on the wait prefab, creates the UI asynchronously, shows
    /// it and turns the wait prefab off; otherwise shows it at once.
    /// </summary>
    public System.Collections.IEnumerator coShowUI<T>(params object[] _params) where T : UIBase
    {
        UIBase panel = (UIBase)GetUI_N<T>();
        if (panel == null)
        {
            if (m_UILoadingPanel_prefab != null)
                m_UILoadingPanel_prefab.SetActive(true);

            yield return Util.StartSafeCoroutine(this, coCreateUI(typeof(T), (__comp) =>
            {

            }));
            // coCreateUI has registered the instance by now, so ShowUI_N finds it and does not
            // load synchronously.
            ShowUI_N<T>(_params);

            if (m_UILoadingPanel_prefab != null)
                m_UILoadingPanel_prefab.SetActive(false);
        }
        else
        {
            ShowUI_N<T>(_params);
        }
    }


    /// <summary>
    /// Shows a UI synchronously, creating it if needed, and returns it. Outside battle, a
    /// parent-close UI hides the current top auto-managed UI; every UI but chat then moves to the
    /// top of the active list. Example: with [Lobby, Shop] active, showing a parent-close popup A
    /// deactivates Shop and gives [Lobby, Shop, A]; hiding A later removes it and reactivates Shop.
    /// </summary>
    public T ShowUI_N<T>(params object[] _params) where T : UIBase
    {
        UIBase panel = (UIBase)GetUI_N<T>();
        if (panel == null)
        {
            panel = (UIBase)CreateUI<T>();
        }
        panel.ShowUI(_params);

        if (panel.IsParantClose() && SoulzMain.IsActiveScene(SceneName.battleNet) == false)
        {
            var ignoreList = GetAutoActiveDeactiveList();
            if (ignoreList.Count > 0)
            {
                // The top entry is looked up by type; panel itself is excluded, so showing the
                // current top again does not hide it.
                var lastTopUI = FindExistUI(ignoreList.Last().GetType());
                if (lastTopUI != panel)
                    lastTopUI.gameObject.SetActive(false);
            }
        }
        // Chat is not added to the active list, so escape, hide-all and parent-close handling
        // leave it out.
        if (panel is UIPopUp_Chat == false)
            AddToActiveUIList(panel);

        panel.ShowUI_PostProcess();

        // When the shown UI has a title top, the chat UI, if created, gets ShowMainChat(false,
        // false).
        if (panel.GetTitleTop() != null)
        {
            var ui_chat = GetUI_N<UIPopUp_Chat>();
            if (ui_chat != null)
                ui_chat.ShowMainChat(false, false);
        }

        return panel as T;
    }
    #endregion

    /// <summary>
    /// UI OnOff Item
    /// </summary>
    /// <param name="_on"></param>
    public void HideUIOnOff(bool _on)
    {
        // Only the main and popup roots; the system-popup root is left as it is.
        m_UIRootMain.gameObject.SetActive(_on);
        m_UIRootPopup.gameObject.SetActive(_on);
    }

    /// <summary>
    /// UI의 Visible만 처리하는 함수. 메모리는 그대로 가지고있다. 씬이동으로 파괴되면 다시 로딩해옴.
    /// </summary>
    public void HideUIAll()
    {
        // Walks backward because HideUI_N can remove entries while the loop runs.
        for (var i = m_UIActiveList_All.Count - 1; i >= 0; --i)
        {
            var removeUI = m_UIActiveList_All[i];
            HideUI_N(removeUI);
        }
    }

    /// <summary>
    /// 모든 UI 초기화를 호출
    /// </summary>
    public void ResetAll()
    {
        // Resets every created instance, shown or not.
        GetInstanceAll().ForEach(it => it.ResetUI());
    }

    /// <summary>
    /// UI Visible만 끄는 방식이라 화면만 사라짐. 메모리는 그대로임.
    /// </summary>
    public void ResetUIActiveListAndHide()
    {
        for (var i = m_UIActiveList_All.Count - 1; i >= 0; --i)
        {
            var removeUI = m_UIActiveList_All[i];
            removeUI.gameObject.SetActive(false);
        }

        // Cleared without calling HideUI, so the UIs' own hide handling does not run.
        m_UIActiveList_All.Clear();
    }

    /// <summary>
    /// ActiveList에서 제거 + UI 숨김
    /// </summary>
    public void RemoveAndHide_InActiveList<T>() where T : UIBase
    {
        var inst = FindExistUI(typeof(T));
        RemoveAndHide(inst);
    }

    /// <summary>
    /// UIRoot에 존재하는 Instance 제거 + 숨김
    /// </summary>
    private void RemoveAndHide(UIBase _inst)
    {
        // Null-safe, so RemoveAndHide_InActiveList accepts types that were never created.
        if (_inst == null)
            return;

        _inst.gameObject.SetActive(false);

        RemoveActiveUI(_inst);
    }


    #region Hide

    public void HideUI_N<T>() where T : UIBase
    {
        HideUI_Process(typeof(T));
    }
    public void HideUI_N(UIBase inst)
    {
        if (inst == null)
            return;

        HideUI_Process(inst.GetType());
    }

    /// <summary>
    /// Hides the registered instance of ty and updates the active list in three cases. A normal UI
    /// is simply removed. A parent-close UI in battle is removed without restoring anything below
    /// it. A parent-close UI elsewhere is removed and, if it was active, the new top auto-managed
    /// UI is reactivated. An unregistered type does nothing.
    /// </summary>
    private void HideUI_Process(Type ty)
    {
        var eraseUI = FindExistUI(ty);

        // HideUI runs while the instance is still in the active list; the list changes only after
        // it.
        if (eraseUI != null)
            eraseUI.HideUI();

        if (eraseUI != null && eraseUI.IsParantClose() == false)
        {
            RemoveActiveUI(eraseUI);
        }
        else if (eraseUI != null && eraseUI.IsParantClose() == true && SoulzMain.IsActiveScene(SceneName.battleNet))
        {
            // 없애려는 타입이 우리가 제어하고자 하는 타입이라면
            // 오로라 보스에서는 특별한 UI가 띄워진 경우 활성화된 다른 UI가 보이면 안된다
            // 따라서 이 경우는 다른 activeUI를 찾아서 보이게할 필요가 없다.
            RemoveActiveUI(eraseUI);
        }
        else if (eraseUI != null && eraseUI.IsParantClose() == true)
        {
            // 리스트 추출
            var uiOnlyList = new List<UIBase>();
            // Loading panels are left out, so hiding a parent-close loading panel leaves the
            // active list unchanged.
            foreach (var it in m_UIActiveList_All)
            {
                if (it is UILoadingPanel == true) continue;
                uiOnlyList.Add(it);
            }

            // 현재 active되어 있는 리스트
            if (uiOnlyList.Contains(eraseUI) == true)
            {
                RemoveActiveUI(eraseUI);
                var ignoreList = GetAutoActiveDeactiveList();
                if (ignoreList.Count > 0)
                {
                    // With eraseUI removed, the UI hidden when it was shown is last again and is
                    // made visible.
                    var firstTopUI = FindExistUI(ignoreList.Last().GetType());
                    firstTopUI.gameObject.SetActive(true);
                }
            }
        }
    }
    #endregion


    /// <summary>
    /// Works in the lobby only. Hides the battle wait panel, optionally stops the tutorial, then
    /// escapes popups behind a loading indicator until none reacts. The loop stops after
    /// active_count + 1 successful escapes even if UIs keep responding.
    /// </summary>
    public void EscapePopupAll_Lobby(bool _stopTutorial)
    {
        if (false == SoulzMain.IsActiveScene(SceneName.lobby))
            return;

        Instance.HideUI_N<UIBattleWaitPanel>();

        if (_stopTutorial)
        {
            TutorialManager.Instance.Stop();
            Instance.HideUI_N<UILobbyTutorialPanelN>();
        }

        UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec);

        int prev_count = 0;
        int active_count = m_UIActiveList_All.Count;
        while (EscapePopupProcess())
        {
            ++prev_count;
            if (prev_count > active_count)
                break;
        }

        UILoadingPanel.HideUIHelper();
    }

    public bool OnEscapeKeyPress()
    {
        return EscapePopupProcess();
    }
    /// <summary>
    /// In battle, panels are excluded so escape reaches popups only; in lobby and login every
    /// active UI counts; other scenes and an empty list give false.
    /// </summary>
    private bool EscapePopupProcess()
    {
        List<UIBase> activeUIList = new List<UIBase>();

        if (m_UIActiveList_All.Count > 0 && SoulzMain.GetActiveScene() == SceneName.battleNet)
        {
            activeUIList.AddRange(m_UIActiveList_All.FindAll(it => it is UIPanelBase == false));

            if (EscapeTopMostUI(activeUIList))
                return true;
        }
        else if (m_UIActiveList_All.Count > 0)
        {
            if (SoulzMain.GetActiveScene() == SceneName.lobby
                || SoulzMain.GetActiveScene() == SceneName.login)
            {
                activeUIList.AddRange(m_UIActiveList_All);
                if (EscapeTopMostUI(activeUIList))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scans from the top down and stops at the first entry that is null or accepts escape; only a
    /// non-null entry receives OnEscapeKeyPress and makes this return true.
    /// </summary>
    private bool EscapeTopMostUI(List<UIBase> _UIList_Active)
    {
        bool success = false;
        UIBase ui = null;
        // 최상위 UI순으로 배열되도록 역순으로 찾자.
        for (int i = _UIList_Active.Count - 1; i >= 0; --i)
        {
            ui = _UIList_Active[i];
            if (ui != null && ui.CanEscapeKeyPress() == false)
                continue;

            success = true;
            break;
        }

        if (success && ui != null)
        {
            if (ui != null)
                ui.OnEscapeKeyPress();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Caps the ratio at 1 and truncates the percentage, so 0.876 shows as 87%; before the scene
    /// loading panel exists nothing happens.
    /// </summary>
    public void SetProgressText(float ratio)
    {
        if (m_UISceneLoadingPanel != null)
        {
            ratio = Mathf.Min(1.0f, ratio);
            m_UISceneLoadingPanel.SetProgressBar_1(ratio);

            int value = (int)(ratio * 100);
            m_UISceneLoadingPanel.SetText(value.ToString() + "%");
        }
    }

    /// <summary>
    /// The slice of the overall bar the current loading phase maps into; both start at 0, which
    /// maps every ratio to 0 until SetProgressOffset is called.
    /// </summary>
    float m_progressStartOffset = 0;
    float m_progressEndOffset = 0;

    public void SetProgressOffset(float _startOffset, float _endOffset)
    {
        m_progressStartOffset = _startOffset;
        m_progressEndOffset = _endOffset;
    }

    /// <summary>
    /// Maps a phase's progress onto the overall bar. Example: offsets 0 to 0.5 and item 2 of 4 at
    /// progress 0 give local 0.5 and global 0.25, shown as 25%. A zero total divides by 1.
    /// </summary>
    public void UpdateProgress(int _current_count, int _total_count, float _progress)
    {
        float local_ratio = (float)(_current_count + _progress) / Mathf.Max(_total_count, 1);
        float global_ratio = m_progressStartOffset + local_ratio * (m_progressEndOffset - m_progressStartOffset);

        SetProgressText(global_ratio);
    }

    /// <summary>
    /// True means the pointer is over blocking UI. Without an event system it always returns true;
    /// otherwise a raycast decides, but only when the pointer is over an object for pointer id -1
    /// (mouse) or 0 (first touch).
    /// </summary>
    public bool CheckCollision()
    {
        var sm = SoulzMain.Instance;
        EventSystem system = sm.GetEventSystem();

        if (system == null)
        {
            return true;
        }
        else
        {
            //레이캐스트가 UI가 있으면 패스 스루
            if (system.IsPointerOverGameObject(-1))
            {
                return CheckCollisionWithRaycast(ref m_raycastList);
            }
            if (system.IsPointerOverGameObject(0))
            {
                return CheckCollisionWithRaycast(ref m_raycastList);
            }
        }

        return false;
    }

    /// <summary>
    /// Raycasts all UI at the mouse position and judges only the top-most hit: it blocks unless
    /// that object is the world canvas or sits on a layer other than UI. No hit gives false. The
    /// top hit is also pushed to _history.
    /// </summary>
    private bool CheckCollisionWithRaycast(ref List<GameObject> _history)
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = Input.mousePosition;
        tempRayCastList.Clear();
        EventSystem.current.RaycastAll(pointerData, tempRayCastList);
        if (tempRayCastList.Count > 0)
        {
            // Debug
            _history.Insert(0, tempRayCastList[0].gameObject);
            if (_history.Count > 10)
                _history.RemoveAt(_history.Count - 1);
            // canvas world를 허용하는 영역
            bool valid = false;

            var gameObjectInList = tempRayCastList[0].gameObject;

            if (gameObjectInList.name == CANVAS_WORLD_NAME)
            {
                valid = true;
            }

            // canvas layer 
            if (!valid)
            {
                if (LayerMask.LayerToName(gameObjectInList.layer) != LayerType.UI.ToString())
                {
                    valid = true;
                }
            }

            if (valid == false)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    public RectTransform GetUIRootPopup()
    {
        return m_UIRootPopup;
    }

    public RectTransform GetUIRootMain()
    {
        return m_UIRootMain;
    }

    public RectTransform GetUIRootSystem()
    {
        return m_UIRootSystemPopup;
    }

    public void TitleTopRefresh()
    {
        m_UIActiveList_All.ForEach(it => it.TitleTopRefresh());
    }

    public void RefreshQuestUI()
    {
        // 오늘의 퀘스트는 항상 main에 작게 설정됨
        if (uiQuestGrid != null)
            uiQuestGrid.RefreshUI(UIQuestGrid.UI_Quest_STATE.small);

        var ui_quest_panel = GetUI_N<UIQuestPanel>();
        if (ui_quest_panel != null)
            ui_quest_panel.RefreshUI();
    }

    /// <summary>
    /// The last requested threshold in centimeters, reapplied by UpdateDragThresHold.
    /// </summary>
    [SerializeField]
    private float m_DragThreshold_Current = 0.5f;
    const float m_InchToCm = 2.54f;
    const float m_DragThreshold_Min = 0.15f;

    public void LogSystemMsg(int _string_id)
    {
        LogSystemMsgProcess(TableUtil.GetString(_string_id));
    }

    public void LogSystemMsg(eStringID _string_id)
    {
        LogSystemMsgProcess(TableUtil.GetString(_string_id));
    }
    public void LogSystemMsg(string str)
    {
        LogSystemMsgProcess(str);
    }

    /// <summary>
    /// The notice last received; ShowGmsSystemMsg displays this one, and its lastShowTime sets the
    /// resume delay.
    /// </summary>
    Net.gmsNotice notice_prev = null;

    Transform gmsSystemMessage = null;
    /// <summary>
    /// Schedules the server notice banner. rid 0 cancels repeats and stores the notice. Cycles
    /// under 6 seconds become 6 before the comparison, so a resent notice with cycle 3 matches a
    /// stored one with 6. The same rid and cycle keep the schedule and only swap the text; any
    /// other notice replaces the stored one and shows at once.
    /// </summary>
    public void gmsSystemMsg(Net.gmsNotice notice)
    {
        if (notice == null)
            return;

        // 알림 끔
        if (notice.rid == 0)
        {
            CancelInvoke("ShowGmsSystemMsg");
            notice_prev = notice;
            return;
        }
        else
        {
            // 6초 미만은 6초로 맞춤
            if (notice.show_cycle < 6)
                notice.show_cycle = 6;
        }

        // 공지가 바뀌지 않는 경우
        if (notice_prev != null
            && notice_prev.rid == notice.rid
            && notice_prev.show_cycle == notice.show_cycle)
        {
            // msg가 바뀐 경우 텍스트를 덮어씌우자
            notice_prev.msg = notice.msg;

            // 직전 공지의 시간에서 얼마나 지났는지
            double timegap = (DateTime.Now.Subtract(notice_prev.lastShowTime)).TotalSeconds;

            // delay가 있는 경우 delay를 반영
            if (timegap < notice_prev.show_cycle)
            {
                // 뜨지 않은 공지는 뜨지 않는다.
                // 즉, 기존에 로비에서만 2분 주기로 공지가 뜨고 있다가
                // 전투에 들어갔으면 로비에서 다시 들어가기 전까진 주어진 주기대로
                // 전투에서만 주기가 적용되는 것.
                // 그러나 굳이 상관 없으니 여기선 기존 공지 주기에 따라 창 끄고 켜고 
                CancelInvoke("ShowGmsSystemMsg");
                // Example: with a 60 s cycle last shown 45.7 s ago, timegap truncates to 45 and
                // the next show comes in 15 s.
                Invoke("ShowGmsSystemMsg", (float)(notice_prev.show_cycle - (int)timegap));
            }
            else
            {
                ShowGmsSystemMsg();
            }
        }
        // 다른 공지
        else
        {
            notice_prev = notice;
            ShowGmsSystemMsg();
        }
    }
    /// <summary>
    /// Shows the stored notice in both text objects, hides it after 5 seconds, and reschedules
    /// itself every show_cycle seconds; each Invoke is cancelled first so only one timer of each
    /// name is pending.
    /// </summary>
    public void ShowGmsSystemMsg()
    {
        // Needs notice_prev and gmsSystemMessage set: gmsSystemMsg sets the first before calling,
        // coInitOnce the second.
        notice_prev.lastShowTime = DateTime.Now;

        gmsSystemMessage.gameObject.SetActive(true);
        gmsSystemMessage.FindChild<Text>("SystemTextPrefab").text = notice_prev.msg;
        gmsSystemMessage.FindChild<Text>("SystemText").text = notice_prev.msg;

        CancelInvoke("HideGmsSystemMsg");
        Invoke("HideGmsSystemMsg", 5.0f);

        // 주기설정되어있다면 주기를 가지고 계속 뿌려줌
        if (notice_prev.show_cycle > 0)
        {
            CancelInvoke("ShowGmsSystemMsg");
            Invoke("ShowGmsSystemMsg", notice_prev.show_cycle);
        }
    }
    public void HideGmsSystemMsg()
    {
        gmsSystemMessage.gameObject.SetActive(false);
    }

    GameObject m_deeplinkMessageRoot = null;
    List<Text> m_deeplinkMessageText = new List<Text>();

    /// <summary>
    /// Shows the message in both deep-link text objects for 3 seconds; returns at once if
    /// coInitOnce has not found the root.
    /// </summary>
    public IEnumerator coShowDeepLinkSystemMsg(string _msg)
    {
        if (m_deeplinkMessageRoot == null)
            yield break;
        m_deeplinkMessageRoot.SetActive(true);

        m_deeplinkMessageText.ForEach(it =>
        {
            if (it != null)
            {
                it.text = _msg;
            }
        });

        yield return new WaitForSeconds(3.0f);

        m_deeplinkMessageRoot.SetActive(false);
    }

    /// <summary>
    /// Every LogSystemMsg overload ends here; messages are dropped until ChangeScenePost creates
    /// the system message group in lobby or battle.
    /// </summary>
    private void LogSystemMsgProcess(string _str)
    {
        if (m_uiSystemMessage != null)
        {
            m_uiSystemMessage.CreateLabel(_str, Color.white);
        }
    }

    /// <summary>
    /// Clamps to at least m_DragThreshold_Min centimeters and converts to pixels via dpi: 0.5 cm at
    /// 326 dpi gives 0.5*326/2.54 = 64.17, truncated to 64.
    /// </summary>
    public void SetDragThresHold(float _new_threshold)
    {
        m_DragThreshold_Current = Mathf.Max(_new_threshold, m_DragThreshold_Min);
        SoulzMain.Instance.GetEventSystem().pixelDragThreshold = (int)(m_DragThreshold_Current * Screen.dpi / m_InchToCm);
    }

    /// <summary>
    /// 화면 전환시 PixelDragThreshold 리셋되므로 해당 함수 호출해서 수치 재설정
    /// </summary>
    public void UpdateDragThresHold()
    {
        SetDragThresHold(m_DragThreshold_Current);
    }

    public UIHandGuide GetHandGuide()
    {
        return m_handGuide;
    }
    public UIHandGuide_Auto GetHandGuideAuto()
    {
        return m_handGuideAuto;
    }
    public void HideHandGuideAll()
    {
        if (m_handGuide != null)
        {
            m_handGuide.Hide();
        }
        if (m_handGuideAuto != null)
        {
            m_handGuideAuto.Hide();
        }
    }
    public void HideHandGuideAuto()
    {
        if (m_handGuideAuto != null)
        {
            m_handGuideAuto.Hide();
        }
    }

    public bool PointInRect(RectTransform _target, Vector2 _screen_point)
    {
        return RectTransformUtility.RectangleContainsScreenPoint(_target, _screen_point, SoulzMain.Instance.GetUICamera());
    }
    public int GetUIActiveListAllCount()
    {
        return m_UIActiveList_All.Count;
    }
    /// <summary>
    /// Returns the newest top hit recorded by CheckCollisionWithRaycast, or null before any hit.
    /// </summary>
    public GameObject GetGraphicRaycastHitInfo()
    {
        GameObject result = null;
        if (m_raycastList.Count > 0)
        {
            result = m_raycastList[0].gameObject;
        }
        return result;
    }

    public void CancelFreeBattle()
    {
        Instance.HideUI_N<UIBattleWaitPanel>();
        StopWaitFreeBattleAsk();
    }

    Edelweiss.Coroutine.SafeCoroutine co_WaitFreeBattleAsk = null;
    /// <summary>
    /// Starts a 10-second wait; afterwards the free battle is refused if a tutorial is playing or
    /// the lobby is not active, otherwise the ask popup opens with ack.
    /// </summary>
    public void WaitFreeBattleAsk(Net.GetAliveAck ack)
    {
        co_WaitFreeBattleAsk = Util.StartSafeCoroutine(this, _WaitFreeBattleAsk(ack));
    }
    IEnumerator _WaitFreeBattleAsk(Net.GetAliveAck ack)
    {
        yield return new WaitForSeconds(10.0f);
        if (TutorialManager.Instance.IsPlaying() || SoulzMain.IsActiveScene(SceneName.lobby) == false)
        {
            Net.Instance.RefuseFreeBattle(ack.friend_uid);
        }
        else
        {
            Instance.ShowUI_N<UIPopUp_AskPanel_FreeBattle>(ack);
        }
    }
    /// <summary>
    /// Stops the pending wait and clears its handle; ChangeScenePrev and CancelFreeBattle call
    /// this.
    /// </summary>
    public void StopWaitFreeBattleAsk()
    {
        Util.StopSafeCoroutine(this, co_WaitFreeBattleAsk);
        co_WaitFreeBattleAsk = null;
    }

    /// <summary>
    /// Iterates a copy of the active list so refresh handlers can show or hide UIs while it runs.
    /// </summary>
    public void ManagedRefresh()
    {
        m_UIActiveList_All.ToList().ForEach(it => it.ManagedRefresh());

        LobbyArrowManager.UpdateUIHelper();
    }

    /// <summary>
    /// Shows the rate popup and returns true only when it appears. Tutorial play, a locked menu or
    /// the stored active flag block it. With no stored time it shows the first-time variant;
    /// otherwise the stored time is read as hours since DateTime's zero tick and must be more than
    /// RateLinkDelay hours before now.
    /// </summary>
    public bool TryPopUp_AskPanel_RateLink()
    {
        if (TutorialManager.Instance.IsPlaying())
            return false;

        if (ContentsManager.Instance.IsLocked(eTitleMenuID.RateLink))
            return false;

        bool ret = false;
        if (PlayerPrefsManager.GetLastRatePopupActive() == false)
        {
            var lastRatePopupTime = PlayerPrefsManager.GetLastRatePopupTime();
            if (lastRatePopupTime <= 0)
            {
                UIPopUp_AskPanel_RateLink.ShowUIHelper(true);
                PlayerPrefsManager.SetLastRatePopupTime();
                ret = true;
            }
            else
            {
                var lastRatePopupDate = TimeSpan.FromHours(lastRatePopupTime);

                if (lastRatePopupDate.Add(TimeSpan.FromHours(TableUtil.DefineNotify.RateLinkDelay)) < TimeSpan.FromTicks(DateTime.UtcNow.Ticks))
                {
                    UIPopUp_AskPanel_RateLink.ShowUIHelper(false);
                    PlayerPrefsManager.SetLastRatePopupTime();
                    ret = true;
                }
            }
        }

        return ret;
    }


    /// <summary>
    /// True if either the tracked UILoadingPanel or the separate wait prefab is active.
    /// </summary>
    public bool IsActiveLoadingUI()
    {
        if (IsActiveUI<UILoadingPanel>() == true)
            return true;

        if (m_UILoadingPanel_prefab != null
            && m_UILoadingPanel_prefab.activeSelf == true)
            return true;

        return false;
    }

    public void ShowLoadingPanelPrefab()
    {
        m_UILoadingPanel_prefab.SetActive(true);
    }
    public void HideLoadingPanelPrefab()
    {
        m_UILoadingPanel_prefab.SetActive(false);
    }

    /// <summary>
    /// Asks each shown UI in order and stops at the first that reports the icon position; with no
    /// answer the result is Vector3.zero.
    /// </summary>
    public Vector3 GetCurrencyIconPosition(PriceType _type)
    {
        Vector3 pos = Vector3.zero;
        foreach (var ui in this.m_UIActiveList_All.Iter())
        {
            if (ui.GetCurrencyIconPosition(_type, ref pos) == true)
                break;
        }
        return pos;
    }

    Edelweiss.Coroutine.SafeCoroutine coGoldFx;
    /// <summary>
    /// Stops any running gold roll and, when the value changes, animates the gold icon on every
    /// shown UI. A decrease, no change or non-positive duration sets the final value at once; an
    /// increase fires an effect at the gold icon and rolls the displayed number up.
    /// </summary>
    public void SetGold(int _start, int _target, float _maxDuration = 1.0f)
    {
        Util.StopSafeCoroutine(this, coGoldFx);
        if (_start != _target)
        {
            foreach (var ui in this.m_UIActiveList_All.Iter())
            {
                ui.CurrencyIconAni(PriceType.Gold);
            }
        }

        if (_start >= _target || _maxDuration <= 0.0f)
        {
            SetGoldReal(_target);
        }
        else
        {
            var fxID = TableUtil.GetAddGoldEffect((_target - _start));
            var inst = SingletonDestroy<EffectInstance>.Instance.FireLocal(fxID, transform, Vector3.zero, false);
            inst.transform.position = GetCurrencyIconPosition(PriceType.Gold);
            coGoldFx = Util.StartSafeCoroutine(this, coUpdateRolling(_start, _target, _maxDuration, SetGoldReal));
        }
    }
    /// <summary>
    /// The gold value shown in title bars; it trails the real amount while a roll runs.
    /// </summary>
    public int m_show_soul_gold;

    private void SetGoldReal(int _gold)
    {
        m_show_soul_gold = _gold;
        TitleTopRefresh();
    }

    Edelweiss.Coroutine.SafeCoroutine coStoneFx;
    /// <summary>
    /// The stone counterpart of SetGold, with the same rules.
    /// </summary>
    public void SetStone(int _start, int _target, float _maxDuration = 1.0f)
    {
        Util.StopSafeCoroutine(this, coStoneFx);
        if (_start != _target)
        {
            foreach (var ui in this.m_UIActiveList_All.Iter())
            {
                ui.CurrencyIconAni(PriceType.Stone);
            }
        }

        if (_start >= _target || _maxDuration <= 0.0f)
        {
            SetStoneReal(_target);
        }
        else
        {
            var fxID = TableUtil.GetAddStoneEffect((_target - _start));
            var inst = SingletonDestroy<EffectInstance>.Instance.FireLocal(fxID, transform, Vector3.zero, false);
            inst.transform.position = GetCurrencyIconPosition(PriceType.Stone);
            coStoneFx = Util.StartSafeCoroutine(this, coUpdateRolling(_start, _target, _maxDuration, SetStoneReal));
        }
    }
    public int m_show_soul_stone;
    private void SetStoneReal(int _stone)
    {
        m_show_soul_stone = _stone;
        TitleTopRefresh();
    }

    /// <summary>
    /// Moves _cur toward _target every 0.1 s at the rate that finishes in about _maxDuration, by at
    /// least 1 per step and never past the target, and reports each step through _updateAction. The
    /// first step runs with zero elapsed time and adds 1; for 0 to 100 over 1 s, a later step about
    /// 0.1 s on adds about 10.
    /// </summary>
    IEnumerator coUpdateRolling(int _cur, int _target, float _maxDuration, Action<int> _updateAction)
    {
        float secAddScore = (float)(_target - _cur) / _maxDuration;
        var preTime = Time.unscaledTime;

        while(_target != _cur)
        {
            int addScore = Mathf.CeilToInt(secAddScore * (Time.unscaledTime - preTime));
            preTime = Time.unscaledTime;

            // +값일때
            if (_target > _cur)
            {
                _cur += Mathf.Max(1, addScore);
                if (_target < _cur)
                {
                    _cur = _target;
                }
            }
            else
            {
                _cur += Mathf.Min(-1, addScore);
                if (_target > _cur)
                {
                    _cur = _target;
                }
            }

            if (_updateAction != null)
                _updateAction(_cur);

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Takes these four popups off the active list and deactivates them without calling their
    /// HideUI.
    /// </summary>
    public void ResetUIActive_TrainPopups()
    {
        Instance.RemoveAndHide_InActiveList<UIPopUp_SkillInfo>();
        Instance.RemoveAndHide_InActiveList<UIPopUp_CardInfo>();
        Instance.RemoveAndHide_InActiveList<UIPopUp_TrainInfo>();
        Instance.RemoveAndHide_InActiveList<UIPopUp_HeroList>();
    }

    #region blur

    /// <summary>
    /// Maps each zone to a fixed MapFactor id and applies that entry's BlurBG_A; other zones leave
    /// the current blur texture as it is.
    /// </summary>
    public void SetBlurTextureZone(CameraZone zone)
    {
        var id = 0;
        switch (zone)
        {
            case CameraZone.Zone1: id = 21; break;
            case CameraZone.Zone2: id = 22; break;
            case CameraZone.Zone3: id = 23; break;
        }
        if (id > 0)
        {
            var path = Container<MapFactorManager, MapFactor, int>.map[id].BlurBG_A;
            SetBlurTexture(path);
        }
    }

    public void SetBlurTextureLobby(LobbyMenu _menu)
    {
        var id = 0;
        switch (_menu)
        {
            case LobbyMenu.Train: id = 11; break;
            case LobbyMenu.Temple: id = 12; break;
            case LobbyMenu.Craft: id = 13; break;
            case LobbyMenu.Market: id = 14; break;
        }
        if (id > 0)
        {
            var path = Container<MapFactorManager, MapFactor, int>.map[id].BlurBG_A;
            SetBlurTexture(path);
        }
    }
    /// <summary>
    /// Team 1 uses the map's BlurBG_A, any other team BlurBG_B.
    /// </summary>
    public void SetBlurTextureBattle()
    {
        var stageData = Container<StageManager, Stage, int>.GetData(BattleNet.Instance.GetStageTid());
        var data = Container<MapFactorManager, MapFactor, int>.GetData(stageData.MapID);
        if (BattlenetController.Instance.m_myUser.Team == 1)
        {
            SetBlurTexture(data.BlurBG_A);
        }
        else
        {
            SetBlurTexture(data.BlurBG_B);
        }

    }

    /// <summary>
    /// Sets the global blur texture and a full-screen rect of (0,0,1,1), and enables the
    /// BLUR_BEHIND_SET shader keyword for every shader that reads them.
    /// </summary>
    public void SetBlurTexture(string path)
    {
        var bg = AssetBundleManager.Instance.Load<Texture2D>(AssetBundleType.ui_blurbg, path);
        Shader.SetGlobalTexture("_BlurBehindTex", bg);
        Shader.SetGlobalVector("_BlurBehindRect", new Vector4(0f, 0f, 1f, 1f));
        Shader.EnableKeyword("BLUR_BEHIND_SET");
    }

    #endregion



    /// <summary>
    /// Polls each frame until a T is active or more than 5 seconds of scaled time have passed, then
    /// calls _callback in both cases, so the callback cannot tell which one happened.
    /// </summary>
    public IEnumerator coWaitActiveUI<T>(Action _callback) where T : UIBase
    {
        float waitTime = 0f;
        while (true)
        {
            if (Instance.IsActiveUI<T>())
                break;

            yield return null;

            waitTime += Time.deltaTime;
            if (waitTime > 5f)
            {
                break;
            }
        }

        if (_callback != null)
            _callback();
    }

    /// <summary>
    /// The wait prefab created by name in coInitOnce, separate from the tracked UILoadingPanel;
    /// ShowLoadingPanelPrefab and HideLoadingPanelPrefab expect it to exist.
    /// </summary>
    GameObject m_UILoadingPanel_prefab = null;
}
