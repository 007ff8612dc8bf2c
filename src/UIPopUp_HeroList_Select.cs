/*
 * Popup that lists hero cards a selected item can be applied to. When the item is a skill with
 * SkillClass1 equal to 6, it lists every activated hero whose grade allows ChangeSkill and who has
 * the skill in none of the three slots. Otherwise it lists heroes that hold the item, merged with
 * heroes that can change to it, and records level-up candidates separately. SelectItem builds
 * these lists, and SetCellView marks each cell as change or level-up or computes a block reason
 * from GetBlockReason. A click is forwarded to the callback given to ShowUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TBL;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;
using eItemSectionType = eSectionType;
public class UIPopUp_HeroList_Select : MonoBehaviour  
{
    Net.ItemData m_selectItem;
    /// <summary>
    /// Set true on the SkillClass1 6 path. Cells on that path are always marked as changeable and
    /// get no block reason.
    /// </summary>
    bool m_isLenend = false;
    List<Net.CardData> m_heroDatas = new List<Net.CardData>();
    /// <summary>
    /// Heroes that can level up with the item at its current count. SetCellView tests membership
    /// with List.Contains.
    /// </summary>
    List<Net.CardData> m_heros_Lvup = new List<Net.CardData>();
    /// <summary>
    /// Every hero that can change a skill to the item, kept in full even when the same tid also
    /// appears among the holders.
    /// </summary>
    List<Net.CardData> m_heros_ChangeSkill = new List<Net.CardData>();

    SoulzScrollerController m_scroler;
    System.Action<Net.CardData> m_OnClick_Event;
    bool is_inited = false;
    public void InitOnce()
    {
        if (is_inited)
            return;

        var one_cell = SoulzFactory.Instance.Create_UICell_HeroSelect(base.transform);
        m_scroler = base.transform.Find("MidSection/HeroSelect/HeroList").gameObject.AddComponent<SoulzScrollerController>();
        // ShowUI has already run SelectItem at this point, so this is the current list size.
        m_scroler.Set(m_heroDatas.Count, one_cell.GetComponent<LayoutElement>().minHeight, one_cell.gameObject, SetCellView);
        one_cell.gameObject.SetActive(false);

        var close_btn = base.transform.FindChild<UISoulzButton>("MidSection/Close_button/btn_Area");
        close_btn.onClick.AddListener(HideUI);
        is_inited = true;
    }
    /// <summary>
    /// SelectItem runs before InitOnce. An empty result shows a message and hides the popup without
    /// building the scroller.
    /// </summary>
    public void ShowUI(Net.ItemData _selectItem, Action<Net.CardData> _OnClick_Event)
    {
        m_OnClick_Event = _OnClick_Event;
        SelectItem(_selectItem);

        if (m_heroDatas.Count <= 0)
        {
            UIManager.Instance.LogSystemMsg(1200001578);
            this.gameObject.SetActive(false);
            return;
        }

        InitOnce();
        this.gameObject.SetActive(true);
        m_scroler.SetCount(m_heroDatas.Count);
    }
    
    public void SelectItem(Net.ItemData _selectItem)
    {
        // A null item leaves the previous lists untouched.
        if (_selectItem == null)
            return;

        m_selectItem = _selectItem;
        m_heroDatas.Clear();
        m_heros_Lvup.Clear();
        m_heros_ChangeSkill.Clear();

        if (DefineValue.IsSkillTid(m_selectItem.tid) && TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(m_selectItem.tid).SkillClass1 == 6)
        {
            m_isLenend = true;
            m_heroDatas = SoulzData.GetCards(CardCategory.Hero).FindAll(x => x.tier > 0 &&
             TBL.Container<HeroGradeManager, HeroGrade, int>.GetData(x.tier).ChangeSkill > 0 &&
             x.skill1_tid != m_selectItem.tid &&
             x.skill2_tid != m_selectItem.tid &&
             x.skill3_tid != m_selectItem.tid
            );
        }
        else
        {
            m_isLenend = false;
            m_heros_Lvup = SoulzData.GetLevelUpSkillAndItemHasHeros(m_selectItem.tid, m_selectItem.cnt);

            m_heroDatas = SoulzData.GetSkillAndItemHasHeros(m_selectItem.tid);
            var heros_chnageSkill = SoulzData.GetChangeSkillHeros(m_selectItem.tid);
            m_heros_ChangeSkill.AddRange(heros_chnageSkill);
            // Changers whose tid is already among the holders are dropped from the list being
            // appended. For example, holders A and B with changers B and C give m_heroDatas A, B,
            // C, while m_heros_ChangeSkill holds B and C.
            heros_chnageSkill.RemoveAll(x => m_heroDatas.Exists(y => y.tid == x.tid) == true);
            m_heroDatas.AddRange(heros_chnageSkill);
        }

        // When the popup is open, ManagedRefresh on the inventory panel calls this, so the list is
        // resized in place.
        if (this.gameObject.activeSelf && m_scroler != null)
        {
            m_scroler.SetCount(m_heroDatas.Count);
        }
    }

    public void HideUI()
    {
        // Empties the scroller before deactivating.
        if (m_scroler != null)
            m_scroler.SetCount(0);

        this.gameObject.SetActive(false);
    }

    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        _Go.SetActive(true);
        _Go.name = _dataIndex.ToString();

        // An index past the list leaves the cell active but unfilled.
        if (m_heroDatas.Count <= _dataIndex)
        {
            return;
        }

        var cardData = m_heroDatas[_dataIndex];
        var cell = _Go.GetComponent<UICell_HeroSelect>();

        if (cell != null)
        {
            var blockReason = UICell_HeroSelect.eBlockReason.None;
            var lvUpCard = m_heros_Lvup.Contains(cardData);
            var changeCard = m_heros_ChangeSkill.Contains(cardData);

            // A block reason is computed only for cards that are neither level-up nor change
            // candidates, and never on the SkillClass1 6 path.
            if (!lvUpCard && !changeCard && !m_isLenend)
            {
                blockReason = GetBlockReason(cardData);
            }

            cell.SetData(cardData, m_isLenend ? true : changeCard, lvUpCard, blockReason, OnClick_Info);
        }
    }

    /// <summary>
    /// Item tids are checked in order: tier at or below 0 gives NotActivated, and tier below
    /// InitData.ItemAct or an item level at or below 0 gives NotEnoughGrade. Then the upgrade check
    /// result is mapped. For example, tier 3 with ItemAct 5 gives NotEnoughGrade. Any case not
    /// matched returns NotEnoughPeice at the end.
    /// </summary>
    UICell_HeroSelect.eBlockReason GetBlockReason(Net.CardData _cardData)
    {
        if (DefineValue.IsItemTid(m_selectItem.tid))
        {
            if (_cardData.tier <= 0)
            {
                return UICell_HeroSelect.eBlockReason.NotActivated;
            }
            else if (_cardData.tier < TableUtil.InitData.ItemAct)
            {
                return UICell_HeroSelect.eBlockReason.NotEnoughGrade;
            }
            else if (_cardData.item_level <= 0)
            {
                return UICell_HeroSelect.eBlockReason.NotEnoughGrade;
            }

            var type = TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(m_selectItem.tid).SectionTypeToEnum();
            if (type == eItemSectionType.SoulItem)
            {
                // The new instance is replaced by the out parameter of CanUpgradeSoulItem.
                CanUpgradeSoulItemInfo can_upgrade_info = new CanUpgradeSoulItemInfo();
                GameUtil.CanUpgradeSoulItem(_cardData, out can_upgrade_info);

                if (can_upgrade_info.result == eCanUpgradeResult_SoulItem.NotSoulItemTier)
                {
                    return UICell_HeroSelect.eBlockReason.NotEnoughGrade;
                }
                else if (can_upgrade_info.result == eCanUpgradeResult_SoulItem.LowHeroTrainCount)
                {
                    return UICell_HeroSelect.eBlockReason.NotEnoughGrade;
                }
            }
            else
            {
                eCanUpgradeResult_DefaultItem _can_upgrade_result;
                GameUtil.CanUpgradeSlot(_cardData, eHeroSlotIndex.Item, out _can_upgrade_result);

                if (_can_upgrade_result == eCanUpgradeResult_DefaultItem.NotEnoughCardTier)
                {
                    return UICell_HeroSelect.eBlockReason.NotEnoughGrade;
                }
                else if (_can_upgrade_result == eCanUpgradeResult_DefaultItem.NotEnoughItemPieces)
                {
                    return UICell_HeroSelect.eBlockReason.NotEnoughPeice;
                }
                else if (_can_upgrade_result == eCanUpgradeResult_DefaultItem.AlreadyMaxLevel)
                {
                    return UICell_HeroSelect.eBlockReason.MaxLV;
                }
            }
        }
        else if (DefineValue.IsSkillTid(m_selectItem.tid))
        {
            if (_cardData.tier <= 0)
            {
                return UICell_HeroSelect.eBlockReason.NotActivated;
            }

            // The slot holding the skill is searched in order 1, 2, 3; it stays None if the hero
            // has it in no slot.
            eHeroSlotIndex _equipSlotIndex = eHeroSlotIndex.None;
            if (_cardData.skill1_tid == m_selectItem.tid)
            {
                _equipSlotIndex = eHeroSlotIndex.Skill_1;
            }
            else if (_cardData.skill2_tid == m_selectItem.tid)
            {
                _equipSlotIndex = eHeroSlotIndex.Skill_2;
            }
            else if (_cardData.skill3_tid == m_selectItem.tid)
            {
                _equipSlotIndex = eHeroSlotIndex.Skill_3;
            }

            eCanUpgradeResult_DefaultItem _can_upgrade_result;
            GameUtil.CanUpgradeSlot(_cardData, _equipSlotIndex, out _can_upgrade_result);

            if (_can_upgrade_result == eCanUpgradeResult_DefaultItem.NotEnoughCardTier)
            {
                return UICell_HeroSelect.eBlockReason.NotEnoughGrade;
            }
            else if (_can_upgrade_result == eCanUpgradeResult_DefaultItem.NotEnoughItemPieces)
            {
                return UICell_HeroSelect.eBlockReason.NotEnoughPeice;
            }
            else if (_can_upgrade_result == eCanUpgradeResult_DefaultItem.AlreadyMaxLevel)
            {
                return UICell_HeroSelect.eBlockReason.MaxLV;
            }
        }

        return UICell_HeroSelect.eBlockReason.NotEnoughPeice;
    }

    /// <summary>
    /// Forwards the clicked card to the callback given to ShowUI, if one was given.
    /// </summary>
    void OnClick_Info(Net.CardData _cardData)
    {
        if (m_OnClick_Event != null)
        {
            m_OnClick_Event(_cardData);
        }
    }
}
