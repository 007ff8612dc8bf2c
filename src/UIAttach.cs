/*
 * Placeholder that replaces itself with a UI prefab from the ui asset bundle, named after the
 * placeholder object. Loading happens on Start when autoLoad is set, synchronously through Load,
 * or asynchronously through LoadAsync. CreatePrefab puts the instance where the placeholder was,
 * reports it to the nearest UIBase ancestor and destroys the placeholder.
 */
using UnityEngine;
using System;
using Edelweiss.Coroutine;

public class UIAttach : MonoBehaviour
{

    public bool autoLoad = false;


    // Use this for initialization
    void Start()
    {
        if (false == autoLoad)
        {
            return;
        }

        Load();
    }

    public GameObject Load()
    {
        string vAssetName = name;
        GameObject loadedAsset = AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.ui, vAssetName);

        return CreatePrefab(loadedAsset);
    }

    public void LoadAsync(Action<GameObject> _complete)
    {
        UIManager.Instance.ShowLoadingPanelPrefab();
        string vAssetName = name;
        Util.StartSafeCoroutine(this, AssetBundleManager.Instance.coLoadAsync<GameObject>(AssetBundleType.ui, vAssetName, (__progress) =>
        {

        }, (__loadedAsset) =>
        {
            var vPrefab = CreatePrefab(__loadedAsset as GameObject);

            // The caller receives the instance before the loading panel shown at the start is
            // hidden.
            _complete(vPrefab);
            UIManager.Instance.HideLoadingPanelPrefab();
        }));
    }

    GameObject CreatePrefab(GameObject _loadedAsset)
    {
        var obj = AssetBundleManager.Instance.CreateObject(_loadedAsset);
        var objName = obj.name.Replace("(Clone)", string.Empty);
        var parentName = transform.parent.name.Replace("(Clone)", string.Empty);
        // Drops the clone suffix and the parent-name prefix: a parent named ArenaPanel(Clone) and
        // an asset named ArenaPanel_Header give Header.
        obj.name = objName.Replace(parentName + "_", string.Empty);
        obj.transform.SetParent(transform.parent, false);
        // Taking the placeholder's sibling index keeps the layout order; Destroy is deferred, so
        // the placeholder still holds that slot this frame.
        obj.transform.SetSiblingIndex(transform.GetSiblingIndex());

        var uiBase_Parent = FindUIBaseInParent(transform);
        if (null != uiBase_Parent)
        {
            uiBase_Parent.OnLoadedPart(obj.name);
        }

        Destroy(gameObject);
        return obj;
    }

    public UIBase FindUIBaseInParent(Transform trans)
    {
        // The search starts at the parent, never at trans itself, and returns null at the
        // hierarchy root.
        if (null == trans || null == trans.parent)
        {
            return null;
        }

        var uiBase = trans.parent.GetComponent<UIBase>();
        if (null == uiBase)
        {
            return FindUIBaseInParent(trans.parent);
        }

        return uiBase;
    }

    void LoadPrefabAsync(AssetBundleType _abType, string _assetName, Action<GameObject> _loadComplete)
    {
    }

}
