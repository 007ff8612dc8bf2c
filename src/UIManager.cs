/*
 * Sets up the UI manager once per lifetime and preloads the built-in UI assets a scene needs.
 * coInitOnce finds the three UI roots by path and gathers every RectTransform under them, plus the
 * cheat button, into m_UIRootListAll. It resizes that list to the screen and creates the wait
 * prefab and the scene loading panel; the m_inited flag turns later runs into no-ops.
 * coReloadBuiltInAsset builds a list of asset names, adds the debug panel when logging is shown
 * and the login panel for the login scene, then loads each uncached one in turn.
 */
using System.Collections;
using System.Collections.Generic;
using TBL;
using TBL.ClientTable;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class UIManager : MonoBehaviour
{
    bool m_inited = false;
    /// <summary>
    /// The coroutine ends with yield break and never yields a frame, so all of its work happens on
    /// the first step and a caller that yields on it resumes in the same frame.
    /// </summary>
    public IEnumerator coInitOnce()
    {
        float startTime = Time.realtimeSinceStartup;

        if (m_inited == false)
        {
            // The roots are resolved first because the root list, the hand guide lookups and
            // GetUIRootSystem further down all read these fields.
            m_UIRootMain = SoulzUnityExtention.FindChild<RectTransform>(transform, "UIRootMain");
            m_UIRootPopup = SoulzUnityExtention.FindChild<RectTransform>(transform, "UIRootPopup");
            m_UIRootSystemPopup = SoulzUnityExtention.FindChild<RectTransform>(transform, "UIRootSystemPopup");

            // GetComponentsInChildren returns the root itself and, by default, only active
            // descendants, so nested RectTransforms are resized and recentered along with the
            // roots.
            m_UIRootListAll.AddRange(new List<RectTransform>(m_UIRootMain.GetComponentsInChildren<RectTransform>()));
            m_UIRootListAll.AddRange(new List<RectTransform>(m_UIRootPopup.GetComponentsInChildren<RectTransform>()));
            m_UIRootListAll.AddRange(new List<RectTransform>(m_UIRootSystemPopup.GetComponentsInChildren<RectTransform>()));
            m_UIRootListAll.Add(SoulzUnityExtention.FindChild<RectTransform>(transform, "UICheat_Button"));

            var canvas_scaler = GetComponent<CanvasScaler>();
            // Sizing runs only once the list is complete; without a CanvasScaler on this object
            // the call returns and nothing is resized.
            UIManager.SetUIRootSizeWithCurrentScreen(canvas_scaler, m_UIRootListAll);

            m_handGuideRoot = SoulzUnityExtention.FindChild<RectTransform>(transform, "UIRootSystemPopup/UIHandGuide");
            m_handGuideAutoRoot = SoulzUnityExtention.FindChild<RectTransform>(transform, "UIRootPopup/UIPart_HandGuide_Auto");

            //WaitPanel
            m_UILoadingPanel_prefab = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UILoadingPanel_prefab");
            // Parented with worldPositionStays false so it adopts the system-popup root's layout,
            // then hidden until coShowUI or ShowLoadingPanelPrefab turns it on.
            m_UILoadingPanel_prefab.transform.SetParent(GetUIRootSystem(), false);
            m_UILoadingPanel_prefab.SetActive(false);

            //UISceneLoadingPanel
            m_UISceneLoadingPanel = CreateUI<UISceneLoadingPanel>();
            // CreateUI registers the panel by type name, so later CreateUI or GetUI_N calls for
            // this type return this same instance.
            m_UISceneLoadingPanel.InitOnce();

            m_uiCheatButtonRoot = transform.Find("UICheat_Button");
            gmsSystemMessage = SoulzUnityExtention.FindChild<Transform>(transform, "UIRootSystemPopup/UISystemMessage_comp_GMS");

            // Both text objects are kept so coShowDeepLinkSystemMsg can write the same message
            // into each of them.
            m_deeplinkMessageRoot = SoulzUnityExtention.FindChild<Transform>(transform, "UIRootSystemPopup/UIDeepLinkMessage_comp").gameObject;
            m_deeplinkMessageText = new List<Text>(
                new Text[]{
                    SoulzUnityExtention.FindChild<Text>(transform, "UIRootSystemPopup/UIDeepLinkMessage_comp/SystemText"),
                    SoulzUnityExtention.FindChild<Text>(transform, "UIRootSystemPopup/UIDeepLinkMessage_comp/SystemTextPrefab")
                });

            // Set last, so a later call skips the whole block, including the AddRange calls that
            // would otherwise append every root a second time.
            m_inited = true;
        }
        yield break;
    }

    /// <summary>
    /// Preloads the UI prefabs that ship with the build; the names are type names because CreateUI
    /// loads each asset by _type.ToString().
    /// </summary>
    public IEnumerator coReloadBuiltInAsset(SceneName _sceneName)
    {
        float startTime = Time.realtimeSinceStartup;

        // Type.ToString gives the namespace-qualified full name, which must equal the asset name;
        // the one plain string is the prefab that coInitOnce creates by that name.
        var builtinAssetNameList = new List<string>(
            new string[]{
                typeof(UISceneLoadingPanel).ToString(),
                typeof(UIPopUp_AskPanel_General).ToString(),
                typeof(UILoadingPanel).ToString(),
                typeof(UIPopup_Notify).ToString(),
                typeof(UIPopUp_NotifyPatch).ToString(),
                typeof(UIPopUp_QuitApp).ToString(),
                typeof(UIPopUp_NetworkUnstable).ToString(),
                typeof(UIPopUp_ServerError).ToString(),
                "UILoadingPanel_prefab",
                typeof(UICheat_Button).ToString()
            });

        if (SoulzMain.IsShowLog())
            builtinAssetNameList.Add(typeof(UIDebugPanel).ToString());

        if (_sceneName == SceneName.login)
            builtinAssetNameList.Add(typeof(UILoginPanel).ToString());

        foreach (var builtinAssetName in builtinAssetNameList)
        {
            // Assets already in the cache are skipped, so a repeated scene change loads only what
            // RemoveInstacne released in the meantime.
            if (AssetBundleManager.Instance.IsCachedAsset<GameObject>(AssetBundleType.ui, builtinAssetName))
                continue;

            // Each load is awaited before the next one starts, so the loads run in sequence and
            // the coroutine finishes only after the last one.
            yield return StartCoroutine(AssetBundleManager.Instance.coLoadBuiltinResourceAsync<GameObject>(AssetBundleType.ui, builtinAssetName, null, null));
        }
    }
}
