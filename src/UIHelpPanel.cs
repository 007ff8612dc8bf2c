/*
 * A help popup with a scrolling tab list and a content area. The tab list mixes category tabs, the
 * chapter tabs of the selected category placed right after its tab, and one trailing filler cell.
 * ShowUI runs InitOnce and picks a chapter. UpdateMenuList then rebuilds the chapter list and the
 * scroller count, and UpdateSelect shows the content that matches the chapter's guide type. The
 * scroller callbacks GetPrefabType, GetPrefabSize and SetCellView all map data indexes using the
 * shared fields m_selectMainMenuIndex, m_mainMenuList and m_subMenuList, so these must be updated
 * together, before the list refreshes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TBL;
using TBL.DataTable;
using EnhancedUI.EnhancedScroller;

using TBL.GuideTable;
using TBL.StringTable;
using TBL.TutorialTable;
using Action = System.Action;
using Guide = TBL.GuideTable.Guide;
using GuideManager = TBL.GuideTable.GuideManager;

public class UIHelpPanel : UIPopupBase
{
    /// <summary>
    /// Runs on every HideUI; it is replaced on each ShowUI.
    /// </summary>
    System.Action m_OnClose_Event;

    /// <summary>
    /// The scroller's top plus bottom padding; it and the spacing below are used to size the filler
    /// cell.
    /// </summary>
    float m_paddingSize;
    float m_spancingSize;
    
    float m_mainMenuSize;
    float m_subMenuSize;
    /// <summary>
    /// The selected category's position in m_mainMenuList; this is also the data index of its tab,
    /// because chapter tabs come only after it.
    /// </summary>
    int m_selectMainMenuIndex = 0;
    int m_selectMainMenu = 0;            // CategoryID;

    SoulzScrollerController_Multi m_menuList;

    List<Guide> m_mainMenuList = new List<Guide>();
    List<Guide> m_subMenuList = new List<Guide>();

    int m_selectSubMenu = -1;            // ChapterID;
    Text m_selectTile;
    Text m_selectDesc;

    UIHelp_SkillList m_UIHelp_SkillList;
    UIHelp_Tactic m_UIHelp_Tactic;
    UIHelp_MenuSelect m_UIHelp_MenuSelect;
    UIHelp_General m_UIHelp_General;

    bool m_isActive_Exit = true;
    bool m_isActive_Back = false;

    bool m_inited = false;

    public override void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        // 상단 탭 목록
        m_menuList = transform.Find("TabList").gameObject.AddComponent<SoulzScrollerController_Multi>();

        // These lists are indexed by prefab type: 0 is the category tab, 1 the chapter tab and 2
        // the filler, which matches what GetPrefabType returns.
        List<GameObject> gameObjectList = new List<GameObject>();
        List<float> GameObjectSizeList = new List<float>();

        GameObject uiCellMainMenuTab = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_MainMenuTab");
        uiCellMainMenuTab.transform.SetParent(transform, false);
        uiCellMainMenuTab.AddComponent<UICell_MainMenuTab>();
        m_mainMenuSize = XExtentions.GetRectTransform(uiCellMainMenuTab).rect.height;
        gameObjectList.Add(uiCellMainMenuTab);
        GameObjectSizeList.Add(uiCellMainMenuTab.GetComponent<LayoutElement>().minHeight);

        GameObject uiCellSubMenuTab = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_SubMenuTab");
        uiCellSubMenuTab.transform.SetParent(transform, false);
        uiCellSubMenuTab.AddComponent<UICell_SubMenuTab>();
        m_subMenuSize = XExtentions.GetRectTransform(uiCellSubMenuTab).rect.height;
        gameObjectList.Add(uiCellSubMenuTab);
        GameObjectSizeList.Add(uiCellSubMenuTab.GetComponent<LayoutElement>().minHeight);

        GameObject uiCellEmptyDummyTab = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICell_EmptyDummyTab");

        uiCellEmptyDummyTab.transform.SetParent(transform, false);
        EnhancedScroller scroller = m_menuList.GetComponent<EnhancedScroller>();
        m_paddingSize = scroller.padding.top + scroller.padding.bottom;
        m_spancingSize = scroller.spacing;
        // The filler's starting size is the list height minus one category tab, the padding and
        // one spacing; for example 600 - 80 - 20 - 10 = 490.
        float emptyDummyTabSize = XExtentions.GetRectTransform(m_menuList).rect.height
                                           - m_mainMenuSize
                                           - m_paddingSize
                                           - m_spancingSize;

        gameObjectList.Add(uiCellEmptyDummyTab);
        GameObjectSizeList.Add(emptyDummyTabSize);

        m_menuList.Set(0, GameObjectSizeList, gameObjectList, GetPrefabType, SetCellView);
        // Lets the scroller ask for a size for each index, which GetPrefabSize uses to stretch the
        // filler.
        m_menuList.m_getCellSize = GetPrefabSize;
        // 프리팹은 직접 참조를 하지 않기에 필요없는 경우 맨 마지막에 비활성화
        uiCellMainMenuTab.SetActive(false);
        uiCellSubMenuTab.SetActive(false);


        // 메뉴 수집
        foreach (var uiNovelGroupTable in Container<GuideManager, Guide, int>.list.Iter())
        {
            if (!m_mainMenuList.Exists(x => x.CategoryID == uiNovelGroupTable.CategoryID))
            {
                m_mainMenuList.Add(uiNovelGroupTable);
            }
        }

        // Index 0 is read with no check, so an empty guide table makes this throw.
        m_selectMainMenu = m_mainMenuList[0].CategoryID;
        m_selectSubMenu = m_mainMenuList[0].ChapterID;

        m_selectTile = transform.FindChild<Text>("SubTitle");
        m_selectDesc = transform.FindChild<Text>("BriefText");

        m_UIHelp_General = transform.Find("General_Content").gameObject.AddComponent<UIHelp_General>();

        // m_TitleTopPanel is an inherited field; both the exit and back actions close this panel.
        m_TitleTopPanel = CreateTitleTop();
         m_TitleTopPanel.InitOnce(new Action(HideUISelf),
                                          new Action(HideUISelf), 
                                          new GameUtil.OnGotoCashShop_Delegate(PopUp_SoulCashPanel),
                                          new UITitleTop_Panel.OnClick_Help_Delegate(PopUp_HelpPanel), null);

        m_inited = true;
    }

    /// <summary>
    /// Returns 0 for every real tab index. For the filler index, it returns the height left over,
    /// but only when the selected category is the last one: for example height 600, tab 80, padding
    /// 20, 3 chapters of 60 and spacing 10 give 600 - 80 - 20 - 180 - 40 = 280.
    /// </summary>
    float GetPrefabSize(int _dataIndex)
    {
        if (_dataIndex < m_subMenuList.Count + m_mainMenuList.Count)
        {
            return 0.0f;
        }
        else
        {
            if (m_selectMainMenuIndex == m_mainMenuList.Count - 1)
            {
                float val1 = m_subMenuSize * m_subMenuList.Count;
                float val2 = m_spancingSize * (m_subMenuList.Count + 1);

                return XExtentions.GetRectTransform(m_menuList).rect.height
                       - m_mainMenuSize
                       - m_paddingSize
                       - (m_subMenuSize * m_subMenuList.Count)
                       - val2;
            }

            return 0.0f;
        }
    }

    /// <summary>
    /// The data order is: category tabs 0 to the selected index, then the chapter tabs, then the
    /// remaining category tabs, then the filler. For example, with 4 categories, selected index 1
    /// and 3 chapters: 0 and 1 are categories, 2 to 4 are chapters, 5 and 6 are categories, and 7
    /// is the filler.
    /// </summary>
    int GetPrefabType(int _dataIndex)
    {
        if (_dataIndex >= m_subMenuList.Count + m_mainMenuList.Count)
        {
            return 2;
        }
        else if (_dataIndex > m_selectMainMenuIndex && _dataIndex <= m_selectMainMenuIndex + m_subMenuList.Count)
        {
            return 1;
        }
        else
        {
            return 0; // UICell_MainMenuTab
        }
    }

    void SetCellView(GameObject _Go, int _dataIndex)
    {
        // Cells are reused, so each one is turned active again before it is rebound.
        if (_Go == null)
            return;

        _Go.SetActive(true);

        if (_dataIndex >= m_subMenuList.Count + m_mainMenuList.Count)
        {
            return;
        }
        else if (_dataIndex > m_selectMainMenuIndex && _dataIndex <= m_selectMainMenuIndex + m_subMenuList.Count)
        {
            // Turns a data index into a chapter index: with selected index 1, data index 3 gives 3
            // - 1 - 1 = 1.
            int index = _dataIndex - m_selectMainMenuIndex - 1;

            var cell = _Go.GetComponent<UICell_SubMenuTab>();
            cell.SetData(m_subMenuList[index]);
            cell.SetSelected(m_selectSubMenu == m_subMenuList[index].ChapterID);
            // Callbacks and selection are set again on every bind, because a reused cell may have
            // shown another row.
            cell.m_OnClickEvent = OnClickSubMenu;
        }
        else
        {
            int index = _dataIndex;
            if (_dataIndex > m_selectMainMenuIndex + m_subMenuList.Count)
            {
                // Category tabs after the chapter block move back by the chapter count: with 3
                // chapters, data index 5 maps to category 2.
                index = _dataIndex - m_subMenuList.Count;
            }
            
            var cell = _Go.GetComponent<UICell_MainMenuTab>();
            cell.SetData(m_mainMenuList[index]);
            cell.SetSelected(m_selectMainMenuIndex == index);        
            cell.m_OnClickEvent = OnClickMainMenu;
        }
    }

    void OnClickSubMenu(Guide _data)
    {
        m_selectSubMenu = _data.ChapterID;
        // The tab count does not change, so only the visible cells are rebound to move the
        // selection mark.
        m_menuList.RefreshActiveCellViews();

        UpdateSelect();
    }

    void OnClickMainMenu(Guide _data)
    {
        // Choosing a category closes the category picker overlay if it has been loaded.
        if (m_UIHelp_MenuSelect != null)
        {
            m_UIHelp_MenuSelect.HideUI();
        }

        m_selectMainMenu = _data.CategoryID;
        m_selectSubMenu = _data.ChapterID;

        UpdateMenuList();
        UpdateSelect();
    }

    /// <summary>
    /// Each optional part gets its component and InitOnce only the first time it loads, and is then
    /// hidden until UpdateSelect or ShowUI calls for it.
    /// </summary>
    public override void OnLoadedPart(string str)
    {
        base.OnLoadedPart(str);

        if (str == "SkillList" && m_UIHelp_SkillList == null)
        {
            m_UIHelp_SkillList = transform.Find("SkillList").gameObject.AddComponent<UIHelp_SkillList>();
            m_UIHelp_SkillList.InitOnce();
            m_UIHelp_SkillList.HideUI();
        }
        else if(str == "Tactic" && m_UIHelp_Tactic == null)
        {
            m_UIHelp_Tactic = transform.Find("Tactic").gameObject.AddComponent<UIHelp_Tactic>();
            m_UIHelp_Tactic.InitOnce();
            m_UIHelp_Tactic.HideUI();
        }
        else if (str == "MenuSelect" && m_UIHelp_MenuSelect == null)
        {
            m_UIHelp_MenuSelect = transform.Find("MenuSelect").gameObject.AddComponent<UIHelp_MenuSelect>();
            // The picker gets the category list and routes its choice through OnClickMainMenu, the
            // same path a tab click takes.
            m_UIHelp_MenuSelect.InitOnce(m_mainMenuList, OnClickMainMenu);
            m_UIHelp_MenuSelect.HideUI();
        }
    }

    /// <summary>
    /// The arguments are packed in the order that ShowUI casts them back: chapter ID, exit flag,
    /// back flag, close event.
    /// </summary>
    public static void ShowUIHelper(int _chapterID, bool _isActive_Exit, bool _isActive_Back, System.Action _OnClose_Event)
    {
        UIManager.Instance.ShowUI<UIHelpPanel>(_chapterID, _isActive_Exit, _isActive_Back, _OnClose_Event);
    }

    public override void ShowUI_PostProcess()
    {
        base.ShowUI_PostProcess();

        if (LobbyController.Instance != null)
        {
            LobbyController.Instance.HideLobbyDefaultPanel();
        }
    }

    public override void ShowUI(params object[] _params)
    {
        base.ShowUI(_params);

        InitOnce();

        int chapterID = (int)_params[0];
        m_isActive_Exit = (bool)_params[1];
        m_isActive_Back = (bool)_params[2];
        m_OnClose_Event = (System.Action)_params[3];
        
        // A known chapter opens its category and chapter directly. Otherwise the category picker
        // is loaded and shown, and all content panels are hidden.
        Guide tbl = Container<GuideManager, Guide, int>.list.Find(x => x.ChapterID == chapterID);
        if (tbl != null)
        {
            m_selectMainMenu = tbl.CategoryID;
            m_selectSubMenu = tbl.ChapterID;
            if (m_UIHelp_MenuSelect != null)
            {
                m_UIHelp_MenuSelect.HideUI();
            }
            UpdateMenuList();
            UpdateSelect();
        }
        else
        {
            if (partLoadList.Contains("MenuSelect"))
            {
                // LoadPart is called only when the part is in the load list. The picker is shown
                // only if its component already exists.
                LoadPart("MenuSelect");
            }
            
            if (m_UIHelp_MenuSelect != null)
            {
                m_UIHelp_MenuSelect.ShowUI();
            }

            if (m_UIHelp_SkillList != null)
            {
                m_UIHelp_SkillList.HideUI();
            }
            if (m_UIHelp_Tactic != null)
            {
                m_UIHelp_Tactic.HideUI();
            }
            m_UIHelp_General.HideUI();
        }

        m_TitleTopPanel.SetData(eTitleMenuID.Help, m_isActive_Exit, m_isActive_Back);
        // Moving the title bar to the last sibling draws it above the content panels.
        m_TitleTopPanel.GetComponent<RectTransform>().SetAsLastSibling();
    }

    void UpdateSelect()
    {
        // The search covers only the current chapter list, so UpdateMenuList must run first; a
        // chapter outside the selected category leaves the content unchanged.
        Guide tbl = m_subMenuList.Find(x => x.ChapterID == m_selectSubMenu);
        if (tbl != null)
        {
            m_selectTile.text = TableUtil.GetGuideString(tbl.ChaterStringID);
            m_selectDesc.text = TableUtil.GetGuideString(tbl.BriefStringID);

            // These four guide types share the general content panel. Hero_SlotSkill shows the
            // skill list using the first DetailText entry, Tactic shows the tactic part, and any
            // other type leaves the panels as they were.
            if (tbl.GuideType == (int)eUIHelpPanelSubMenu.Baireuk_Guide ||
                tbl.GuideType == (int)eUIHelpPanelSubMenu.Knight_Guide ||
                tbl.GuideType == (int)eUIHelpPanelSubMenu.Raven_Guide ||
                tbl.GuideType == (int)eUIHelpPanelSubMenu.Witch_Guide)
            {
                if (m_UIHelp_SkillList != null)
                {
                    m_UIHelp_SkillList.HideUI();
                }
                if (m_UIHelp_Tactic != null)
                {
                    m_UIHelp_Tactic.HideUI();
                }

                m_UIHelp_General.ShowUI();
                m_UIHelp_General.SetData(tbl);
            }
            else if (tbl.GuideType == (int)eUIHelpPanelSubMenu.Hero_SlotSkill)
            {
                m_UIHelp_General.HideUI();
                if (m_UIHelp_Tactic != null)
                {
                    m_UIHelp_Tactic.HideUI();
                }

                if (partLoadList.Contains("SkillList"))
                {
                    LoadPart("SkillList");
                }
                if (m_UIHelp_SkillList != null)
                {
                    m_UIHelp_SkillList.ShowUI();
                    m_UIHelp_SkillList.SetData(tbl.DetailText[0]);
                }
            }
            else if (tbl.GuideType == (int)eUIHelpPanelSubMenu.Tactic)
            {
                m_UIHelp_General.HideUI();
                if (m_UIHelp_SkillList != null)
                {
                    m_UIHelp_SkillList.HideUI();
                }
                if (partLoadList.Contains("Tactic"))
                {
                    LoadPart("Tactic");
                }
                if (m_UIHelp_Tactic != null)
                {
                    m_UIHelp_Tactic.ShowUI();
                }
            }
        }
    }

    void UpdateMenuList()
    {
        m_subMenuList.Clear();
        // The cleared list is then replaced by a new list from FindAll, holding this category's
        // chapters in table order.
        m_subMenuList = Container<GuideManager, Guide, int>.list.FindAll(x => x.CategoryID == m_selectMainMenu);

        int count = m_mainMenuList.Count + m_subMenuList.Count;

        m_selectMainMenuIndex = m_mainMenuList.FindIndex(u => u.CategoryID == m_selectMainMenu);

        // The extra count is the filler cell after the last tab.
        m_menuList.SetCount(count + 1, true);
        // Scrolls so the selected category's tab, with its chapter tabs below it, comes into view.
        m_menuList.JumpToIndexForce(m_selectMainMenuIndex, 0.1f);
    }

    public override void HideUI()
    {
        base.HideUI();

        // The close event runs on every hide, whether from the title bar or another caller.
        if (m_OnClose_Event != null)
            m_OnClose_Event();
    }
}
