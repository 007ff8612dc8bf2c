public enum eBuffType : int
{
	Buff = 1,	// BuffType 1 = buff, 2 = debuff (ActionHistoryUnit)
	Debuff = 2,
	eBUFT_PLAYERBUFF = 3,
	Aura_Buff = eBUFT_PLAYERBUFF,
	eBUFT_PLAYERDEBUFF = 4,
	Aura_Debuff = eBUFT_PLAYERDEBUFF,
	eBUFT_UNITBUFF = 5,	// BuffType 5 (BuffStat.AddValue)
}
