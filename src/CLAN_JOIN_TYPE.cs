public enum CLAN_JOIN_TYPE : int
{
	OPEN = 0,	// join_type 0 joins directly, 1 asks for admission (UIPopUp_ClanInfo_other)
	INVITED_ONLY = 1,
}
