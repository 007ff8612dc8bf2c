/// <summary>
/// Shared game enums for teams, sorting layers, fonts, button states, single-play modes and unions.
/// </summary>
public enum eTeam : int
{
	None = 0,
	MyTeam = 1,
	EnemyTeam = 2,
	AllTeam = 3,
	/// <summary>
	/// NoneTeam and NoneUser are aliases of None, so all three compare equal as 0.
	/// </summary>
	NoneTeam = None,
	NoneUser = None,
}

public enum eSortingLayerType : int
{
	Default = 0,
}

public enum eSoulzFont : int
{
	None = 0,
	Type_1 = 1,
	Type_2 = 2,
	Type_3 = 3,
	Type_4 = 4,
}

public enum eSoulzButtonState : int
{
	Pressed = 0,
	Normal = 1,
	Disable = 2,
}

public enum eSingleModeType : int
{
	None = 0,
	Basic = 1,
	Challenge = 2,
}

public enum eUnion : int
{
	None = 0,
	Western = 1,
	Eastern = 2,
	Olympus = 3,
	Fantasy = 4,
	Dark = 5,
	Clan = 99,
	Max = 100,
	All = 101,
}
