// The names are the server event names.
public enum BattleNetPacketSend : int
{
	BattleLogin,
	BattleReLogin,
	BattleLogout,
	BattleReady,
	ReconnectReq,
	EndTurnReq,
	AllHandReq,
	AllBoardUnitReq,
	UseCardReq,
	MoveReq,
	AttackReq,
	DirectionReq,
	ChangeHandReq,
	UpdateUnitReq,
	UpdateHandReq,
	UseEmoticonReq,
	CheatWinLoseReq,
}
