// clan_role: 0 none, 1..3 have authority, 4 lowest. e_ClanRole and CLAN_ROLE are aliases of this type.
public enum eClanRole : int
{
	None = 0,	// no clan
	NONE = None,
	SuperMaster = 1,	// leader, set on clan create
	LEADER = SuperMaster,
	CO_LEADER = 2,
	VICE_LEADER = CO_LEADER,
	ELDER = 3,
	Apprentice = 4,	// set on join
	REGULAR = Apprentice,
}
