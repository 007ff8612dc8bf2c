public enum eMailType : int
{
	Clan,
}
