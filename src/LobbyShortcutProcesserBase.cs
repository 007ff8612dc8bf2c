/*
 * Base class for lobby shortcut handlers. coLoadAsset is a coroutine that goes through the given
 * UI types one at a time, skipping any prefab already cached in the ui asset bundle. Otherwise it
 * loads the prefab asynchronously and creates and initialises its UI once loaded.
 */
using System;
using System.Collections;

using UnityEngine;

public abstract class LobbyShortcutProcesserBase {
  protected IEnumerator coLoadAsset(params Type[] _asset_list) {
    float loadingStartTime = Time.time;
    for (int i = 0; i < _asset_list.Length; ++i) {
      string assetName = _asset_list[i].ToString();
      AssetBundleType assetType = AssetBundleType.ui;

      // 캐시에 등록 되어 있는지 확인
      if (AssetBundleManager.Instance.IsCachedAsset<GameObject>(assetType, assetName)) {
        continue;
      }

      // 비동기로 UI프리팹 메모리에 올리기.
      yield return Util.StartSafeCoroutine(SoulzMain.Instance, AssetBundleManager.Instance.coLoadAsync<GameObject>(assetType, assetName, 
        (_progress) => {},
        (_loaded_asset) => {
          UIBase uiBase = UIManager.Instance.CreateUI(_asset_list[i]) as UIBase;
          if (uiBase != null) {
            uiBase.InitOnce();
          }
        }));
    }
  }
}
