public enum eOPS_HeroCategory : int
{
	ALL = 101,	// as eUnion.All
}
