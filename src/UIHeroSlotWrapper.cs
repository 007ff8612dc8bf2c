/*
 * Hero slot bar with three skill slots and one item slot, all built from one prefab into
 * placeholder children. InitOnce creates them and wires each click to report its eHeroSlotIndex to
 * the caller's callback. SetData, SetSelect, SetNew and SetSlotActive then pass one call to the
 * four slots, each compared against the given index. CanShowDetail asks HeroSlotWrapperData
 * whether a slot may open and posts a lock message when it may not. SelectProcess marks the slot
 * selected and opens the skill or item info popup, so InitOnce must run before any other method.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.DataTable;
using static Net;
using Action = System.Action;

[Serializable]
public class UIHeroSlotWrapper : MonoBehaviour
{
    /// <summary>
    /// Assigned at runtime by InitOnce, which replaces any value set in the inspector.
    /// </summary>
    [SerializeField]
    UISkillSlot m_uiSkillSlot_1;

    [SerializeField]
    UISkillSlot m_uiSkillSlot_2;

    [SerializeField]
    UISkillSlot m_uiSkillSlot_3;

    [SerializeField]
    UIItemSlot m_uiItemSlot_1;

    bool m_init = false;

    /// <summary>
    /// Guarded by m_init, so later calls with a different prefab or callback are ignored and the
    /// first callback stays in use.
    /// </summary>
    public void InitOnce(string _prefabName, Action<eHeroSlotIndex> _OnClickAction)
    {
        if (m_init)
            return;

        Transform par_trans = null;
        GameObject item_go = null;

        // The placeholders SkillSlot_0, SkillSlot_1, SkillSlot_2 and ItemSlot must exist. Each
        // slot is created under the placeholder's parent, then moved into the placeholder with
        // worldPositionStays false, so its local layout becomes relative to the placeholder.
        par_trans = transform.Find("SkillSlot_0");            //위치 미리 잡기
        item_go = SoulzFactory.Instance.CreateUIcellObject(par_trans.parent, _prefabName);
        item_go.SetActive(true);
        item_go.transform.SetParent(par_trans, false);
        m_uiSkillSlot_1 = item_go.AddComponent<UISkillSlot>();
        m_uiSkillSlot_1.InitOnce(() =>                      //시작할 때 셋팅
        {
            _OnClickAction(eHeroSlotIndex.Skill_1);
        });


        par_trans = transform.Find("SkillSlot_1");            //위치 미리 잡기
        item_go = SoulzFactory.Instance.CreateUIcellObject(par_trans.parent, _prefabName);
        item_go.SetActive(true);
        item_go.transform.SetParent(par_trans, false);
        m_uiSkillSlot_2 = item_go.AddComponent<UISkillSlot>();
        m_uiSkillSlot_2.InitOnce(() =>                      //시작할 때 셋팅
        {
            _OnClickAction(eHeroSlotIndex.Skill_2);
        });


        par_trans = transform.Find("SkillSlot_2");            //위치 미리 잡기
        item_go = SoulzFactory.Instance.CreateUIcellObject(par_trans.parent, _prefabName);
        item_go.SetActive(true);
        item_go.transform.SetParent(par_trans, false);
        m_uiSkillSlot_3 = item_go.AddComponent<UISkillSlot>();
        m_uiSkillSlot_3.InitOnce(() =>                      //시작할 때 셋팅
        {
            _OnClickAction(eHeroSlotIndex.Skill_3);
        });


        par_trans = transform.Find("ItemSlot");            //위치 미리 잡기
        item_go = SoulzFactory.Instance.CreateUIcellObject(par_trans.parent, _prefabName);
        item_go.SetActive(true);
        item_go.transform.SetParent(par_trans, false);
        // The item slot uses the same prefab but gets a UIItemSlot component instead.
        m_uiItemSlot_1 = item_go.AddComponent<UIItemSlot>();
        m_uiItemSlot_1.InitOnce(() =>                      //시작할 때 셋팅
        {
            _OnClickAction(eHeroSlotIndex.Item);
        });

        m_init = true;
    }

    /// <summary>
    /// Each slot gets its matching entry from the wrapper data; the slots are null if InitOnce has
    /// not run.
    /// </summary>
    public void SetData(ulong _card_uid, int _card_tid, int _card_tier, HeroSlotWrapperData _hero_slot_cont)
    {
        m_uiSkillSlot_1.SetData(_card_uid, _card_tid, _card_tier, _hero_slot_cont.SkillSlotData_1);
        m_uiSkillSlot_2.SetData(_card_uid, _card_tid, _card_tier, _hero_slot_cont.SkillSlotData_2);
        m_uiSkillSlot_3.SetData(_card_uid, _card_tid, _card_tier, _hero_slot_cont.SkillSlotData_3);

        m_uiItemSlot_1.SetData(_card_uid, _card_tid, _card_tier, _hero_slot_cont.ItemSlotData);
    }

    /// <summary>
    /// Selects only the matching slot; for example, Skill_2 selects the second slot and deselects
    /// the other three.
    /// </summary>
    public void SetSelect(eHeroSlotIndex _slot_index)
    {
        m_uiSkillSlot_1.SetSelect(_slot_index == eHeroSlotIndex.Skill_1);
        m_uiSkillSlot_2.SetSelect(_slot_index == eHeroSlotIndex.Skill_2);
        m_uiSkillSlot_3.SetSelect(_slot_index == eHeroSlotIndex.Skill_3);

        m_uiItemSlot_1.SetSelect(_slot_index == eHeroSlotIndex.Item);
    }

    /// <summary>
    /// Toggles the placeholder parent rather than the slot, so the whole position is hidden.
    /// </summary>
    public void SetSlotActive(eHeroSlotIndex _slot_index, bool _active)
    {
        if (_slot_index == eHeroSlotIndex.Skill_1)
            m_uiSkillSlot_1.transform.parent.gameObject.SetActive(_active);
        else if (_slot_index == eHeroSlotIndex.Skill_2)
            m_uiSkillSlot_2.transform.parent.gameObject.SetActive(_active);
        else if (_slot_index == eHeroSlotIndex.Skill_3)
            m_uiSkillSlot_3.transform.parent.gameObject.SetActive(_active);
        else if (_slot_index == eHeroSlotIndex.Item)
            m_uiItemSlot_1.transform.parent.gameObject.SetActive(_active);
    }

    /// <summary>
    /// As with SetSelect, only the matching slot is marked new and the rest are cleared.
    /// </summary>
    public void SetNew(eHeroSlotIndex _slot_index)
    {
        m_uiSkillSlot_1.SetNew(_slot_index == eHeroSlotIndex.Skill_1);
        m_uiSkillSlot_2.SetNew(_slot_index == eHeroSlotIndex.Skill_2);
        m_uiSkillSlot_3.SetNew(_slot_index == eHeroSlotIndex.Skill_3);

        m_uiItemSlot_1.SetNew(_slot_index == eHeroSlotIndex.Item);
    }

    /// <summary>
    /// Opens when the slot type needs no lock check or the slot is unlocked. Otherwise it posts a
    /// message formatted with the slot's lock tier and returns false.
    /// </summary>
    public bool CanShowDetail(eHeroSlotIndex _index, HeroSlotWrapperData _hero_slot_wrapper)
    {
        bool ret = false;

        if (HeroSlotWrapperData.CanShowDetail(_index))  //스킬 잠김 효과가 필요하지 않은 곳이면 같이 보자
            ret = true;
        else if (!_hero_slot_wrapper.IsLock(_index))    //언락되어있으니 보자
            ret = true;
        else
            ret = false;

        if (!ret)
        {
            string lock_msg = Util.Format(TableUtil.GetString(1000016004), _hero_slot_wrapper.GetLockTier(_index));
            UIManager.Instance.LogSystemMsg(lock_msg);
        }

        return ret;
    }

    /// <summary>
    /// Selection is set before the popup opens; an index that is neither a skill slot nor an item
    /// slot only changes the selection.
    /// </summary>
    public void SelectProcess(eHeroSlotIndex _slot_index, HeroSlotWrapperData _hero_slot_wrapper, CardData _cardData, int _card_tid, Action _OnClose, Action<eHeroSlotIndex> _OnSuccessUpgrade)
    {
        SetSelect(_slot_index);
        
        if (HeroSlotWrapperData.IsSkillSlot(_slot_index))
        {
            UIPopUp_SkillInfo.ShowUIHelper(_cardData, _card_tid, _slot_index, _OnClose, _OnSuccessUpgrade);
        }
        else if (HeroSlotWrapperData.IsItemSlot(_slot_index))
        {
            UIPopUp_ItemInfo.ShowUIHelper(_cardData, _card_tid, _slot_index, _OnClose, _OnSuccessUpgrade);
        }
    }

    public UISoulzButton GetBtnArea(eHeroSlotIndex _slot_index)
    {
        switch (_slot_index)
        {
            case eHeroSlotIndex.Skill_1: return m_uiSkillSlot_1.GetBtnArea();
            case eHeroSlotIndex.Skill_2: return m_uiSkillSlot_2.GetBtnArea();
            case eHeroSlotIndex.Skill_3: return m_uiSkillSlot_3.GetBtnArea();
            case eHeroSlotIndex.Item: return m_uiItemSlot_1.GetBtnArea();
        }

        // Returned for any index that has no slot.
        return null;
    }
}
