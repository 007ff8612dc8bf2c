/*
 * Holds one skill slot of a hero, adding a skill class to the slot fields shared through
 * HeroSlotBase. It resolves its class by looking up the slot's tid in the skill and item table.
 */
using System;

using UnityEngine;

[System.Serializable]
public class SkillSlotData : HeroSlotBase
{
    [SerializeField]
    eSkillClass m_skillClass;

    public static SkillSlotData Create(eHeroSlotIndex _slot_index, int _tid, int _level, eSkillClass _skillClass, int _lockTier, bool _isLock, ulong _cardUid, int _cardTid)
    {
        SkillSlotData m_Skill = new SkillSlotData();
        m_Skill.m_slotIndex = _slot_index;
        m_Skill.m_tid = _tid;
        m_Skill.m_level = _level;
        m_Skill.m_lockTier = _lockTier;
        m_Skill.m_isLock = _isLock;
        m_Skill.m_cardUid = _cardUid;
        m_Skill.m_cardTid = _cardTid;
        m_Skill.m_skillClass = _skillClass;

        return m_Skill;
    }

    public eSkillClass SkillClass { get { return m_skillClass; } }

    public bool IsLegendSkill()
    {
        TBL.DataTable.SkillAndItem skill = TBL.DataTable.SkillAndItemManager.GetData(m_tid);
        // A tid with no table row is never treated as legendary.
        if (skill == null) return false;
        return skill.SkillClass1 == 6;
    }

	public override int GetClass()
	{
		TBL.DataTable.SkillAndItem TblData = TBL.DataTable.SkillAndItemManager.GetData(m_tid);
		// When the table has no row for the tid, only the Skill_3 slot falls back to the class
		// stored at creation, and every other slot reports 0.
		if (TblData == null)
		{
			if (m_slotIndex == eHeroSlotIndex.Skill_3)
				return (int)m_skillClass;
			else
				return 0;
		}

		return TblData.SkillClass1;
	}
}
