public enum eJobClass : int
{
	None = 0,
	Spear = 1,	// CardType 1
	Rider = 2,	// CardType 2
	Archer = 3,	// CardType 3
}
