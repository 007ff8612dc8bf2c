/// <summary>
/// Ten values numbered 0 through 9 in declaration order, none set explicitly.
/// </summary>
public enum eFieldGuideUnitSelect : int
{
	BaseMove,
	SpearMove,
	RiderMove,
	ArcherMove,
	SpearAttack,
	RiderAttack,
	ArcherAttack,
	CounterAttack,
	NearestEnemyBase,
	BiggerBattalion,
}
