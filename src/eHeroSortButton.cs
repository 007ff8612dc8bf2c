/// <summary>
/// Three values 0 to 2, numbered implicitly in declaration order.
/// </summary>
public enum eHeroSortButton : int
{
	HeroTier,
	HeroPieces,
	JobClass,
}
