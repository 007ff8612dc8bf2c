/// <summary>
/// One member at 0, the same as the enum's default value.
/// </summary>
public enum eSkillEffectTid : int
{
	ActiveSameClass,
}
