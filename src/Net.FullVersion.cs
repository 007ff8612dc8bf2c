/*
 * Builds a longer version string by appending an extra part to version: the asset bundle version
 * on mobile, otherwise the third dot-separated field of version itself.
 */
using System;
using UnityEngine;


// 네트워크+Nas.
public partial class Net
{
    public string full_version 
    { 
        get 
        {
            var auxiliary_ver = string.Empty;
            
            if(Application.isMobilePlatform) 
            {
                auxiliary_ver = AssetBundleManager.Instance.GetAssetVersion();
            }
            else 
            {
                auxiliary_ver = this.version.Split (new char[] {'.'})[2];
            }
            
            if(! string.IsNullOrEmpty(auxiliary_ver))
            {
                return this.version + "." + auxiliary_ver;
            }
            else 
            {
                return this.version;
            }
        } 
    }
}
