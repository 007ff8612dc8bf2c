public enum e_ClanJoinStatus : int
{
	REQUESTED = 1,	// join_status 1 = join pending, 2 = inviting (UIClan_ClanInvite)
	INVITED = 2,
}
