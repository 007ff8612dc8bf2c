/// <summary>
/// Index sets for tile marker visuals: hover previews, selection and range overlays, targeted
/// tiles, and centre markers for area magic.
/// </summary>
public enum eTileMarker_Hover : int
{
	HoverSummon = 0,
	HoverMagic_Vertical	= 1,
	HoverMagic_Horizon = 2,
	HoverMagic_Full = 3,
	HoverMagic_Full_Buff = 4,
	HoverBuff = 5,
	HoverAttack = 6,
	HoverMove = 7,
}

public enum eTileMarker_Select : int
{
	SelectPawn = 0,
	SelectOpponent = 1,
	/// <summary>
	/// The 4, 8 and 12 in these names are not their values: attack ranges take 2 to 4 and move
	/// ranges take 5 to 7.
	/// </summary>
	RangeAttack_4 = 2,
	RangeAttack_8 = 3,
	RangeAttack_12 = 4,
	RangeMove_4 = 5,
	RangeMove_8 = 6,
	RangeMove_12 = 7,
}

public enum eTileMarker_Target : int
{
	TargetMagic_Buff = 0,
	TargetImmune = 1,
	TargetAttack = 2,
	TargetAttack_Normal = 3,
	TargetSummon = 4,
	TargetAttack_Tactic_normal = 5,
	TargetAttack_Tactic_strong = 6,
	TargetAttack_Tactic_weak = 7,
	TargetAttack_Tactic_strongNweak = 8,
}

public enum eTileMarker_Target_Center : int
{
	TargetMagic_Vertical = 0,
	TargetMagic_Horizon = 1,
	TargetMagic_Full = 2,
	TargetMagic_Full_Buff = 3,
}
