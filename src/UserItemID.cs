/// <summary>
/// Three int constants, numbered 0, 1 and 2 in declared order.
/// </summary>
public static class UserItemID
{
	public const int Skill = 0;
	public const int Item = 1;
	public const int PASSWEEKLY2 = 2;
}
