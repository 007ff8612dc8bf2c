/*
 * Small UI helpers for Unity GameObjects, RectTransforms and Graphics: building hierarchy paths,
 * null-tolerant activation and coloring, price formatting, swapping one transform in for another,
 * anchor and pivot presets, mapping world points into UI rectangles, and changing a color's alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIUtil
{
    public enum eAnchor
    {
        ExpandAll,
        Center,
        Top
    }

    public enum ePivot
    {
        ExpandAll,
        Center,
        Top
    }

    /// <summary>
    /// Walks up the parents, prepending each name with token, and stops below top_most or at the
    /// scene root. For example, Root/Panel/Button with top_most Root gives "Panel/Button", and with
    /// a null top_most gives "Root/Panel/Button".
    /// </summary>
    public static string GetHierarchyPath(GameObject obj, string token = "/", Transform top_most = null)
    {
        if (obj == null)
            return string.Empty;

        string full_path = obj.name;

        // 자기 자신이 비대상 위치(최상단)시는, 자기자신의 이름만 리턴한다.
        if (obj.transform == top_most)
            return full_path;

        while (obj.transform.parent != null && obj.transform.parent != top_most)
        {
            obj = obj.transform.parent.gameObject;
            full_path = obj.name + token + full_path;
        }

        return full_path;
    }

    public static void SetActive(GameObject target, bool value)
    {
        SetActiveProcess(target, value);
    }

    public static void SetActive(Transform target, bool value)
    {
        SetActiveProcess(target.gameObject, value);
    }

    public static void SetActive(Component target, bool value)
    {
        SetActiveProcess(target.gameObject, value);
    }

    /// <summary>
    /// SetActive is called only when the state actually changes.
    /// </summary>
    static void SetActiveProcess(GameObject target, bool value)
    {
        if (target == null)
            return;

        if (target.activeSelf == value)
            return;

        target.SetActive(value);
    }

    public static void SetColor(Graphic target, Color color)
    {
        if (target == null)
            return;

        target.color = color;
    }

    /// <summary>
    /// "N0" adds group separators and no decimals according to the current culture, for example
    /// 12345 becomes "12,345" in English.
    /// </summary>
    public static string ToPriceString(this int price_value)
    {
        return price_value.ToString("N0");
    }

    public static string ToPriceString(this float price_value)
    {
        return price_value.ToString("F2");
    }

    #region UI object화면(Inspector)에서 서로 바꾸기

    /// <summary>
    /// The new transform takes the original's parent (keeping its local values), sibling slot, name
    /// and localPosition. Then the original's GameObject is destroyed through Unity's deferred
    /// Destroy.
    /// </summary>
    public static void ReplaceTransform(Transform origin, Transform newone)
    {
        newone.SetParent(origin.parent, false);
        newone.SetSiblingIndex(origin.GetSiblingIndex());
        newone.name = origin.name;
        newone.localPosition = origin.localPosition;
        GameObject.Destroy(origin.gameObject);
    }

    #endregion



    /// <summary>
    /// Center and Top use a single anchor point, at the middle or the top-center, while ExpandAll
    /// stretches to the parent's full rect.
    /// </summary>
    public static void SetAnchor(RectTransform _rect, eAnchor _type)
    {
        if (_rect == null)
            return;

        if (_type == eAnchor.Center)
        {
            _rect.anchorMin = Vector2.one * 0.5f;
            _rect.anchorMax = Vector2.one * 0.5f;
        }
        else if (_type == eAnchor.ExpandAll)
        {
            _rect.anchorMin = Vector2.zero;
            _rect.anchorMax = Vector2.one;
        }
        else if (_type == eAnchor.Top)
        {
            _rect.anchorMin = new Vector2(0.5f, 1f);
            _rect.anchorMax = new Vector2(0.5f, 1f);
        }
    }

    /// <summary>
    /// ExpandAll has no branch here, so it leaves the pivot unchanged.
    /// </summary>
    public static void SetPivot(RectTransform _rect, ePivot _type)
    {
        if (_rect == null)
            return;

        if (_type == ePivot.Center)
        {
            _rect.pivot = Vector2.one * 0.5f;
        }
        else if (_type == ePivot.Top)
        {
            _rect.pivot = new Vector2(0.5f, 1f);
        }
    }

    /// <summary>
    /// Projects the world point to screen space with the world camera, then converts it to local
    /// coordinates of the rectangle through the UI camera. The Vector2 result is returned with z
    /// equal to 0.
    /// </summary>
    public static Vector3 WorldPointToScreenLocalPoint(Camera world_cam, Vector3 world_point, Camera ui_cam, RectTransform to_find_a_point_inside)
    {
        Vector2 temp = RectTransformUtility.WorldToScreenPoint(world_cam, world_point);
        Vector2 result;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(to_find_a_point_inside, temp, ui_cam, out result);
        return result;
    }


    /// <summary>
    /// Returns a copy with the same RGB and the given alpha; the input color is not changed.
    /// </summary>
    public static Color GetChangeColor(Color _originColor, float _alpha)
    {
        Color _temp = new Color();
        _temp.r = _originColor.r;
        _temp.g = _originColor.g;
        _temp.b = _originColor.b;
        _temp.a = _alpha;

        return _temp;
    }
}
