/// <summary>
/// Ally sides and target or recommendation criteria used by tactics.
/// </summary>
public enum eTacticTargetAllyType : int
{
	None = 0,
	EnemyTeam = 1,
	MyTeam = 2,
	/// <summary>
	/// No value here is 3, unlike eTacticRecommendAllyType, where AllTeam takes 3.
	/// </summary>
	BaseTile = 4,
	PossibleTile = 5,
}

public enum eTacticTargetType : int
{
	Hero = 0,
	ActiveClass = 1,
	TroopAmount = 2,
	UnitTroopPercentLow = 3,
	DistanceFromBase = 4,
	Buff4Use = 5,
	NoBuff4Use = 6,
	AnyBuff4Use = 7,
	AreaType = 8,
	/// <summary>
	/// None equals Hero (0), so a switch on this enum can't have separate case labels for both.
	/// </summary>
	None = Hero,	// its branch tests HasHero
}

public enum eTacticRecommendAllyType : int
{
	None = 0,
	EnemyTeam = 1,
	MyTeam = 2,
	AllTeam = 3,
	BaseTile = 4,
	Union = AllTeam,	// selects both teams' pawns
}

public enum eTacticRecommendType : int
{
	Unit2Base = 0,
	Hero = 1,
	ActiveClass = 2,
    UnitTroopPercentLow = 3,
	UnitTroopPercentHigh = 4,
	UnitTroopCountLow = 5,
	UnitTroopCountHigh = 6,
	Buff4Use = 7,
	NoBuff4Use = 8,
	AnyBuff4Use = 9,
	UsableCard = 10,
	UsableUnit = 11,
	None = Unit2Base,	// its branch tests Unit2Base
}
