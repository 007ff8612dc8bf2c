/// <summary>
/// None is 0, and max is 4, one past HeroSoul, which equals the count of members before it.
/// </summary>
public enum eEtcCurrency : int
{
	None,
	Medal,
	Essen,
	HeroSoul,
	max,
}
