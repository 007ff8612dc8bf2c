/// <summary>
/// One member, Critical, at 0, which is also the default value.
/// </summary>
public enum eSkillEffect : int
{
	Critical,
}
