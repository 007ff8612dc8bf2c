using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// The lobby's life after login without its panels: the held auth/Alive loop (Net.AliveStateReq, AliveManager), what
	// the server's pushes on it change, and the expired session that logs in again.
	public class LobbyTests
	{
		static Dictionary<Type, object[]> Rows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.ServerStringTable.ServerMessage), LobbySupport.ServerMessages() },
				{ typeof(TBL.StringTable.StringTable), LobbySupport.Strings((1000013371, "{0} asks to be your friend")) },
			};
		}

		[Fact]
		public void LoginStartsTheAliveLoopThatReportsTheLobby()
		{
			using (var world = World.Start(Rows()))
			{
				world.Servers.Lobby.AlivePeriodMs = 200;
				Assert.True(world.LoginToLobby());
				var me = world.Servers.Lobby.User(Net.user_uid);
				Assert.True(world.RunUntil(() => { lock (world.Servers.Lobby.Sync) return me.AliveTime > 0; }));
				Assert.Equal(eAliveState.AliveNormal, AliveManager.Instance.GetState());
				// Each answer sends the next request: the server hears from the client again.
				lock (world.Servers.Lobby.Sync)
				{
					Assert.Equal("lobby", me.BattleMode);
					me.AliveTime = 0;
				}
				Assert.True(world.RunUntil(() => { lock (world.Servers.Lobby.Sync) return me.AliveTime > 0; }));
			}
		}

		[Fact]
		public void TheFreeBoxAndStonesDueAreShownAgainWhenTheLobbyIsEnteredAgain()
		{
			var rows = LobbySupport.PlainGameRows();
			rows[typeof(TBL.DataTable.InitData)] = new object[] { new TBL.DataTable.InitData { ID = 1, FreeBox = 60, FreeBoxMaxCount = 2, FreeStone = 60, FreeStoneMaxCount = 3, FreeBoxUpgradeCount = 5 } };
			using (var world = World.Start(rows))
			{
				// One box (90 minutes at one an hour) and two stones (150 minutes) are due, each below its cap.
				Assert.True(world.Login());
				lock (world.Servers.Lobby.Sync)
				{
					var me = world.Servers.Lobby.User(Net.user_uid);
					me.Set("last_get_free_box_time", GameServer.Lobby.LobbyServer.NowSeconds - 90 * 60);
					me.Set("soul_stone_gen_time", GameServer.Lobby.LobbyServer.NowSeconds - 150 * 60);
				}
				world.LobbyScene();
				Assert.True(world.LoginToLobby());
				Func<(int, int)> shown = () =>
				{
					var objs = UnityEngine.Object.FindObjectsOfType<LobbyGenObj>().Where(o => o.gameObject.activeInHierarchy).ToList();
					return (objs.Count(o => o.GetGenType() == LobbyGenType.FreeBox), objs.Count(o => o.GetGenType() == LobbyGenType.FreeStone));
				};
				Assert.True(world.RunUntil(() => shown() == (1, 2)));
				var gen = UnityEngine.Object.FindObjectOfType<LobbyGenObjManager>();

				// Back in the lobby (as after a battle): leaving hides the objects, the lobby's set-up shows and runs them again.
				SoulzMain.Instance.ChangeScene(SceneName.lobby);
				Assert.True(world.RunUntil(() => !gen.gameObject.activeSelf));
				Assert.True(world.RunUntil(() => gen.gameObject.activeSelf));
				world.Frames(1);
				Assert.Equal((1, 2), shown());

				// An hour later a second box and a third stone are due: the next check (every two minutes) adds each in a slot of its own.
				SoulzData.mainData.t_user.last_get_free_box_time -= 60 * 60;
				SoulzData.mainData.t_user.soul_stone_gen_time -= 60 * 60;
				world.Frames(121 * 30);
				Assert.Equal((2, 3), shown());
			}
		}

		[Fact]
		public void APushedFriendRequestAsksAndAcceptingMakesAFriend()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.LoginToLobby());
				var bob = new OtherPlayer(world, "bob", "Bob");
				bob.Call("auth/AddFriend", new JObject { ["friend_uid"] = Net.user_uid });

				UIPopUp_AskPanel_FriendAdd ask = null;
				Assert.True(world.RunUntil(() => (ask = UIManager.Instance.GetUI_N<UIPopUp_AskPanel_FriendAdd>()) != null && ask.gameObject.activeSelf));
				Assert.Equal("Bob asks to be your friend", ask.transform.Find("General/Question_text").GetComponent<UnityEngine.UI.Text>().text);
				LobbySupport.Press(ask, "General/YesNo/YesButton/btn_Area");

				Assert.True(world.RunUntil(() => SoulzData.IsMyFriend(bob.Uid)));
				Assert.Equal((int)Net.FriendRelationship.FRIEND, SoulzData.GetFriendStatus(bob.Uid));
				Assert.Contains(bob.Uid, world.Servers.Lobby.User(Net.user_uid).Friends);
				Assert.Equal(eAliveState.AliveNormal, AliveManager.Instance.GetState());
			}
		}

		[Fact]
		public void APushedClanApprovalPutsTheUserInTheClan()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.LoginToLobby());
				var bob = new OtherPlayer(world, "bob", "Bob");
				int clan = (int)bob.Call("auth/clan/create", new JObject { ["clan_name"] = "Knights", ["join_type"] = 1 })["clan_uid"];
				bool joined = false;
				Net.Instance.ClanJoin(clan, "Knights", () => joined = true);
				var ask = world.RunUntil(() => UIManager.Instance.IsActiveUI<UIPopUp_AskPanel_General>());
				Assert.True(ask);
				Assert.Equal(0, SoulzData.mainData.t_user.clan_uid);

				Assert.Equal(0, (int)bob.Call("auth/clan/acceptMember", new JObject { ["member_uid"] = Net.user_uid })["ERRORCODE"]);
				Assert.True(world.RunUntil(() => SoulzData.mainData.t_user.clan_uid == clan));
				Assert.Equal("Knights", SoulzData.mainData.t_user.clan_name);
				Assert.Equal((int)eClanRole.Apprentice, SoulzData.mainData.t_user.clan_role);
				Assert.Equal(0, SoulzData.mainData.t_user.pre_clan_uid);
				Assert.False(joined);
			}
		}

		[Fact]
		public void AnInvitationToBattleBeforeTheFirstDeckIsRefusedForTheUser()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.LoginToLobby());
				var bob = new OtherPlayer(world, "bob", "Bob");
				var lobby = world.Servers.Lobby;
				lock (lobby.Sync)
				{
					lobby.User(Net.user_uid).Friends.Add(bob.Uid);
					lobby.User(bob.Uid).Friends.Add(Net.user_uid);
				}
				// Bob's own held Alive waits for the answer to his invitation.
				var answer = Task.Run(() => bob.Call("auth/Alive", new JObject { ["battle_mode"] = "lobby" }));
				Assert.Equal(0, (int)bob.Call("auth/FreeBattle", new JObject { ["friend_uid"] = Net.user_uid, ["room_name"] = "room-1" })["ERRORCODE"]);

				Assert.True(world.RunUntil(() => answer.IsCompleted));
				Assert.Equal(303, (int)answer.Result["ERRORCODE"]);
				Assert.Equal((int)Net.user_uid, (int)answer.Result["friend_uid"]);
			}
		}

		[Fact]
		public void ClosingAFriendsBattleInvitationWaitsAndOnlyNoRefusesIt()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.LoginToLobby());
				// The first deck is chosen, so the invitation is asked, not refused for the user.
				SoulzData.mainData.t_user.tutorial_step = Util.Int64ToHexString((long)eTutorialSaveFlag.INT_1);
				var bob = new OtherPlayer(world, "bob", "Bob");
				var lobby = world.Servers.Lobby;
				lock (lobby.Sync)
				{
					lobby.User(Net.user_uid).Friends.Add(bob.Uid);
					lobby.User(bob.Uid).Friends.Add(Net.user_uid);
				}
				var answer = Task.Run(() => bob.Call("auth/Alive", new JObject { ["battle_mode"] = "lobby" }));
				Assert.Equal(0, (int)bob.Call("auth/FreeBattle", new JObject { ["friend_uid"] = Net.user_uid, ["room_name"] = "room-1" })["ERRORCODE"]);
				Func<UIPopUp_AskPanel_FreeBattle> ask = () => UIManager.Instance.IsActiveUI<UIPopUp_AskPanel_FreeBattle>() ? UIManager.Instance.GetUI_N<UIPopUp_AskPanel_FreeBattle>() : null;
				// Bob's held Alive hears that the question reached the user.
				Assert.True(world.RunUntil(() => ask() != null && answer.IsCompleted));
				Assert.Equal(305, (int)answer.Result["ERRORCODE"]);

				// Closing hides the question and asks again later; Bob hears no refusal.
				answer = Task.Run(() => bob.Call("auth/Alive", new JObject { ["battle_mode"] = "lobby" }));
				LobbySupport.Press(ask(), "FreeBattle/Close_button/btn_Area");
				Assert.False(world.RunUntil(() => answer.IsCompleted, 1f));
				Assert.True(world.RunUntil(() => ask() != null));
				Assert.False(answer.IsCompleted);

				LobbySupport.Press(ask(), "FreeBattle/FriendMatchButtons/NoButton/btn_Area");
				Assert.True(world.RunUntil(() => answer.IsCompleted));
				Assert.Equal(303, (int)answer.Result["ERRORCODE"]);
				Assert.Null(ask());
			}
		}

		[Fact]
		public void AnExpiredSessionLogsInAgainAndTheLoopGoesOn()
		{
			using (var world = World.Start(Rows()))
			{
				world.Servers.Lobby.AlivePeriodMs = 200;
				Assert.True(world.LoginToLobby());
				var me = world.Servers.Lobby.User(Net.user_uid);
				string first = Net.login_hash;
				lock (world.Servers.Lobby.Sync)
					me.LoginHash = "expired";

				// The next Alive gets error 400; the client logs in again with its saved request.
				Assert.True(world.RunUntil(() => Net.login_hash != first));
				lock (world.Servers.Lobby.Sync)
					Assert.Equal(me.LoginHash, Net.login_hash);
				Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.lobby));
				Assert.Equal(eAliveState.AliveNormal, AliveManager.Instance.GetState());
				lock (world.Servers.Lobby.Sync)
					me.AliveTime = 0;
				Assert.True(world.RunUntil(() => { lock (world.Servers.Lobby.Sync) return me.AliveTime > 0; }));
			}
		}
	}
}
