/*
 * Pairs a bundle's patch metadata with its loaded AssetBundle and loads assets from it, either at
 * once with Load or over several frames with coLoadAsset, which has to be run as a coroutine. Both
 * give null when the bundle is gone or the name is empty, so after Unload every later load yields
 * null.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AssetBundleRef
{
    [SerializeField]
    private AssetBundlePatchInfo    m_patchInfo;

    /// <summary>
    /// Not serialized, so a deserialized instance has no bundle until Create supplies one.
    /// </summary>
    private AssetBundle             m_assetBundle;

    public static AssetBundleRef Create(AssetBundlePatchInfo _patch_info, AssetBundle _asset_bundle)
    {
        AssetBundleRef ret = new AssetBundleRef();

        ret.m_patchInfo     =_patch_info;
        ret.m_assetBundle   =_asset_bundle;

        return ret;
    }

    public T Load<T>(string _asset_name) where T: UnityEngine.Object
    {
        if(null == m_assetBundle)
        {
            return null;
        }

        if (string.IsNullOrEmpty(_asset_name))
        {
            return null;
        }

        T ret = m_assetBundle.LoadAsset<T>(_asset_name);
        return ret;
    }

    public IEnumerator coLoadAsset<T>(string _asset_name, System.Action<float> _progress_handler, System.Action<T> _complete_handler) where T : UnityEngine.Object
    {
        if (null == m_assetBundle)
        {
            _complete_handler(null);
            yield break;
        }

        if (string.IsNullOrEmpty(_asset_name))
        {
            _complete_handler(null);
            yield break;
        }

        AssetBundleRequest req = m_assetBundle.LoadAssetAsync<T>(_asset_name);
        while (false == req.isDone)
        {
            if (null != _progress_handler)
                _progress_handler(req.progress);

            yield return null;
        }

        // The handler receives null if the loaded object is not a T, and it is called before the
        // final progress report of 1.
        T asset = req.asset as T;
        _complete_handler(asset);

        if (null != _progress_handler)
            _progress_handler(1);
    }

    public void Unload()
    {
        // Passing false frees the bundle data but keeps already loaded assets alive.
        m_assetBundle.Unload(false);
        m_assetBundle=null;
    }
}
