public enum SkillTargetType : int
{
	Soldier = 1,	// the table value 0 means no unit targeting
	Hero,
	AllUnit,
	Chain_Lightning,
	Without_EnemyBaseTile,
}
