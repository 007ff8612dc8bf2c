/*
 * Builds and queries one hero card's four slots: three skills and one item, each keyed by its
 * eHeroSlotIndex in a dictionary. Create builds them from server card data, and
 * CreateFromNotAcvtivateHero builds them from table defaults alone. In both paths a slot is locked
 * while the card's tier is below that slot's activation tier from TableUtil.InitData. The getters
 * and lookups only read the dictionary afterwards, so a slot that was never added fails in the
 * typed properties and falls back to None, false or 0 in the scanning lookups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class HeroSlotWrapperData
{
    /// <summary>
    /// Set once by each factory, from GameUtil.IsActivateCard in Create and to false for a card
    /// that is not activated.
    /// </summary>
    private bool m_isActivateHero = false;

    Dictionary<eHeroSlotIndex, HeroSlotBase> m_slotDic = new Dictionary<eHeroSlotIndex, HeroSlotBase>();

    [SerializeField]
    List<HeroSlotBase> debugList = new List<HeroSlotBase>();

    /// <summary>
    /// Compares slot levels only for the keys held by this instance and returns true at the first
    /// slot whose level differs from the other's slot at the same index.
    /// </summary>
    public bool IsDiffrent(HeroSlotWrapperData _other)
    {
        foreach (KeyValuePair<eHeroSlotIndex, HeroSlotBase> your in m_slotDic)
        {
            if(your.Value.Level != _other.GetSlotData(your.Key).Level)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when the card data is missing or its tid has no Card table row, so callers must
    /// handle null.
    /// </summary>
    public static HeroSlotWrapperData Create(Net.CardData _card_data)
    {
        if (_card_data == null)
        {
            return null;
        }

        TBL.DataTable.Card tbl_card = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(_card_data.tid);
        if (tbl_card == null)
        {
            return null;
        }

        HeroSlotWrapperData data = new HeroSlotWrapperData();
        data.m_isActivateHero = GameUtil.IsActivateCard(_card_data.uid, _card_data.tid);

        // Despite its name, this flag is slot 1's lock state: true while the card's tier is below
        // SkillAct1.
        var data_s1 = _card_data.tier < TableUtil.InitData.SkillAct1;
        var skill_s1 = SkillSlotData.Create(eHeroSlotIndex.Skill_1, _card_data.skill1_tid, _card_data.skill1_level, (eSkillClass)tbl_card.SkillClass1, TableUtil.InitData.SkillAct1, data_s1, _card_data.uid, _card_data.tid);
        data.Add(skill_s1);

        int skill_tid = _card_data.skill2_tid;
        int skill_level = _card_data.skill2_level;
        // For a locked slot 2 with no skill tid (zero or negative), the table's DefaultSkill2 is
        // shown at level 0. A locked slot that already has a tid keeps it.
        bool lock_s2 = _card_data.tier < TableUtil.InitData.SkillAct2;
        if (lock_s2)
        {
            if (skill_tid <= 0)
            {
                skill_tid = tbl_card.DefaultSkill2;
                skill_level = 0;
            }
        }

        var skill_s2 = SkillSlotData.Create(eHeroSlotIndex.Skill_2, skill_tid, skill_level, (eSkillClass)tbl_card.SkillClass2, TableUtil.InitData.SkillAct2, lock_s2, _card_data.uid, _card_data.tid);
        data.Add(skill_s2);

        var lock_s3 = _card_data.tier < TableUtil.InitData.SkillAct3;
        var skill_s3 = SkillSlotData.Create(eHeroSlotIndex.Skill_3, _card_data.skill3_tid, _card_data.skill3_level, (eSkillClass)tbl_card.SkillClass3, TableUtil.InitData.SkillAct3, lock_s3, _card_data.uid, _card_data.tid);
        data.Add(skill_s3);

        bool lock_item = _card_data.tier < TableUtil.InitData.ItemAct;
        // The item slot always takes its tid from the table's DefaultItem rather than from the
        // card data. Only its level and the soul_item > 0 flag come from the card.
        int item_tid = tbl_card.DefaultItem;
        var item_data = ItemSlotData.Create(eHeroSlotIndex.Item, item_tid, _card_data.item_level, TableUtil.InitData.ItemAct, lock_item, _card_data.uid, _card_data.tid, _card_data.soul_item > 0);
        data.Add(item_data);

        return data;
    }

    public static HeroSlotWrapperData CreateFromNotAcvtivateHero(int _card_tid)
    {
        // Builds the slots from table data alone, with a uid of 0 and a tid equal to the card tid,
        // for a card with no server record.
        TBL.DataTable.Card tbl_card = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(_card_tid);
        if (tbl_card == null)
        {
            return null;
        }

        HeroSlotWrapperData data = new HeroSlotWrapperData();
        data.m_isActivateHero = false;

        //Mock data
        int fake_tier = 1;
        int fake_level = 1;
        bool data_s1 = fake_tier < TableUtil.InitData.SkillAct1;
        SkillSlotData skill_s1 = SkillSlotData.Create(eHeroSlotIndex.Skill_1, tbl_card.DefaultSkill, fake_level, (eSkillClass)tbl_card.SkillClass1, TableUtil.InitData.SkillAct1, data_s1, 0ul, _card_tid);
        data.Add(skill_s1);
        
        bool lock_s2 = fake_tier < TableUtil.InitData.SkillAct2;
        SkillSlotData skill_s2 = SkillSlotData.Create(eHeroSlotIndex.Skill_2, tbl_card.DefaultSkill2, fake_level, (eSkillClass)tbl_card.SkillClass2, TableUtil.InitData.SkillAct2, lock_s2, 0ul, _card_tid);
        data.Add(skill_s2);

        bool lock_s3 = fake_tier < TableUtil.InitData.SkillAct3;
        // Slot 3 gets tid 0 and level 0, since the table gives no default for it, unlike slots 1
        // and 2.
        SkillSlotData skill_s3 = SkillSlotData.Create(eHeroSlotIndex.Skill_3, 0, 0, (eSkillClass)tbl_card.SkillClass3, TableUtil.InitData.SkillAct3, lock_s3, 0ul, _card_tid);
        data.Add(skill_s3);

        bool lock_item = fake_tier < TableUtil.InitData.ItemAct;
        ItemSlotData item_data = ItemSlotData.Create(eHeroSlotIndex.Item, tbl_card.DefaultItem, fake_level, TableUtil.InitData.ItemAct, lock_item, 0ul, _card_tid, false);
        data.Add(item_data);

        return data;
    }

    void Add(HeroSlotBase _slot_data)
    {
        // Dictionary.Add throws on a repeated key, so each slot index can be added only once per
        // instance.
        m_slotDic.Add(_slot_data.SlotIndex, _slot_data);

        if (Application.isEditor)
        {
            debugList.Clear();
            debugList.AddRange(m_slotDic.Values.ToList());
        }
    }

    /// <summary>
    /// Heros skill slot data
    /// </summary>
    public SkillSlotData SkillSlotData_1
    {
        get
        {
            // Indexing throws KeyNotFoundException if the slot was never added. `as` returns null
            // if the stored slot is not a SkillSlotData.
            return m_slotDic[eHeroSlotIndex.Skill_1] as SkillSlotData;
        }
    }
    public SkillSlotData SkillSlotData_2
    {
        get
        {
            return m_slotDic[eHeroSlotIndex.Skill_2] as SkillSlotData;
        }
    }
    public SkillSlotData SkillSlotData_3
    {
        get
        {
            return m_slotDic[eHeroSlotIndex.Skill_3] as SkillSlotData;
        }
    }
    /// <summary>
    /// Heros item slot data
    /// </summary>
    public ItemSlotData ItemSlotData
    {
        get
        {
            // Throws if no item slot was added, and returns null if the stored slot is not an
            // ItemSlotData.
            return m_slotDic[eHeroSlotIndex.Item] as ItemSlotData;
        }
    }

    public List<SkillSlotData> GetSkillSlotDataList()
    {
        // The list is always in slot order 1, 2, 3 and is rebuilt on each call.
        List<SkillSlotData> re_slot_data = new List<SkillSlotData>() { SkillSlotData_1, SkillSlotData_2, SkillSlotData_3 };
        return re_slot_data;
    }

    public SkillSlotData GetSkillSlotData(eHeroSlotIndex _index)
    {
        // Returns null for Item, None or any other non-skill index.
        if (IsSkillSlot(_index) == false)
        {
            return null;
        }

        SkillSlotData find_slot_data = null;
        if (_index == eHeroSlotIndex.Skill_1)
        {
            find_slot_data = SkillSlotData_1;
        }
        else if (_index == eHeroSlotIndex.Skill_2)
        {
            find_slot_data = SkillSlotData_2;
        }
        else if (_index == eHeroSlotIndex.Skill_3)
        {
            find_slot_data = SkillSlotData_3;
        }

        return find_slot_data;
    }

    public HeroSlotBase GetSlotData(eHeroSlotIndex _index)
    {
        // Returns null for any index outside the four slots, such as None.
        switch (_index)
        {
            case eHeroSlotIndex.Skill_1:
                return SkillSlotData_1;
            case eHeroSlotIndex.Skill_2:
                return SkillSlotData_2;
            case eHeroSlotIndex.Skill_3:
                return SkillSlotData_3;
            case eHeroSlotIndex.Item:
                return ItemSlotData;
        }

        return null;

    }

    /// <summary>
    /// Check is it lock
    /// </summary>
    /// <param name="_slot_index"></param>
    /// <returns></returns>
    public bool IsLock(int _slot_index)
    {
        // Casts the raw int to the enum, so a value matching no slot reports unlocked.
        return IsLock((eHeroSlotIndex)_slot_index);
    }
    /// <summary>
    /// Scans the slots and returns false when none has this index.
    /// </summary>
    public bool IsLock(eHeroSlotIndex _slot_index)
    {
        foreach(HeroSlotBase your in m_slotDic.Values)
        {
            if (your.SlotIndex == _slot_index)
            {
                return your.IsLock;
            }
        }

        return false;
    }

    public int GetLockTier(int _slot_index)
    {
        return GetLockTier((eHeroSlotIndex)_slot_index);
    }
    /// <summary>
    /// Returns 0 when no slot has this index.
    /// </summary>
    public int GetLockTier(eHeroSlotIndex _slot_index)
    {
        int lock_tier = 0;

        foreach(HeroSlotBase your in m_slotDic.Values)
        {
            if(your.SlotIndex == _slot_index)
            {
                lock_tier = your.LockTier;
                break;
            }
        }

        return lock_tier;
    }

    /// <summary>
    /// Find slot of who's lock equals _card_tier
    /// </summary>
    /// <param name="_card_tier"></param>
    /// <returns></returns>
    public eHeroSlotIndex GetOpenSlotIndex(int _card_tier)
    {
        // Returns the first slot, in dictionary order, whose activation tier equals the given
        // tier, meaning the slot that opens at that tier; None if no slot matches.
        eHeroSlotIndex re_slot_index = eHeroSlotIndex.None;

        foreach(HeroSlotBase your in m_slotDic.Values)
        {
            if(your.LockTier == _card_tier)
            {
                re_slot_index = your.SlotIndex;
                break;
            }
        }

        return re_slot_index;
    }

    /// <summary>
    /// Find index from template id
    /// </summary>
    /// <param name="_tid"></param>
    /// <returns></returns>
    public eHeroSlotIndex FindIndexFromTid(int _tid)
    {
        // Returns the first slot holding this template id, or None. Two slots that share a tid
        // resolve to whichever comes first.
        eHeroSlotIndex re_slot_index = eHeroSlotIndex.None;
        foreach (HeroSlotBase your in m_slotDic.Values)
        {
            if(your.Tid == _tid)
            {
                re_slot_index = your.SlotIndex;
                break;
            }
        }

        return re_slot_index;
    }

    public static bool IsDefaultSkillSlot(eHeroSlotIndex _slot_index)
    {
        // Only skills 1 and 2 count; they are the slots that the factories fill from table
        // defaults.
        switch (_slot_index)
        {
            case eHeroSlotIndex.Skill_1:
            case eHeroSlotIndex.Skill_2:
                return true;
        }

        return false;
    }

    public static bool IsSkillSlot(eHeroSlotIndex _slot_index)
    {
        switch (_slot_index)
        {
            case eHeroSlotIndex.Skill_1:
            case eHeroSlotIndex.Skill_2:
            case eHeroSlotIndex.Skill_3:
                return true;
        }

        return false;
    }

    public static bool IsItemSlot(eHeroSlotIndex _slot_index)
    {
        return _slot_index == eHeroSlotIndex.Item;
    }

    public static bool CanShowDetail(eHeroSlotIndex _index)
    {
        bool re_bool = false;

        // Item and skills 1 and 2 report true. Skill 3, and any index not listed, report false.
        switch (_index)
        {
            case eHeroSlotIndex.Skill_1:
            case eHeroSlotIndex.Skill_2:
            case eHeroSlotIndex.Item:
                re_bool = true;
                break;
            case eHeroSlotIndex.Skill_3:
                re_bool = false;
                break;
        }

        return re_bool;
    }
}
