/// <summary>
/// A static holder for a single int constant whose value is zero.
/// </summary>
public static class QuestID
{
	public const int QUICK_BATTLE = 0;
}
