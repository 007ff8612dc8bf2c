/// <summary>
/// Pairs a UICardBase_N card with a Pawn; both references start null.
/// </summary>
public class CardNPawn
{
	public UICardBase_N card;
	public Pawn pawn;
}
