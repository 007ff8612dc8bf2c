public enum CLAN_BOARD_TYPE : int
{
	MESSAGE = 0,	// board msg_type: 0 message, 1 system, 2 donation, 3 notice
	NOTICE = 3,
}
