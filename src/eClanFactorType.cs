/// <summary>
/// Seven clan factor kinds, numbered implicitly from 0 (MemberLimit) to 6.
/// </summary>
public enum eClanFactorType : int
{
	MemberLimit,
	ClanFoundCost,
	ClanInviteMax,
	NameLetterMax,
	NoteLetterMax,
	UserMessageMax,
	MessageLoadFrequency,
}
