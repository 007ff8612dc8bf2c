/// <summary>
/// Two results: None is 0 and LowHeroGrade is 1.
/// </summary>
public enum eChangeableJobClassCardResult : int
{
	None,
	LowHeroGrade,
}
