/// <summary>
/// Eight arrow kinds numbered 0 to 7; the three send_ kinds come last.
/// </summary>
public enum eArrow : int
{
	Move,
	Attack,
	Forbidden,
	Indicator_Pawn,
	Indicator_Card,
	send_Move,
	send_Attack,
	send_Card,
}
