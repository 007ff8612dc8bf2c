/*
 * Extension helpers used across the game: bulk destruction of listed objects, typed child lookup
 * by path, bit-flag tests for several enums, and one-field changes to local position and scale.
 * They also cover delayed callbacks run through SafeCoroutine and Util, hex colour text,
 * fault-tolerant StringBuilder formatting and case-insensitive search. The methods are
 * independent. The coroutine helpers share WaitThenCallback, and each list helper empties its list
 * after destroying the entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Edelweiss.Coroutine;
using UnityEngine;

public static class SoulzUnityExtention
{
    /// <summary>
    /// Destroys each component's whole GameObject, skipping null or already destroyed entries, then
    /// empties the list; Destroy takes effect at the end of the frame.
    /// </summary>
    public static void ClearAndDestroy<T>(this List<T> thisList) where T : Component
    {
        foreach (var component in thisList.Iter())
        {
            if (component != null)
            {
                UnityEngine.Object.Destroy(component.gameObject);
            }
        }
        thisList.Clear();
    }

    //----------------------------------------------------------
    // Name : ClearAndDestroyImmediate()
    // Desc : Immediate 계열 함수는 팝업이 아닌곳에서는 사용하지 않는것이 좋다.
    //----------------------------------------------------------
    public static void ClearAndDestroyImmediate<T>(this List<T> thisList) where T : Component
    {
        // DestroyImmediate removes each object at once, so the entries read as null right after.
        foreach (var component in thisList.Iter())
        {
            if (component != null)
            {
                UnityEngine.Object.DestroyImmediate(component.gameObject);
            }
        }
        thisList.Clear();
    }

    public static void ClearAndDestroy(this List<GameObject> thisList)
    {
        foreach (var component in thisList.Iter())
        {
            if (component != null)
            {
                // Here the entry is itself the GameObject, so it is destroyed directly.
                UnityEngine.Object.Destroy(component);
            }
        }
        thisList.Clear();
    }

    //----------------------------------------------------------
    // Name : ClearAndDestroyImmediate()
    // Desc : Immediate 계열 함수는 팝업이 아닌곳에서는 사용하지 않는것이 좋다.
    //----------------------------------------------------------
    public static void ClearAndDestroyImmediate(this List<GameObject> thisList)
    {
        foreach (var component in thisList.Iter())
        {
            if (component != null)
            {
                UnityEngine.Object.DestroyImmediate(component);
            }
        }
        thisList.Clear();
    }

    #region // Transform
    //----------------------------------------------------------
    // Name : FindChild()
    // Desc : UI 전용이라고 생각하면 안되고,
    // 내 하위에서 path 를 이용하여 컴포넌트를 찾는다.
    //----------------------------------------------------------
    public static T FindChild<T>(this Transform thisTransform, string child_path) where T : Component
    {
        // Find takes a slash-separated path relative to this transform, such as "Panel/Button",
        // and returns null when nothing matches.
        Transform child_tr = thisTransform.Find(child_path);
        if (child_tr == null)
        {
            return null;
        }

        // A request for Transform returns the found transform directly and skips GetComponent.
        if (typeof(T) == typeof(Transform))
        {
            return (child_tr as T);
        }

        T child_comp = child_tr.GetComponent<T>();
        if( child_comp == null )
        {
            return null;
        }

        return child_comp;
    }
    public static T FindChild<T>(this GameObject thisGameObject, string child_path) where T : Component
    {
        return thisGameObject.transform.FindChild<T>(child_path);
    }
    #endregion

    #region // Flag
    // enum<테이블생성X>
    public static bool HasBitFlag(this eDamageFlag    thisFlag, eDamageFlag    otherFlag)    { return ((thisFlag & otherFlag) != 0); }
    /// <summary>
    /// Each of these overloads is true when any bit is shared, not only when all are: A|B tested
    /// against B|C gives true, and any test against 0 gives false.
    /// </summary>
    public static bool HasBitFlag(this PlayerSpawnOption  thisFlag, PlayerSpawnOption  otherFlag)  { return ((thisFlag & otherFlag) != 0); }
    public static bool HasBitFlag(this NewChildOption thisFlag, NewChildOption otherFlag) { return ((thisFlag & otherFlag) != 0); }
    public static bool HasBitFlag(this LogOption          thisFlag, LogOption          otherFlag)          { return ((thisFlag & otherFlag) != 0); }
    public static bool HasBitFlag(this ItemSlotType       thisFlag, ItemSlotType       otherFlag)       { return ((thisFlag & otherFlag) != 0); }

    // enum<테이블생성O>
    public static bool HasBitFlag(this eBuffType thisFlag, eBuffType otherFlag) { return ((thisFlag & otherFlag) != 0); }

    public static bool HasBitFlag(this eTutorialSaveFlag thisFlag, eTutorialSaveFlag otherFlag) { return ((thisFlag & otherFlag) != 0); }

    public static bool HasBitFlag(this UIDebugPanel.eDebugFlag thisFlag, UIDebugPanel.eDebugFlag otherFlag) { return ((thisFlag & otherFlag) != 0); }


    public static string[] GetBitFlagStringList(this System.Enum thisFlag)
    {
        // Enum.ToString on a flags value joins the names with ", ", so A|B becomes "A, B" and then
        // ["A", "B"]; a value with no matching names yields its number.
        string[] thisFlag_strings = thisFlag.ToString().Split(',');
        for (int i = 0; i < thisFlag_strings.Length; i++)
        {
            thisFlag_strings[i] = thisFlag_strings[i].Trim();
        }
        return thisFlag_strings;
    }
    #endregion

    #region // BuffTId
    // eBuffTid
    public static bool CompareBuffTid(this eBuffTid _buff_1, eBuffTid _buff_2) { return GameUtil.CompareBuffTid((int)_buff_1, (int)_buff_2); }
    /// <summary>
    /// Both overloads pass the integer values to GameUtil.CompareBuffTid.
    /// </summary>
    public static bool CompareBuffTid(this eBuffTid _buff_1, int    _buff_2) { return GameUtil.CompareBuffTid((int)_buff_1, _buff_2); }
    #endregion

    #region // Preset
    public static void SetLocalPosX(this Transform thisObj, float new_x)
    {
        // Vector3 is a struct, so the position is read, rebuilt with one field changed and
        // assigned back; the five methods below follow the same pattern.
        var pos = thisObj.localPosition;
        Vector3 newPos = new Vector3(new_x, pos.y, pos.z);
        thisObj.localPosition = newPos;
    }
    public static void SetLocalPosY(this Transform thisObj, float new_y)
    {
        var pos = thisObj.localPosition;
        Vector3 newPos = new Vector3(pos.x, new_y, pos.z);
        thisObj.localPosition = newPos;
    }
    public static void SetLocalPosZ(this Transform thisObj, float new_z)
    {
        var pos = thisObj.localPosition;
        Vector3 newPos = new Vector3(pos.x, pos.y, new_z);
        thisObj.localPosition = newPos;
    }
    public static void SetLocalScaleX(this Transform thisObj, float new_x)
    {
        var scale = thisObj.localScale;
        Vector3 newScale = new Vector3(new_x, scale.y, scale.z);
        thisObj.localScale = newScale;
    }
    public static void SetLocalScaleY(this Transform thisObj, float new_y)
    {
        var scale = thisObj.localScale;
        Vector3 newScale = new Vector3(scale.x, new_y, scale.z);
        thisObj.localScale = newScale;
    }
    public static void SetLocalScaleZ(this Transform thisObj, float new_z)
    {
        var scale = thisObj.localScale;
        Vector3 newScale = new Vector3(scale.x, scale.y, new_z);
        thisObj.localScale = newScale;
    }
    #endregion

    #region // SafeCoroutine
    public static void WaitCoroutineUnique(this MonoBehaviour _parent, ref SafeCoroutine _refCoroutine, float _waitTime, System.Action callback)
    {
        // An inactive parent returns early without starting a coroutine and leaves _refCoroutine
        // unchanged.
        if( !_parent.gameObject.activeInHierarchy )
        {
            return;
        }

        // Stopping the previous wait keeps at most one pending callback per reference field.
        if( _refCoroutine != null )
        {
            Util.StopSafeCoroutine(_parent, _refCoroutine);
        }

        _refCoroutine = Util.StartSafeCoroutine(_parent, WaitThenCallback(_waitTime, callback));
    }

    public static SafeCoroutine WaitCoroutine(this MonoBehaviour _parent, float _waitTime, System.Action callback)
    {
        // Callers get null when the parent is inactive and must check for it.
        if( !_parent.gameObject.activeInHierarchy )
        {
            return null;
        }

        SafeCoroutine coroutine = Util.StartSafeCoroutine(_parent, WaitThenCallback(_waitTime, callback));
        return coroutine;
    }

    public static IEnumerator WaitThenCallback(float time, System.Action callback)
    {
        // WaitForSeconds counts scaled time, so a time scale of 0 holds the callback back.
        yield return new WaitForSeconds(time);
        callback();
    }

    #region // WaitForEndOfFreame...
    public static void WaitForEndOfFrameThenCallback(this MonoBehaviour _thisObj, System.Action callback)
    {
        SafeCoroutine coroutine = Util.StartSafeCoroutine(_thisObj, _WaitForEndOfFrameThenCallback(callback));
    }

    public static IEnumerator _WaitForEndOfFrameThenCallback(System.Action callback)
    {
        // The callback runs after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        callback();
    }
    #endregion
    #endregion


    #region // Color
    public static string ToRgbString(this Color clr)
    {
        // Channels are scaled to 0–255 and truncated, so 0.5 gives 127, "7F"; alpha is dropped,
        // and white gives "FFFFFF".
        int r = (int)(clr.r * 255);
        int g = (int)(clr.g * 255);
        int b = (int)(clr.b * 255);
        return string.Format("{0:X2}{1:X2}{2:X2}", r, g, b);
    }
    #endregion

    #region // StringBuilder
    public static StringBuilder AppendFormatEx(this StringBuilder thisObj, string format, params object[] args)
    {
        // The start length lets a failed format roll back any partial output before the raw format
        // text is appended: with "{0} {1}" and one argument, the builder ends with "{0} {1}".
        int startLength = thisObj.Length;
        try
        {
            // On a format error, appends the format text as it is.
            thisObj.AppendFormat(format, args);
        }
        catch (Exception)
        {
            thisObj.Length = startLength;
            thisObj.Append(format);
        }
        return thisObj;
    }

    public static StringBuilder AppendFormatEx(this StringBuilder thisObj, string format, object arg0)
    {
        // Any exception is ignored, and the builder is returned with whatever was appended.
        try
        {
            thisObj.AppendFormat(format, arg0);
        }
        catch (Exception)
        {
        }
        return thisObj;
    }
    #endregion

    #region // String
    public static bool ContainsIgnoreCaseEx(this string thisObj, string value)
    {
        // Both strings are lowercased with the current culture before an ordinal Contains; a null
        // value or receiver throws.
        CultureInfo culture = CultureInfo.CurrentCulture;
        string lowerThis = thisObj.ToLower(culture);
        string lowerValue = value.ToLower(culture);
        return lowerThis.Contains(lowerValue);
    }
    #endregion
}
