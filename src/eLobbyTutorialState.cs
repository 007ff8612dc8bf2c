/// <summary>
/// Five values 0 to 4; Step_1 to Step_3 are 1 to 3.
/// </summary>
public enum eLobbyTutorialState : int
{
	None,
	Step_1,
	Step_2,
	Step_3,
	BattleGradingProcess,
}
