/*
 * Tip button that can show one of four icon layouts. InitOnce wires the click handler and maps
 * each layout to an icon child and a title string ID. SetData shows only the chosen icon and sets
 * the title text. InitOnce must run before SetData, which uses the cached title text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIUpgradeTipButton : MonoBehaviour
{
	public enum eLayout
	{
		Craft,
		Shop,
		Train,
		Temple
	}

	Text m_menuTitle_text;

    bool m_inited;

    Dictionary<eLayout, Transform> m_layoutDic = new Dictionary<eLayout, Transform>();

	Dictionary<eLayout, eStringID> m_menuTitleID = new Dictionary<eLayout, eStringID>();

	//==============================================================================
	public void InitOnce(UnityAction _OnClick_Event)
    {
        if (m_inited)
        {
            return;
        }
        // The flag is set before the lookups, so later calls return at once, even if a lookup
        // throws.
        m_inited = true;

        // communication event handler
        var soulzButtonCS = transform.FindChild<UISoulzButton>("btn_area");
        // Only the handler passed on the first call is attached; later handlers are ignored.
        soulzButtonCS.onClick.AddListener(_OnClick_Event);

        // layout root
        m_layoutDic.Clear();
        m_layoutDic.Add(eLayout.Craft, transform.Find("Forge_Icon"));
        m_layoutDic.Add(eLayout.Shop, transform.Find("Market_Icon"));
        m_layoutDic.Add(eLayout.Train, transform.Find("Train_Icon"));
        m_layoutDic.Add(eLayout.Temple, transform.Find("Temple_Icon"));
		m_menuTitle_text= transform.FindChild<Text>("MenuTitle_text");

		m_menuTitleID.Clear ();
		m_menuTitleID.Add (eLayout.Craft, eStringID.MenuCraft);
		m_menuTitleID.Add (eLayout.Shop, eStringID.MenuShop);
		m_menuTitleID.Add (eLayout.Train, eStringID.MenuTrain);
		m_menuTitleID.Add (eLayout.Temple, eStringID.MenuTemple);
    }

    public void SetData(eLayout _layout)
    {
        foreach (var pair in m_layoutDic)
        {
            // A layout whose child was not found is skipped.
            if (pair.Value != null)
            {
                pair.Value.gameObject.SetActive(pair.Key == _layout);
            }
        }
		var strTitle = string.Empty;
		// All four layouts are mapped, so the empty title applies only to a value outside the
		// enum.
		if(m_menuTitleID.ContainsKey(_layout))
		{
			strTitle = TableUtil.GetString(m_menuTitleID[_layout]);
		}  
		m_menuTitle_text.text = strTitle;
    }
}
