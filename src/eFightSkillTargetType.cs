/// <summary>
/// Two values: Attacker is 0, the default, and Target is 1.
/// </summary>
public enum eFightSkillTargetType : int
{
	Attacker,
	Target,
}
