/// <summary>
/// Fifteen stat kinds, numbered implicitly from 0 (Attack) to 14 (HideAwaken).
/// </summary>
public enum StatType : int
{
	Attack,
	Defense,
	Critical,
	Pierce,
	HP,
	Cost,
	BlockTile,
	DefanseTatic,
	NonTacticTarget,
	DoNotAttack,
	DoNotMove,
	DoNotUnitBuff,
	DoNotSkill,
	SummonTile,
	HideAwaken,
}
