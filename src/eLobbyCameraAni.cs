// The names are the animation clip names.
public enum eLobbyCameraAni : int
{
	None,
	LobbyCamera_Animation01to02,
	LobbyCamera_Animation02to03,
	LobbyCamera_Animation03to01,
	LobbyCamera_Animation02toTrain,
	LobbyCamera_Animation02toTemple,
	LobbyCamera_Animation02toMarket,
	LobbyCamera_Animation02toCraft,
}
