/// <summary>
/// Which side a target is taken from, and which marker is shown on it.
/// </summary>
public enum eTargetAllyType : int
{
	NotUse = 0,
	MyTeam = 1,
	OpponentTeam = 2,
	AllTeam = 3,
}

public enum eTargetMarkerType : int
{
	None = 0,
	Buff = 1,
	Attack = 2,
	TargetBy = 3,
}
