/// <summary>
/// Seven values 0 to 6: two ascending/descending pairs, then three JobClass values.
/// </summary>
public enum eHeroSortType : int
{
	HeroTier_Ascending,
	HeroTier_Descending,
	HeroPieces_Ascending,
	HeroPieces_Descending,
	JobClass_Archer,
	JobClass_Rider,
	JobClass_Spear,
}
