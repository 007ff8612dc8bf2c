public enum eHeroSlotIndex : int
{
	None = -1,
	Skill_1 = 0,	// Net adds 1 to get skill index 1..3
	Skill_2 = 1,
	Skill_3 = 2,
	Item = 3,
}
