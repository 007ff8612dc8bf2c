/*
 * Maps identifier strings to colours set in the inspector. Matching ignores case because lookups
 * go through a lowercase dictionary, which is built once on first use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIColorTable : MonoBehaviour
{
	[Serializable]
	public struct ColorParam
	{
		public string identifier;
		public Color color;
	}

	public string identifier;
	public List<ColorParam> colorList = new List<ColorParam>();

	bool is_inited = false;

	Dictionary<string, ColorParam> colorDic = new Dictionary<string, ColorParam>();

	void Start()
	{
		enabled = false;

		InitOnce();
	}

	public void InitOnce()
	{
		if (is_inited)
			return;

		colorDic.Clear();

		foreach (var item in colorList)
		{
			var s = item.identifier.ToLower();

			// With duplicate identifiers, differing only in case or not, the first entry in
			// colorList wins.
			if (!colorDic.ContainsKey(s))
				colorDic.Add(s, item);
		}

		is_inited = true;
	}

	public Color GetColor(string identifier)
	{
		InitOnce();

		ColorParam result = new ColorParam();

		// Null, empty or unknown identifiers all return the default Color, with every component
		// zero.
		if (String.IsNullOrEmpty(identifier))
			return result.color;

		colorDic.TryGetValue(identifier.ToLower(), out result);

		return result.color;
	}
}
