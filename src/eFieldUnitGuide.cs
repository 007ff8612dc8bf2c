// The names are the guide table strings.
public enum eFieldUnitGuide : int
{
	None,
	DistanceFromBase,
	Move2Enemy,
	AttackAmount,
	AmountHighLow,
	Attack2Counter,
	Attack2Class,
}
