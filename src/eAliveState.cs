/// <summary>
/// Four states numbered 0 to 3, with None as the default zero.
/// </summary>
public enum eAliveState : int
{
	None,
	AliveNormal,
	AliveFail,
	ExpiredSession,
}
