/*
 * Extension methods that fetch the RectTransform component from a GameObject, or from the
 * GameObject that a component belongs to.
 */
using UnityEngine;

public static class XExtentions
{
	public static RectTransform GetRectTransform(this GameObject _obj)
	{
		return _obj.GetComponent<RectTransform>();
	}

	public static RectTransform GetRectTransform(this Component _comp)
	{
		return _comp.GetComponent<RectTransform>();
	}
}
