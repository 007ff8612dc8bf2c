/*
 * Pairs an asset bundle type with an asset name; Create fills both fields of a new value in one
 * call.
 */
using UnityEngine;
using Edelweiss.Coroutine;

public struct AssetBundleLoadInfo {
    public AssetBundleType abType;
    public string assetName;

    public static AssetBundleLoadInfo Create(AssetBundleType _abType, string _assetName) {
        AssetBundleLoadInfo createInfo = new AssetBundleLoadInfo();
        createInfo.abType = _abType;
        createInfo.assetName = _assetName;
        return createInfo;
    }
}
