// Cast to eTitleMenuID by the callers, so the values follow it.
public enum LobbyMenu : int
{
	None = 0,
	Observer = 1,
	Challenge = 2,
	Battle = 3,
	Arena = 4,
	Craft = 5,
	Train = 6,
	Market = 7,
	Temple = 8,
	Rank = 9,
	Friend = 10,
	Clan = 11,
	HeroCollection = 12,
	Inventory = 13,
	Quest = 14,
	MailBox = 15,
	CashShop_Stone = 16,
	CashShop_Gold = 17,
	DeckManager = 18,	// eTitleMenuID.Deck
	Lobby = 19,
	Option = 20,
	StartButton = 37,	// eTitleMenuID.LobbyStartButton
	StartDeckSelect = 44,
	Union = 51,	// the id eTitleMenuID leaves free (a guess)
	Market_Basic = 53,
	Union_1,
	Union_2,
	Union_3,
}
