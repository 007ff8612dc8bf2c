public enum eMarketID : int
{
	Item = 1,
	Skill = 2,
	Special = 3,
	Temple = 4,	// server market ids 1..4
}
