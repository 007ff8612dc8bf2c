/// <summary>
/// Only 1 and 10 are named; the default 0 has no member.
/// </summary>
public enum eHeroGID : int
{
	Arena = 1,	// DefineValue.ARENA_CARD_GID
	Clan = 10,	// DefineValue.CLAN_CARD_GID
}
