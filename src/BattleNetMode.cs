// The names are the server battle_mode strings.
public enum BattleNetMode : int
{
	none,
	battle,
	single,
	arena,
	free_battle,
	replay,
	replay_challenge,
}
