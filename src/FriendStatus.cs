/// <summary>
/// Holds the numeric answer code for accepting a friend request.
/// </summary>
public static class FriendStatus
{
	public const int REQUEST_RESPONSE_ACCEPT = 1;	// Net.FriendRelationship.FRIEND
}
