/// <summary>
/// Three values: Self at 0, the default, then Squad and Hero.
/// </summary>
public enum eSkillEffectAttachRoot : int
{
	Self,
	Squad,
	Hero,
}
