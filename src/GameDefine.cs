namespace GameDefine
{
	public static class QUEST_UPDATE_TYPE
	{
		public const int VISIT_MARKET = 23101;	// a guess: temple 23103, train 23105, craft 23107
	}
}
