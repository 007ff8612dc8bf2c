/// <summary>
/// Five item function kinds, numbered 0 to 4 in declaration order.
/// </summary>
public enum ItemFunctionType : int
{
	IncAttackPower,
	IncDefence,
	IncCriticalRate,
	IncPierce,
	IncMagicDefence,
}
