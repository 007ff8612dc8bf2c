public static class BattleNetType
{
	public static class eArenaPickType
	{
		public const int LIGHT = 1;	// arena_pick_type 1 = my cards
	}
}
