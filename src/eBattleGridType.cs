/// <summary>
/// Six grid kinds, numbered implicitly from 0 (Skill) to 5 (OnResource).
/// </summary>
public enum eBattleGridType : int
{
	Skill,
	InFoot,
	Tactic,
	SoulItem,
	ActivateClass,
	OnResource,
}
