using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
namespace Game.Tests
{
	// How the social panels open where the plain lobby doesn't fit: the rank panel reads the battle grades, the user
	// info popup asks the server about another real player and shows his battle grade, another player's clan shows
	// as the clan search finds it and its members as the server lists them; all open once
	// the lobby's start-up is over (ViewCasesLobby.cs).
	public partial class ViewTests
	{
		static partial void SocialCases(Dictionary<string, Case> cases)
		{
			cases["UIRankPannel_renew"] = new Case
			{
				Rows = { { typeof(TBL.MatchingTable.BattleGrade), BattleGrades() } },
			};
			cases["UIPopUp_UserInfoNew"] = new Case
			{
				Rows = { { typeof(TBL.MatchingTable.BattleGrade), BattleGrades() } },
				Open = world =>
				{
					UIPopUp_UserInfoNew.ShowUIHelper(new OtherPlayer(world, "bob", "Bob").Uid);
					Answered<UIPopUp_UserInfoNew>(world);
				},
			};
			cases["UIPopUp_ClanInfo_other"] = new Case
			{
				Arguments = world =>
				{
					OthersClan(world);
					List<Net.ClanInfoData> found = null;
					Net.Instance.ClanSearch("Kni", list => found = list);
					world.RunUntil(() => found != null);
					return new object[] { found[0] };
				},
			};
			// Two friends (friends on the server) and two players who have asked: the add tab that it opens on recommends the
			// four in two rows (two a row), the received tab lists the two requests (one then refused), the friend tab the two
			// friends, each once its list has come.
			cases["UIFriendPanelNew2"] = new Case
			{
				Cells = { typeof(UIFriend_FriendCell) },
				Open = world =>
				{
					var lobby = world.Servers.Lobby;
					foreach (var friend in new[] { new OtherPlayer(world, "bob", "Bob"), new OtherPlayer(world, "carl", "Carl") })
						lock (lobby.Sync)
						{
							lobby.User(Net.user_uid).Friends.Add(friend.Uid);
							lobby.User(friend.Uid).Friends.Add((uint)Net.user_uid);
						}
					foreach (var asking in new[] { new OtherPlayer(world, "dan", "Dan"), new OtherPlayer(world, "eve", "Eve") })
						asking.Call("auth/AddFriend", new JObject { ["friend_uid"] = Net.user_uid });
					UIFriendPanelNew2.ShowUIHelper();
					world.RunUntil(() => Shown<UIFriend_AddFriendCell>() != null);
					world.Frames(2);
					TwoCellsShown(typeof(SoulzCellView));
					LobbySupport.Press(Shown<UIFriendPanelNew2>(), "ListTab/RecievedList/btn_Area");
					world.RunUntil(() => SoulzData.friend_request_list.Count == 2);
					world.Frames(2);
					TwoCellsShown(typeof(UIFriend_FriendRequestCell));
					// Refuse the first request: the list asks for the requests again.
					LobbySupport.Press(Shown<UIFriend_FriendRequestCell>(), "RequestListButtons/AcceptFriend/Refuse/btn_Area");
					world.RunUntil(() => SoulzData.friend_request_list.Count == 1);
					world.Frames(5);
					LobbySupport.Press(Shown<UIFriendPanelNew2>(), "ListTab/FriendList/btn_Area");
					world.RunUntil(() => SoulzData.friend_list.Count == 2);
				},
			};
			// Two clans (Bob's and Carl's) on the rank tab of a user with none, once the ranking has come.
			cases["UIClanPanel"] = new Case
			{
				Cells = { typeof(UICell_ClanRankList) },
				Open = world =>
				{
					OthersClan(world);
					new OtherPlayer(world, "carl", "Carl").Call("auth/clan/create", new JObject { ["clan_name"] = "Lords", ["join_type"] = 0 });
					UIClanPanel.ShowUIHelper();
					world.Frames(5);
					LobbySupport.Press(Shown<UIClanPanel>(), "NoClanListTab/ClanRank/btn_Area");
					world.RunUntil(() => Shown<UICell_ClanRankList>() != null);
				},
			};
			cases["UIPopUp_ClanMemberList"] = new Case
			{
				Open = world =>
				{
					Net.Instance.ClanMember(OthersClan(world), "Knights");
					Answered<UIPopUp_ClanMemberList>(world);
				},
			};
		}

		// Bob founds the clan Knights.
		static int OthersClan(World world)
		{
			var bob = new OtherPlayer(world, "bob", "Bob");
			return (int)bob.Call("auth/clan/create", new JObject { ["clan_name"] = "Knights", ["join_type"] = 0 })["clan_uid"];
		}

		// Runs frames until the server's answer has opened the panel.
		static void Answered<T>(World world) where T : UIBase
		{
			world.RunUntil(() => UIManager.Instance.IsActiveUI<T>());
		}

		static object[] BattleGrades()
		{
			return Enumerable.Range(1, 7).Select(id => (object)new TBL.MatchingTable.BattleGrade { ID = id }).ToArray();
		}
	}
}
