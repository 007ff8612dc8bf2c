public enum CardCategory : int
{
	None,
	Hero,
	Magic,
	Unit,
	HERO = Hero,	// compared with GetCardCategory(), which gives Hero
	CARD_SOUL = Hero,	// compared with GetCardCategory(), which gives Hero
}
