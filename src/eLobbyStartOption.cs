/// <summary>
/// Five values 0 to 4; none, at 0, is the default.
/// </summary>
public enum eLobbyStartOption : int
{
	none,
	ShowDeckPanel,
	ShowFirstDeck,
	ShowChallengePanel,
	ShowChallengePanel_Basic,
}
