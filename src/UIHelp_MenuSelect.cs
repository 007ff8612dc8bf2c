/*
 * Builds the help menu once from the main guide list. It creates one UICell_HelpMenuSelect per
 * guide under MenuGrid and routes each cell's click through OnSelectMenu to the callback given at
 * init.
 */
using System.Collections.Generic;
using UnityEngine;

// 도움말 Design 파일
public class UIHelp_MenuSelect : UIBase
{
	private bool m_inited;

    private System.Action<TBL.GuideTable.Guide> m_OnSelect;
    private List<UICell_HelpMenuSelect> m_menuList = new List<UICell_HelpMenuSelect>();

	

    public void InitOnce(List<TBL.GuideTable.Guide> _mainMenuList, System.Action<TBL.GuideTable.Guide> _OnSelect)
	{

		// A repeated call returns here, so a later list or callback passed in is ignored.
		if (m_inited == true)	return;

        base.InitOnce();

        m_OnSelect = _OnSelect;

        Transform root = transform.Find("Scroll View/Viewport/MenuGrid");
        foreach (TBL.GuideTable.Guide TD in _mainMenuList)
        {
            GameObject PB = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_HelpMenuSelect");
            PB.transform.SetParent(root, false);
            UICell_HelpMenuSelect Cell = PB.AddComponent<UICell_HelpMenuSelect>();
            Cell.SetData(TD);
            Cell.m_OnClickEvent = OnSelectMenu;
            m_menuList.Add(Cell);
        }
        m_inited = true;
	}

    /// <summary>
    /// A null callback makes clicks do nothing instead of throwing.
    /// </summary>
    void OnSelectMenu(TBL.GuideTable.Guide _data)
    {
        if (m_OnSelect != null)
            m_OnSelect(_data);
    }

    public override void ShowUI(params object[] _params)
    {
        base.ShowUI(_params);
        // Cells are refreshed on every show, but only after InitOnce has built them.
        if (m_inited == true)
            foreach (UICell_HelpMenuSelect Cell in m_menuList)
            {
                Cell.RefrashUI();
            }
    }
 }
