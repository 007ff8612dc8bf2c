// Template indices 0..5 (UIClan_ClanBoard.GetPrefabType).
public enum eBoardType : int
{
	/// <summary>
	/// Each value must stay equal to its template's position in the list, so these numbers cannot
	/// be changed freely.
	/// </summary>
	Message_My = 0,
	Message_Other = 1,
	Donation_My = 2,
	Donation_Other = 3,
	System = 4,
	Notice = 5,
}
