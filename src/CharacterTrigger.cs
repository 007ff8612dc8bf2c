// The names are the animator trigger names.
public enum CharacterTrigger : int
{
	none,
	init,
	stand,
	move,
	move_long,
	attack,
	attack_hard,
	attack_long,
	attack_long_hard,
	block,
	hit_threat,
	combat,
	skill,
	summon,
	die,
	train,
	train_summon,
	train_finish,
}
