// Stands in for the platform SDK (hive): social features. Every call answers success with empty data
// (no profiles, no friends, no messages); messages and dialogs go nowhere.
using System.Collections.Generic;

namespace hive
{
	public enum HiveDialogType
	{
		HOME,
		INQUIRY,
		MESSAGE,
		GAME,
	}

	public enum FriendType
	{
		IN_GAME,
		OUT_GAME,
	}

	/// <summary>How a profile is related to the player; the callers read none of it.</summary>
	public enum HiveRelationRoute
	{
	}

	public class SocialHive
	{
		public delegate void onProfileHive(ResultAPI result, List<ProfileHive> profileList);
		public delegate void onGetBadgeInfo(ResultAPI result, SocialBadge badge);
		public delegate void onSendMessage(ResultAPI result);
		public delegate void onShowHiveDialog(ResultAPI result);

		public static void getMyProfile(onProfileHive listener)
		{
			Callback.Post(() => listener(Callback.Success(), new List<ProfileHive>()));
		}

		public static void getFriends(FriendType friendType, onProfileHive listener)
		{
			Callback.Post(() => listener(Callback.Success(), new List<ProfileHive>()));
		}

		public static void getBadgeInfo(onGetBadgeInfo listener)
		{
			Callback.Post(() => listener(Callback.Success(), new SocialBadge()));
		}

		public static void sendMessage(MessageContent messageContent, onSendMessage listener)
		{
			Callback.Post(() => listener(Callback.Success()));
		}

		public static void sendInvitationMessage(MessageContent messageContent, onSendMessage listener)
		{
			Callback.Post(() => listener(Callback.Success()));
		}

		public static void showHiveDialog(HiveDialogType hiveDialogType, string vid, onShowHiveDialog listener)
		{
			Callback.Post(() => listener(Callback.Success()));
		}
	}
}
