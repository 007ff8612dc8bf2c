/// <summary>
/// Four area kinds, numbered implicitly from 0 to 3 in declared order.
/// </summary>
public enum SkillAreaType : int
{
	EnemyAround_4,
	EnemyAround_8,
	MyAround_5,
	MyAround_9,
}
