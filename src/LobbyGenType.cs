/// <summary>
/// Three lobby generation kinds; None is 0, the default value.
/// </summary>
public enum LobbyGenType : int
{
	None,
	FreeBox,
	FreeStone,
}
