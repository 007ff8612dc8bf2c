using UnityEngine;
using System.Collections.Generic;

public static class AssetBundleTypeUtil
{
    /// <summary>
    /// AssetBundleType을 번들 Tag로 변환.
    /// 예로, AssetBundleType::Maps_Chevalin가 들어 왔다면,
    /// "maps.chevalin"으로 변환 될 것입니다.
    /// </summary>
    /// <param name="_ab_type"></param>
    /// <returns></returns>
    public static string AssetBundleType_To_AssetBundleTag(AssetBundleType _ab_type)
    {
        // Each underscore becomes a dot, e.g. Maps_Chevalin gives "maps.chevalin".
        string tag = _ab_type.ToString().Replace('_', '.'); //Maps_Chevalin --> Maps.Chevalin
        tag = tag.ToLower();    //maps.chevalin
        return tag;
    }


    /// <summary>
    /// ex> AssetBundleType::Effects -> "effects"로 변환해 줍니다.
    /// </summary>
    /// <param name="_ab_type"></param>
    /// <returns></returns>
    public static string AssetBundleType_To_AssetBundleDirPath(AssetBundleType _ab_type)
    {
        // Same mapping as the tag but with slashes, giving a folder path such as "maps/chevalin".
        string tag = _ab_type.ToString().Replace('_', '/'); //Maps_Chevalin --> Maps/Chevalin
        tag = tag.ToLower();    //maps/chevalin
        return tag;
    }


    /// <summary>
    /// 번들 Tag로 AssetBundle 타입을 찾아낸다.
    /// 예로, "maps.chevalin"  or "maps.chevalin.depth1"을 가지고, 
    /// AssetBundleType::Maps_Chevalin을 찾아낸다.
    /// </summary>
    /// <param name="_bundle_tag"></param>
    /// <returns></returns>
    public static AssetBundleType FindAssetBundleTypeFromBundleTag(string _bundle_tag)
    {
        string error;
        return FindAssetBundleTypeFromBundleTag(_bundle_tag, out error);
    }


    public static AssetBundleType FindAssetBundleTypeFromBundleTag(string _bundle_tag, out string _error)
    {
        _error = string.Empty;

        // Turns the tag back into enum-name form so it can be prefix-matched, e.g.
        // "maps.chevalin.depth1" becomes "maps_chevalin_depth1".
        string test_string = _bundle_tag.Replace('.', '_').ToLower();

        List<string> list = new List<string>(System.Enum.GetNames(typeof(AssetBundleType)));
        // Prefix match, so extra trailing segments still resolve. Matching is case-insensitive on
        // both sides.
        List<string> find = list.FindAll(it => test_string.StartsWith(it.ToLower()));

        if (find.Count == 0)
        {
            _error = "fail AssetBundleTagToAssetBundleType: " + _bundle_tag;
            return AssetBundleType.None;
        }

        // The longest matching name wins: "maps_chevalin_depth1" prefers Maps_Chevalin over a
        // shorter Maps. When lengths tie, the first in enum order is kept.
        int index = 0;
        int max_length = 0;
        for (int i = 0; i < find.Count; ++i)
        {
            int length = find[i].Length;
            if (max_length < length)
            {
                max_length = length;
                index = i;
            }
        }
        
        string string_enum = find[index];
        object autoEnum = Util.StringToEnum<AssetBundleType>(string_enum);
        // Returns None with an error message instead of throwing, the same as when no name
        // matches.
        if (autoEnum == null)
        {
            _error = "fail AssetBundleTagToAssetBundleType: " + _bundle_tag;
            return AssetBundleType.None;
        }

        AssetBundleType enumAssetBundleType = (AssetBundleType)autoEnum;
        return enumAssetBundleType;
    }
}
