/// <summary>
/// Eight values, each equal to the number in its name; 0 is unnamed.
/// </summary>
public enum eTutorialGroup : int
{
	Group_1001 = 1001,
	Group_1601 = 1601,
	Group_1701 = 1701,
	Group_2601 = 2601,
	Group_2701 = 2701,
	Group_4001 = 4001,
	Group_5001 = 5001,
	Group_9001 = 9001,
}
