// SkillAndItem.SectionType. eItemSectionType, eSkillAndItemType and ItemSubTypeEnum are aliases of this type.
public enum eSectionType : int
{
	SKILL = 1,
	Skill = SKILL,
	EQUIP = 3,	// "item type 3: equipment only" (UIPopUp_ItemSelect)
	Item = EQUIP,
	SoulItem = 4,
	Scrap = 5,
	HERO = 7,	// section 7 shows hero card art (UIItemBase_N)
}
