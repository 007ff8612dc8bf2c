/// <summary>
/// Four buff kinds, numbered implicitly from 0 (Trap) to 3 (ResRequest).
/// </summary>
public enum eBuffTid : int
{
	Trap,
	DeathMark,
	Ignition,
	ResRequest,
}
