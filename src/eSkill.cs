public enum eSkillClass : int
{
	None = 0,
	Honor = 1,
	Defence = 2,
	Attack = 3,
	Agility = 4,
	Intelligence = 5,
	Legend = 6,
	ASP = Legend,	// SkillClass1 6 shows the category name instead of a level (UIHeroSlotBase)
	UltSkill = Legend,	// SetSkillImage's flag is SkillClass1 == 6 in UISkillEquipItemIconPack
	WORLD = Legend,	// shows no level text, as class 6 does
}

/// <summary>
/// The ids are not grouped by class in their values. Inspire is 28 while its group sits at 2 to 12,
/// and the gaps are unused. Start = 1 and End = 100 bound the range but are not skills.
/// </summary>
public enum eSkillTid : int
{
	None				= 0,
	Start				= 1,

	// 명예
	Imperial_Army		= 2,
	Supply_Route		= 3,
	Appointment			= 4,			
	Honorable_Death		= 5,
	Medic				= 6,
	Expedition			= 7,
	Smokescreen			= 8,			
	Menace				= 9,
	Delusion			= 10,
	Joint_Strike		= 11,
	Enhanced_Tactic		= 12,
	Inspire				= 28,

	// 공격
	Critical_Attack		= 13,
	Charge_Attack		= 14,
	Splash_Attack		= 15,
	Cross_The_Death		= 16,
	Lucky_Strike		= 17,
	Chaos				= 29,

	// 방어
	Revenge				= 18,
	Fast_Counter		= 19,
	Gods_Shield			= 20,
	Ehanced_Defense		= 21,			
	Team_Protection		= 22,
	Relieving_Position	= 30,			
				
	// 민첩
	Fast_Attack			= 23,
	Hero_Sealing		= 24,
	Blitz				= 25,			
	Second_Chance		= 26,
	Stelth				= 27,

	//지능
	Piercing			= 31,
			
	//전설
	Honorable_Retreat	= 55,
	Divined_Tactic		= 57,
	StimulateMind		= 64,

	Awaken				= 70,
			
	// 종료.
	End					= 100,
}

/// <summary>
/// Skill slots run from 1 to 3 inclusive.
/// </summary>
public enum eSkillSlotNumberRange : int
{
	Start				= 1,
	End					= 3,
}

public enum eSkill : int
{
	Summon = 1,	// a guess: 1 is eSkillTid.Start, not a skill, so no card matches
	T08,
}
