/*
 * Each test logs the client in and creates other players with OtherPlayer, whose Call sends a
 * request to the lobby directly as that player. The test waits for the client's Net answers
 * through the Wait helpers. Results are checked twice: in SoulzData's friend lists and states, and
 * in the lobby's user records (Friends, SentFriendRequests), read on both sides of each relation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Friends through Net (AddFriend, RequestFriendList, AcceptFriend, RefuseFriend, DeleteFriend, GetFriendList,
	// FindUser) with other players on the lobby stand-in, and SoulzData's friend lists and states.
	public class FriendTests
	{
		/// <summary>
		/// Server message rows give the error popup its text; the Define row sets AliveTerm to 60.
		/// </summary>
		static Dictionary<Type, object[]> Rows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.ServerStringTable.ServerMessage), LobbySupport.ServerMessages() },
				{ typeof(TBL.ClientTable.Define), new object[] { new TBL.ClientTable.Define { ID = "1", AliveTerm = 60 } } },
			};
		}

		/// <summary>
		/// Hands the call a callback that stores its result, runs frames until that result is
		/// non-null, and fails the assertion if it never arrives.
		/// </summary>
		static T Wait<T>(World world, Action<Action<T>> call) where T : class
		{
			T result = null;
			call(r => result = r);
			Assert.True(world.RunUntil(() => result != null));
			return result;
		}

		/// <summary>
		/// The bool form uses a nullable flag, so a false answer still ends the wait.
		/// </summary>
		static bool Wait(World world, Action<Action<bool>> call)
		{
			bool? result = null;
			call(r => result = r);
			Assert.True(world.RunUntil(() => result.HasValue));
			return result.Value;
		}

		[Fact]
		public void AcceptingAReceivedRequestMakesBothFriends()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.LoginToLobby());
				var bob = new OtherPlayer(world, "bob", "Bob");
				// Bob, as another player, sends the user a friend request through the lobby.
				bob.Call("auth/AddFriend", new JObject { ["friend_uid"] = Net.user_uid });

				Wait<Net.GetRequestFriendListAck>(world, done => Net.Instance.RequestFriendList(done));
				var request = Assert.Single(SoulzData.friend_request_list);
				Assert.Equal(bob.Uid, request.user_uid);
				// A request received from another player carries INVITE_ME.
				Assert.Equal((int)Net.FriendRelationship.INVITE_ME, request.status);

				// The adapter drops AcceptFriend's user argument and passes only the success flag
				// to Wait.
				Assert.True(Wait(world, done => Net.Instance.AcceptFriend(bob.Uid, (ok, user) => done(ok))));
				Assert.True(SoulzData.IsMyFriend(bob.Uid));
				Assert.Equal(FriendStatus.REQUEST_RESPONSE_ACCEPT, SoulzData.GetFriendStatus(bob.Uid));
				Assert.Contains(bob.Uid, world.Servers.Lobby.User(Net.user_uid).Friends);
				Assert.Contains(Net.user_uid, world.Servers.Lobby.User(bob.Uid).Friends);
			}
		}

		[Fact]
		public void FindAskRefuseAndDeleteChangeBothSides()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.LoginToLobby());
				var lobby = world.Servers.Lobby;
				var carl = new OtherPlayer(world, "carl", "Carl");
				var dan = new OtherPlayer(world, "dan", "Dan");
				var eve = new OtherPlayer(world, "eve", "Eve");

				// FindUser: other players whose nick holds the text.
				var found = Wait<Net.FindUserAck>(world, done => Net.Instance.FindUser("ar", done));
				// Only "Carl" holds "ar"; Dan and Eve do not.
				Assert.Equal(new[] { carl.Uid }, found.find_user_list.Select(u => u.user_uid));

				// AddFriend: the asked player is listed as invited until they answer; asking again is refused.
				Assert.True(Wait(world, done => Net.Instance.AddFriend(carl.Uid, (ok, user) => done(ok))));
				// A request the user sent carries INVITE_YOU until it is answered.
				Assert.Equal((int)Net.FriendRelationship.INVITE_YOU, SoulzData.GetFriendStatus(carl.Uid));
				Assert.Contains(carl.Uid, lobby.User(Net.user_uid).SentFriendRequests);
				bool? again = null;
				// The repeated request gets no success callback within 30 frames, and the friend
				// list still has only the pending Carl.
				Net.Instance.AddFriend(carl.Uid, (ok, user) => again = ok);
				world.Frames(30);
				Assert.Null(again);
				Assert.Single(SoulzData.friend_list);

				// RefuseFriend: the request is gone on the server.
				dan.Call("auth/AddFriend", new JObject { ["friend_uid"] = Net.user_uid });
				Assert.True(Wait(world, done => Net.Instance.RefuseFriend(dan.Uid, done)));
				// Refusing clears Dan's side of the request on the lobby.
				Assert.Empty(lobby.User(dan.Uid).SentFriendRequests);

				// DeleteFriend: gone from both sides and from the local list.
				eve.Call("auth/AddFriend", new JObject { ["friend_uid"] = Net.user_uid });
				Assert.True(Wait(world, done => Net.Instance.AcceptFriend(eve.Uid, (ok, user) => done(ok))));
				Assert.True(Wait(world, done => Net.Instance.DeleteFriend(eve.Uid, done)));
				Assert.False(SoulzData.IsMyFriend(eve.Uid));
				Assert.Empty(lobby.User(eve.Uid).Friends);
				Assert.DoesNotContain(eve.Uid, lobby.User(Net.user_uid).Friends);
			}
		}

		[Fact]
		public void TheFriendListIsRankedAndEachFriendHasAState()
		{
			using (var world = World.Start(Rows()))
			{
				// Set before login to a 100 ms alive period, as in the clan test below.
				world.Servers.Lobby.AlivePeriodMs = 100;
				Assert.True(world.LoginToLobby());
				var lobby = world.Servers.Lobby;
				var bob = new OtherPlayer(world, "bob", "Bob");	// a friend in a battle
				var carl = new OtherPlayer(world, "carl", "Carl");	// a friend who is away
				var dan = new OtherPlayer(world, "dan", "Dan");	// asked, not answered
				foreach (var p in new[] { bob, carl })
				{
					p.Call("auth/AddFriend", new JObject { ["friend_uid"] = Net.user_uid });
					Assert.True(Wait(world, done => Net.Instance.AcceptFriend(p.Uid, (ok, user) => done(ok))));
				}
				Assert.True(Wait(world, done => Net.Instance.AddFriend(dan.Uid, (ok, user) => done(ok))));
				lock (lobby.Sync)
				{
					// Set ranks: Carl 1500, Dan 1300, Bob 1200 — the order the client's list is
					// expected to follow.
					lobby.User(bob.Uid).Set("mmr", 1200);
					lobby.User(carl.Uid).Set("mmr", 1500);
					lobby.User(dan.Uid).Set("mmr", 1300);
				}
				// Bob's own Alive reports him in a battle room, while Carl sends none.
				bob.Call("auth/Alive", new JObject { ["battle_mode"] = "battle", ["battle_room_name"] = "room-1" });

				Assert.True(Wait(world, done => Net.Instance.GetFriendList((ok, ack) => done(ok))));
				// Highest mmr first, and the pending request to Dan is ranked among the friends.
				Assert.Equal(new[] { carl.Uid, dan.Uid, bob.Uid }, SoulzData.friend_list.Select(u => u.user_uid));
				var byUid = SoulzData.friend_list.ToDictionary(u => u.user_uid);

				// Bob, in a battle, is online; Carl, who sent no Alive, is offline; Dan, still
				// unanswered, is FriendRequestCancel and not online. That leaves one online
				// friend.
				Assert.Equal(Net.FriendState.InBattle, SoulzData.GetFriendState(byUid[bob.Uid]));
				Assert.True(SoulzData.IsOnlineState(byUid[bob.Uid]));
				Assert.Equal(Net.FriendState.Offline, SoulzData.GetFriendState(byUid[carl.Uid]));
				Assert.False(SoulzData.IsOnlineState(byUid[carl.Uid]));
				Assert.Equal(Net.FriendState.FriendRequestCancel, SoulzData.GetFriendState(byUid[dan.Uid]));
				Assert.False(SoulzData.IsOnlineState(byUid[dan.Uid]));
				Assert.Equal(1, SoulzData.OnlineFriendCount());
			}
		}

		[Fact]
		public void AClanMateWhoIsNoFriendShowsWhatHeIsDoing()
		{
			using (var world = World.Start(Rows()))
			{
				world.Servers.Lobby.AlivePeriodMs = 100;
				Assert.True(world.LoginToLobby());
				var bob = new OtherPlayer(world, "bob", "Bob");
				// Join type 0 here, and the new clan's uid is read from Bob's answer.
				int clan = (int)bob.Call("auth/clan/create", new JObject { ["clan_name"] = "Knights", ["join_type"] = 0 })["clan_uid"];
				bool joined = false;
				Net.Instance.ClanJoin(clan, "Knights", () => joined = true);
				Assert.True(world.RunUntil(() => joined));
				bob.Call("auth/Alive", new JObject { ["battle_mode"] = "arena", ["battle_room_name"] = "room-1" });

				Net.GetUserInfoAck info = null;
				// GetUserInfo gives the state of a player who is only a clan mate, since the user
				// never sent or accepted a friend request with Bob.
				Net.Instance.GetUserInfo(bob.Uid, (ok, ack) => info = ack);
				Assert.True(world.RunUntil(() => info != null));
				Assert.False(SoulzData.IsMyFriend(bob.Uid));
				Assert.True(SoulzData.IsOnlineState(info.user_info));
				Assert.Equal(Net.FriendState.InBattle, SoulzData.GetFriendState(info.user_info));
			}
		}
	}
}
