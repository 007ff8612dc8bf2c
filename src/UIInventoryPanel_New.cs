/*
 * Shows the player's owned items (count above zero) split into three tabs (item, skill and other)
 * in a scroller of five-slot rows, with a detail panel and use flows for the selected entry.
 * UpdateUI rebuilds m_itemDatas from SoulzData.mainData.t_item and sets the row count. The
 * scroller then calls SetCellView for each visible row, and a slot click calls OnClick_Select with
 * an index into m_itemDatas. That selection goes to one of three info panels, whose close, hero
 * and use callbacks come back into this class. m_selectItem is the shared state read by the cell
 * highlight, the info panels, the hero list and the use flows. ShowUI must run InitOnce before
 * UpdateUI, because UpdateUI uses the buttons, labels and scroller built there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TBL;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

public class UIInventoryPanel_New : UIPopupBase
{
    /// <summary>
    /// Tab being shown. Other holds every tid that is neither an item tid nor a skill tid, so item
    /// boxes land there.
    /// </summary>
    enum eInvenType
    {
        Item,
        Skill,
        Other,
    }
    /// <summary>
    /// Only Lobby versus any other value matters here: it picks the title bar arguments in UpdateUI
    /// and whether HideUI notifies LobbyController.
    /// </summary>
    public enum eOpenType
    {
        Lobby,
        Craft,
        Train,
        Market,
    }
    /// <summary>
    /// Remembered so that ManagedRefresh and the UseItem update callback rebuild the same tab the
    /// user is looking at.
    /// </summary>
    eInvenType m_invenType = eInvenType.Item;
    eOpenType m_OpenType = eOpenType.Lobby;
    /// <summary>
    /// Invoked at the end of every HideUI when set. ShowUI replaces it on each open.
    /// </summary>
    Action m_OnClose_Event;

    SoulzScrollerController m_scroler;
    /// <summary>
    /// Null while no info panel is open. SetCellView compares it by reference to draw the
    /// highlight, so ManagedRefresh rebinds it to the current data object by tid.
    /// </summary>
    Net.ItemData m_selectItem = null;
    UISoulzButton m_itemBtn;
    UISoulzButton m_skillBtn;
    UISoulzButton m_otherBtn;
    Text m_itemCount;
    Text m_skillCount;
    Text m_otherCount;
    UIInventoryItemInfo_N m_itemInfo;
    UIInventoryItemInfo_N m_itemInfo_Chest;
    UIInventoryItemInfo_N m_itemInfo_Special;
    /// <summary>
    /// Created lazily on the first OnHasHero_InventoryItemInfo, which is why every other use checks
    /// it for null.
    /// </summary>
    UIPopUp_HeroList_Select m_heroList;
    /// <summary>
    /// Placeholder shown whenever nothing is selected; it is toggled opposite to the info panels.
    /// </summary>
    GameObject m_empty;

    /// <summary>
    /// Flat list for the current tab. Slot i of scroller row r shows entry r * 5 + i.
    /// </summary>
    List<Net.ItemData> m_itemDatas = new List<Net.ItemData>();

    bool is_inited = false;
    /// <summary>
    /// Runs once per instance because of is_inited, and is called from ShowUI before anything else.
    /// </summary>
    public override void InitOnce()
    {
        if (is_inited)
            return;

        var single_cell = SoulzFactory.Instance.CreateUICell_ItemWindowGroup(base.transform);
        m_scroler = base.transform.Find("InventoryWindowVertical/ScrollRect").gameObject.AddComponent<SoulzScrollerController>();
        // The scroller starts with zero rows, using the template cell's LayoutElement.minHeight as
        // the row height. UpdateUI sets the real count later.
        m_scroler.Set(0, single_cell.GetComponent<LayoutElement>().minHeight, single_cell.gameObject, SetCellView);
        // The template stays hidden; SetCellView activates each cell the scroller hands it.
        single_cell.gameObject.SetActive(false);


        var find_item_parent = base.transform.FindChild<Transform>("UIItemInfoWindow_Root");
        // Only this general panel gets the hero callback. The chest and special panels below get
        // the use callback instead.
        m_itemInfo = SoulzFactory.Instance.CreateUIInventoryItemInfo_N(find_item_parent, OnClose_InventoryItemInfo, OnHasHero_InventoryItemInfo);
        m_itemInfo.gameObject.SetActive(false);

        m_itemInfo_Chest = SoulzFactory.Instance.CreateUIInventoryItemInfoChest_N(find_item_parent, OnClose_InventoryItemInfo, OnUse_InventoryItemInfo);
        m_itemInfo_Chest.gameObject.SetActive(false);

        m_itemInfo_Special = SoulzFactory.Instance.CreateUIInventoryItemInfoSpecial_N(find_item_parent, OnClose_InventoryItemInfo, OnUse_InventoryItemInfo);
        m_itemInfo_Special.gameObject.SetActive(false);

        m_empty = base.transform.Find("Empty").gameObject;
        m_empty.SetActive(true);

        m_itemBtn = base.transform.FindChild<UISoulzButton>("InventoryWindowVertical/SortingTab/Item/btn_Area");
        // Tab buttons rebuild with closeItemInfo true, so switching tabs always drops the current
        // selection.
        m_itemBtn.onClick.AddListener(() => UpdateUI(eInvenType.Item, true));
        m_skillBtn = base.transform.FindChild<UISoulzButton>("InventoryWindowVertical/SortingTab/Skill/btn_Area");
        m_skillBtn.onClick.AddListener(() => UpdateUI(eInvenType.Skill, true));
        m_otherBtn = base.transform.FindChild<UISoulzButton>("InventoryWindowVertical/SortingTab/Other/btn_Area");
        m_otherBtn.onClick.AddListener(() => UpdateUI(eInvenType.Other, true));

        m_itemCount = base.transform.FindChild<Text>("InventoryWindowVertical/SortingTab/Item/Count_num");
        m_skillCount = base.transform.FindChild<Text>("InventoryWindowVertical/SortingTab/Skill/Count_num"); ;
        m_otherCount = base.transform.FindChild<Text>("InventoryWindowVertical/SortingTab/Other/Count_num");
        CreateTitleTop().InitOnce(HideUISelf, HideUISelf, PopUp_SoulCashPanel, PopUp_HelpPanel);
        is_inited = true;
    }

    /// <summary>
    /// The index was captured by SetCellView and points into m_itemDatas as it was when the row was
    /// drawn. Skill and item tids go to the general panel, box tids to the chest panel and anything
    /// else to the special panel. Exactly one of the three ends up active.
    /// </summary>
    public void OnClick_Select(int _index)
    {
        m_selectItem = m_itemDatas[_index];

        if (DefineValue.IsSkillTid(m_selectItem.tid) || DefineValue.IsItemTid(m_selectItem.tid))
        {
            m_itemInfo.gameObject.SetActive(true);
            m_itemInfo.SetData(m_selectItem);
            m_itemInfo_Chest.gameObject.SetActive(false);
            m_itemInfo_Special.gameObject.SetActive(false);
        }
        else if (DefineValue.IsItemBoxTid(m_selectItem.tid))
        {
            m_itemInfo.gameObject.SetActive(false);
            m_itemInfo_Chest.gameObject.SetActive(true);
            m_itemInfo_Chest.SetData(m_selectItem);
            m_itemInfo_Special.gameObject.SetActive(false);
        }
        else
        {
            m_itemInfo.gameObject.SetActive(false);
            m_itemInfo_Chest.gameObject.SetActive(false);
            m_itemInfo_Special.gameObject.SetActive(true);
            m_itemInfo_Special.SetData(m_selectItem);
        }

        // The hero list belonged to the previous selection, so it is closed.
        if (m_heroList != null)
        {
            m_heroList.HideUI();
        }

        m_empty.SetActive(false);
        // Redraws the visible rows so the highlight moves to the new selection.
        m_scroler.RefreshActiveCellViews();
    }

    /// <summary>
    /// Clears the selection, the highlight and the hero list, and shows the placeholder. The info
    /// panel itself is not deactivated here.
    /// </summary>
    void OnClose_InventoryItemInfo()
    {
        m_empty.SetActive(true);
        m_selectItem = null;
        m_scroler.RefreshActiveCellViews();
        if (m_heroList != null)
        {
            m_heroList.HideUI();
        }
    }

    void OnHasHero_InventoryItemInfo()
    {
        if (m_heroList == null)
        {
            m_heroList = SoulzFactory.Instance.CreateUI<UIPopUp_HeroList_Select>(this.transform.Find("UIPopUp_HeroList_Select_Root"));
        }
        // Picking a hero opens the card info popup in Inventory mode with both that card and the
        // item that is still selected.
        m_heroList.ShowUI(m_selectItem, (Net.CardData __card_data) =>
        {
            UIPopUp_CardInfo.ShowUIHelper(
                UIPopUp_CardInfo.eOpenType.Inventory, __card_data.tid, __card_data, m_selectItem
                );
        });
    }

    /// <summary>
    /// Three routes. Tids 5011 and 5012 go through a hero-change then troops-select chain. Tids
    /// 5901 to 5905 go through a tier-promote chain. Every other tid is used directly with a card
    /// uid and base id of 0.
    /// </summary>
    void OnUse_InventoryItemInfo()
    {
        if (m_selectItem.tid == 5011 || m_selectItem.tid == 5012)
        {
            if (SoulzData.HasChangeableJobClassCard() == false)
            {
                // For the message, this takes the ID of the first HeroGrade row, in table
                // iteration order, whose ChangeBase is positive. It stays 0 if no row qualifies.
                int promote_goal_tier = 0;
                foreach (var hero_tier in TBL.Container<HeroGradeManager, HeroGrade, int>.list.Iter())
                {
                    if (hero_tier.ChangeBase > 0)
                    {
                        promote_goal_tier = hero_tier.ID;
                        break;
                    }
                }
                UIManager.Instance.LogSystemMsg(string.Format(TableUtil.GetString(1200001557), promote_goal_tier));
                return;
            }
            // The panel stays hidden while the popup chain runs. Each callback path below turns it
            // back on, and a returned uid of 0 is treated as a cancel.
            base.gameObject.SetActive(false);
            UIPopUp_HeroList_Changer.ShowUIHelper((ulong __selectedCardUid) =>
            {
                if (__selectedCardUid > 0)
                {
                    UIPopUp_TroopsSelect.SelectType _selectType = UIPopUp_TroopsSelect.SelectType.Class;
                    // 5011 opens the selector in Class mode and 5012 opens it in Troops mode. The
                    // item is used only when a base id above 0 comes back.
                    if (m_selectItem.tid == 5012)
                    {
                        _selectType = UIPopUp_TroopsSelect.SelectType.Troops;
                    }
                    UIPopUp_TroopsSelect.ShowUIHelper(__selectedCardUid, _selectType, (card_uid, base_id) =>
                    {
                        base.gameObject.SetActive(true);
                        if (base_id > 0)
                        {
                            UseItem(m_selectItem.tid, card_uid, base_id);
                        }
                    });
                }
                else
                {
                    base.gameObject.SetActive(true);
                }
            });
        }
        else if (m_selectItem.tid == 5901 ||
                 m_selectItem.tid == 5902 ||
                 m_selectItem.tid == 5903 ||
                 m_selectItem.tid == 5904 ||
                 m_selectItem.tid == 5905)
        {
            // Maps the tid to a tier: 5901 gives 1 and so on up to 5905, which gives 5.
            int selectTier = 0;
            switch (m_selectItem.tid)
            {
                case 5901:
                    selectTier = 1;
                    break;
                case 5902:
                    selectTier = 2;
                    break;
                case 5903:
                    selectTier = 3;
                    break;
                case 5904:
                    selectTier = 4;
                    break;
                case 5905:
                    selectTier = 5;
                    break;
            }

            // The item needs at least one activated union card of exactly that tier. For example,
            // 5903 looks for tier-3 cards, and with none it shows a message and stops.
            int cntTierActivatedUnionCards = SoulzData.GetActivatedUnionCards(eUnion.All).FindAll(x => x.tier == selectTier).Count;
            if (cntTierActivatedUnionCards <= 0)
            {
                UIManager.Instance.LogSystemMsg(string.Format(TableUtil.GetString(1100000343), selectTier));
                return;
            }

            base.gameObject.SetActive(false);
            UIPopUp_HeroList_Promote.ShowUIHelper(selectTier, (ulong __selectedCardUid) =>
            {
                if (__selectedCardUid > 0)
                {
                    // The promotion target is selectTier + 1, so tier 3 promotes to 4. The item is
                    // used, with a base id of 0, only when the popup answers yes.
                    UIPopUp_HeroPromote.ShowUIHelper(__selectedCardUid, selectTier + 1, (card_uid, yesNo) =>
                    {
                        base.gameObject.SetActive(true);
                        if (yesNo == true)
                        {
                            UseItem(m_selectItem.tid, card_uid, 0);
                        }
                    });
                }
                else
                {
                    base.gameObject.SetActive(true);
                }
            });
        }
        else
        {
            UseItem(m_selectItem.tid, 0, 0);
        }
    }

    int useItemTid = 0;
    /// <summary>
    /// Entry point for all three use routes; the request goes through Net.Instance.UseItem.
    /// </summary>
    public void UseItem(int tid, ulong card_uid, int base_id)
    {
        // With a count of 1, the info panel closes and the selection clears before the request,
        // because UpdateUI lists only entries with a count above 0. With a larger count, the
        // selection stays and the update callback refreshes its panel.
        if (m_selectItem.cnt == 1)
        {
            HideItemInfo();
        }

        useItemTid = tid;
        Net.Instance.UseItem(tid, card_uid, base_id
        , _updateCall: () =>
        {
            // Rebuilds the current tab with closeItemInfo false, so an info panel that is still
            // open gets fresh data.
            UpdateUI(m_invenType, false);
        });
    }

    /// <summary>
    /// Fills one scroller row of five slots. For example, with 12 entries row 2 covers indices 10
    /// to 14: slots 0 and 1 show entries 10 and 11, and slots 2 to 4 are hidden.
    /// </summary>
    void SetCellView(GameObject _Go, int _bundleIndex)
    {
        if (_Go == null)
            return;

        
        var cell = _Go.GetComponent<UICell_ItemWindowGroup>();
        _Go.SetActive(true);

        int target_dataIndex = _bundleIndex * 5;
        for (int i = 0; i < 5; i++)
        {
            // Declared inside the loop, so each click lambda captures its own index rather than a
            // shared loop variable.
            var target_dataIndex2 = target_dataIndex + i;
            var item = cell.m_Items[i];
            Net.ItemData item_data = null;

            if (target_dataIndex2 < m_itemDatas.Count)
            {
                item_data = m_itemDatas[target_dataIndex2];
                item.gameObject.SetActive(true);
                item.SetData(item_data);
                item.m_OnClick_Event = () => { OnClick_Select(target_dataIndex2); };
                // Reference comparison against m_selectItem; ManagedRefresh's rebinding keeps this
                // match valid.
                item.SetSelect(m_itemDatas[target_dataIndex2] == m_selectItem);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// The argument order must match the casts in ShowUI: open type first, close action second.
    /// </summary>
    public static void ShowUIHelper(eOpenType _open_type, Action _OnClose_Event)
    {
        UIManager.Instance.ShowUI<UIInventoryPanel_New>(_open_type, _OnClose_Event);
    }

    public override void ShowUI_PostProcess()
    {
        base.ShowUI_PostProcess();
        // The lobby's default panel is hidden on every open, whatever the open type.
        LobbyController.Instance.HideLobbyDefaultPanel();
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI();

        m_OpenType = (eOpenType)_params[0];
        m_OnClose_Event = (Action)_params[1];

        // Every open starts on the Item tab with no selection.
        UpdateUI(eInvenType.Item, true);
    }
    /// <summary>
    /// The selection is rebound by tid to the object SoulzData now holds. If it is gone, the info
    /// panel closes. If the hero list is open, it is given the new object so its candidate lists
    /// are rebuilt. The tab is then redrawn without closing the info panel.
    /// </summary>
    public override void ManagedRefresh()
    {
        base.ManagedRefresh();

        if (m_selectItem != null)
        {
            m_selectItem = SoulzData.FindItem(m_selectItem.tid);
        }

        if (m_selectItem == null)
        {
            HideItemInfo();
        }
        else if (m_selectItem != null && m_heroList != null && m_heroList.gameObject.activeSelf)
        {
            m_heroList.SelectItem(m_selectItem);
        }

        UpdateUI(m_invenType, false);
    }

    /// <summary>
    /// Full reset of the selection state: all three info panels are hidden, the placeholder is
    /// shown, m_selectItem is cleared and the hero list is closed if it exists.
    /// </summary>
    void HideItemInfo()
    {
        m_itemInfo.gameObject.SetActive(false);
        m_itemInfo_Special.gameObject.SetActive(false);
        m_itemInfo_Chest.gameObject.SetActive(false);
        m_empty.SetActive(true);
        m_selectItem = null;
        if (m_heroList != null)
        {
            m_heroList.HideUI();
        }
    }

    void UpdateUI(eInvenType _invenType, bool closeItemInfo)
    {
        if (closeItemInfo)
        {
            HideItemInfo();
        }
        else
        {
            // Uses the same tid classification as OnClick_Select, so the panel that gets the
            // refresh is the one already showing. The Unity object checks skip a panel reference
            // that is null.
            if (m_selectItem != null)
            {
                if (DefineValue.IsSkillTid(m_selectItem.tid) || DefineValue.IsItemTid(m_selectItem.tid))
                {
                    if (m_itemInfo)
                    {
                        m_itemInfo.SetData(m_selectItem);
                    }
                }
                else if (DefineValue.IsItemBoxTid(m_selectItem.tid))
                {
                    if (m_itemInfo_Chest)
                    {
                        m_itemInfo_Chest.SetData(m_selectItem);
                    }
                }
                else
                {
                    if (m_itemInfo_Special)
                    {
                        m_itemInfo_Special.SetData(m_selectItem);
                    }
                }
            }
        }

        m_invenType = _invenType;

        if (m_OpenType == eOpenType.Lobby)
        {
            m_TitleTopPanel.SetData(eTitleMenuID.Inventory);
        }
        else
        {
            m_TitleTopPanel.SetData(eTitleMenuID.Inventory, false, true);
        }

        // The counts of all three tabs are recomputed on every call, whichever tab is shown. The
        // three filtered lists split the owned entries with nothing overlapping.
        var all_items = SoulzData.mainData.t_item.Values.ToList().FindAll(item => item.cnt > 0);
        var items = all_items.FindAll(item => DefineValue.IsItemTid(item.tid) == true);
        var skills = all_items.FindAll(item => DefineValue.IsSkillTid(item.tid) == true);
        var others = all_items.FindAll(item =>
            DefineValue.IsSkillTid(item.tid) == false &&
            DefineValue.IsItemTid(item.tid) == false
            );

        // Only skills are reordered, ascending by SkillClass1 from the skill table. Items and
        // others keep the order of the dictionary's Values.
        skills.Sort((x, y) => TBL.Container<SkillAndItemManager, SkillAndItem, int>.map[x.tid].SkillClass1 - TBL.Container<SkillAndItemManager, SkillAndItem, int>.map[y.tid].SkillClass1);

        // Each label reads "X" followed by the count, for example "X7".
        m_itemCount.text = string.Concat("X", items.Count);
        m_skillCount.text = string.Concat("X", skills.Count);
        m_otherCount.text = string.Concat("X", others.Count);

        m_itemDatas.Clear();

        if (_invenType == eInvenType.Item)
        {
            // The active tab's button gets SetLayoutActive(false) and the other two get true.
            m_itemBtn.SetLayoutActive(false);
            m_skillBtn.SetLayoutActive(true);
            m_otherBtn.SetLayoutActive(true);
            m_itemDatas.AddRange(items);
        }
        else if (_invenType == eInvenType.Skill)
        {
            m_itemBtn.SetLayoutActive(true);
            m_skillBtn.SetLayoutActive(false);
            m_otherBtn.SetLayoutActive(true);
            m_itemDatas.AddRange(skills);
        }
        else if (_invenType == eInvenType.Other)
        {
            m_itemBtn.SetLayoutActive(true);
            m_skillBtn.SetLayoutActive(true);
            m_otherBtn.SetLayoutActive(false);
            m_itemDatas.AddRange(others);
        }

        // Rows are rounded up. For example, 11 entries give 11 / 5 = 2.2, which becomes 3 rows,
        // and 0 entries give 0 rows.
        float count_00 = (float)m_itemDatas.Count / 5f;
        int count2 = Mathf.CeilToInt(count_00);
        m_scroler.SetCount(count2);
    }

    /// <summary>
    /// Clears the inventory notification, then hides the panel. A Lobby open also informs
    /// LobbyController. The caller's close action runs last.
    /// </summary>
    public override void HideUI()
    {
        NotifyManager.Instance.RemoveNotify(eNotifyType.Inven);
        base.HideUI();
        if (m_OpenType == eOpenType.Lobby)
        {
            LobbyController.Instance.OnHideUI(this);
        }

        if (m_OnClose_Event != null)
        {
            m_OnClose_Event();
        }
    }
}
