/*
 * Three xUnit tests run the game client inside a World that hosts the lobby and battle servers.
 * RunUntil pumps the frame loop until a condition holds. The first test has a second player, Bob,
 * battle over his own socket while the client watches him from the friend list. The second ends a
 * battle, then lists and replays it. The third picks arena cards and checks that they reach the
 * arena deck and its battle. Server-side state is changed only under lobby.Sync, and each World is
 * disposed when its using block ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.SocketIO;
using GameServer.Battle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Watching a friend's running battle (the friend list's data handed to LobbyController.ConnectObserve), the
	// replays of ended battles (Net's replay lists, Net.ReqReplay), and the arena picks (Net.SelectArenaCardReq).
	public class WatchReplayTests
	{
		// Another player's battle client on the battle server's socket (the Socket.IO stand-in the game uses, its
		// events on the frame loop), logged in with the player's lobby session.
		sealed class OtherBattle
		{
			/// <summary>
			/// Holds the connection to the battle server. It is created with AutoConnect off, so
			/// the Connect handler can be attached before any connection is made.
			/// </summary>
			readonly SocketManager m_manager;

			public OtherBattle(World world, OtherPlayer player, ulong deckUid, string mode)
			{
				// The endpoint is the servers' base URL plus "socket.io/". With Reconnection off,
				// a dropped socket stays closed.
				m_manager = new SocketManager(new Uri(world.Servers.Url + "socket.io/"), new SocketOptions
				{
					AutoConnect = false, Reconnection = false, ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket,
				});
				// Login waits for the Connect event, so BattleLogin goes out over an open socket
				// with Bob's lobby uid and hash.
				m_manager.Socket.On(SocketIOEventTypes.Connect, (socket, packet, args) => Send("BattleLogin", new JObject
				{
					["user_uid"] = player.Uid, ["login_hash"] = player.Hash, ["deckuid"] = deckUid, ["battle_mode"] = mode,
				}));
				// Opening only after the handler is attached means the Connect event cannot be
				// missed.
				m_manager.Open();
			}

			public void Send(string eventName, JObject req)
			{
				// The request is sent as compact JSON text, not as an object.
				m_manager.Socket.Emit(eventName, req.ToString(Formatting.None));
			}
		}

		[Fact]
		public void AFriendWatchesARunningFreeBattleWithItsHudAndBoardAndItsNextMove()
		{
			// A plain game's lobby and battle (as the view tests have them).
			var rows = LobbySupport.PlainGameRows();
			// Battle rows overwrite lobby rows that have the same table key.
			foreach (var kv in BattleSupport.Rows())
				rows[kv.Key] = kv.Value;
			rows[typeof(TBL.ServerStringTable.ServerMessage)] = LobbySupport.ServerMessages();
			rows[typeof(TBL.StringTable.StringTable)] = LobbySupport.Strings((1200001047, "Watch {0}?"));
			using (var world = World.Start(rows))
			{
				world.LobbyScene();
				Assert.True(world.LoginToLobby());
				Assert.True(world.RunUntil(() => LobbyController.Instance.EnableInput()));
				// Making the hand as large as the deck puts every card in the hand, so unit() can
				// find cards with tid 1 and tid 2 there.
				world.Servers.Battle.HandSize = BattleSupport.DeckCards.Length;
				var lobby = world.Servers.Lobby;
				var bob = new OtherPlayer(world, "bob", "Bob");
				string cards;
				// Friendship is added in both directions, and the server's shared state is touched
				// only under its lock.
				lock (lobby.Sync)
				{
					lobby.User(Net.user_uid).Friends.Add(bob.Uid);
					lobby.User(bob.Uid).Friends.Add(Net.user_uid);
					var user = lobby.User(bob.Uid);
					// Each GiveCard result supplies a uid, and the uids are joined with commas
					// into the cards field that AddDeck takes.
					cards = string.Join(",", BattleSupport.DeckCards.Select(tid => (ulong)lobby.GiveCard(user, tid)["uid"]));
				}
				ulong deckUid = (ulong)bob.Call("auth/AddDeck", new JObject { ["name"] = "deck", ["cards"] = cards })["deck"]["uid"];
				Assert.Equal(0, (int)bob.Call("auth/ReqBattle", new JObject { ["deck_uid"] = deckUid, ["battle_mode"] = "free_battle" })["ERRORCODE"]);

				// Bob's battle starts, he keeps his hand and plays a unit before anyone watches.
				var bobBattle = new OtherBattle(world, bob, deckUid, "free_battle");
				BattleRoom room = null;
				// room is assigned inside the condition, so the loop runs until the server has
				// created Bob's room.
				Assert.True(world.RunUntil(() => (room = BattleTests.Room(world)) != null));
				bobBattle.Send("BattleReady", new JObject());
				Assert.True(world.RunUntil(() => room.Phase == BattleRoom.Phases.Mulligan));
				bobBattle.Send("ChangeHandReq", new JObject());
				Assert.True(world.RunUntil(() => room.Turn == 1));
				// Builds a UseCardReq for a tid: x is 1 and z is tid-1, so tid 1 lands at z 0 and
				// tid 2 at z 1, two separate cells for team 1.
				Func<int, JObject> unit = tid => new JObject { ["card_uid"] = room.Player.Hand.First(c => (int)c["tid"] == tid)["uid"], ["x"] = 1, ["z"] = tid - 1, ["team"] = 1 };
				bobBattle.Send("UseCardReq", unit(1));
				Assert.True(world.RunUntil(() => room.Board.Count == 1));

				// The friend list shows where Bob plays; watching from there shows his side as it stands, with no exception.
				bool? listed = null;
				Net.Instance.GetFriendList((ok, ack) => listed = ok);
				Assert.True(world.RunUntil(() => listed.HasValue));
				// Single fails if Bob appears in the list zero times or more than once.
				var friend = SoulzData.friend_list.Single(f => f.user_uid == bob.Uid);
				Assert.Equal(Net.FriendState.InBattle, SoulzData.GetFriendState(friend));
				// The battle scene is loaded first, because the checks below look up the battle
				// HUD and BoardManager.
				world.BattleScene();
				LobbyController.Instance.ConnectObserve(friend.nick, friend.battle_mode, friend.battle_room_name, friend.battle_team);
				UIPopUp_AskPanel_General ask = null;
				Assert.True(world.RunUntil(() => (ask = UIManager.Instance.GetUI_N<UIPopUp_AskPanel_General>()) != null && ask.gameObject.activeSelf));
				ViewTests.NoErrorLogged(() =>
				{
					LobbySupport.Press(ask, "General/YesNo/YesButton/btn_Area");
					var battle = BattleNet.Instance;
					Assert.True(world.RunUntil(() => ViewTests.Shown<UIBattleHudNew>() != null && BoardManager.Instance.m_pawnList.Count == 1, 20f));
					Assert.True(battle.IsObserver());
					Assert.Equal(room.RoomId, battle.m_packet_start_battle.room_id);
					// The watcher's start packet names Bob as my_user_uid, so the view is from his
					// side.
					Assert.Equal((ulong)bob.Uid, battle.m_packet_start_battle.my_user_uid);

					// What Bob gets next reaches the watcher too: his next unit, then the battle's end when he leaves.
					bobBattle.Send("UseCardReq", unit(2));
					Assert.True(world.RunUntil(() => BoardManager.Instance.m_pawnList.Count == 2, 20f));
					bobBattle.Send("BattleLogout", new JObject());
					// Bob's logout ends the battle for the watcher as well, leaving the client in
					// Disconnected_Force.
					Assert.True(world.RunUntil(() => !battle.m_IsStartBattle));
					Assert.Equal(BattleNet.ClientState.Disconnected_Force, battle.GetClientState());
				});
			}
		}

		[Fact]
		public void AnEndedBattleIsListedAndItsReplayDownloads()
		{
			using (var world = World.Start())
			{
				ulong deckUid = BattleTests.LoginWithDeck(world, 1, 2, 3, 4, 5, 6);
				BattleTests.RequestBattle(world, deckUid, BattleNetMode.battle);
				var battle = BattleNet.Instance;
				battle.ConnectBattle(deckUid, 0, false, e => { });
				Assert.True(world.RunUntil(() => battle.m_IsStartBattle && battle.GetClientState() == BattleNet.ClientState.Authentic));
				string roomId = BattleTests.Room(world).RoomId;
				battle.BattleReady();
				Assert.True(world.RunUntil(() => BattleTests.Room(world).Phase == BattleRoom.Phases.Mulligan));
				// Logging out during the mulligan ends the battle, which is why the listed replay
				// records team 2 as the winner.
				battle.Send(BattleNetPacketSend.BattleLogout);
				Assert.True(world.RunUntil(() => !battle.m_IsStartBattle));

				Net.ReplayListAck list = null;
				Net.Instance.ReplayList(ack => list = ack);
				Assert.True(world.RunUntil(() => list != null));
				Net.Replay replay = Assert.Single(list.replay_list);
				Assert.Equal(roomId, replay.room_id);
				Assert.Equal((int)Net.user_uid, replay.user_uid1);
				Assert.Equal(2, replay.win_team);
				Assert.False(string.IsNullOrEmpty(replay.url2));

				// The replay plays the battle as team 1 got it, from its start to its end.
				List<ReplayJson> packets = null;
				// Requests the replay at url1 for team 1.
				Net.Instance.ReqReplay(replay.url1, 1);
				// The packets are copied inside the condition, so they are the ones buffered at
				// the moment replay mode began.
				Assert.True(world.RunUntil(() => battle.GetBattleNetMode() == BattleNetMode.replay && battle.m_packet_start_battle != null && (packets = battle.m_packetManager.m_ReplayJson.ToList()).Count > 0));
				Assert.Equal(BattleNetMode.replay, battle.GetBattleNetMode());
				Assert.Equal(roomId, battle.m_packet_start_battle.room_id);
				// A battle that ended in the mulligan yields just these four packets.
				Assert.Equal(new[] { "StartBattle", "AllHand", "AllBoardUnit", "EndBattle" }, packets.Select(p => p.packet));
				Assert.Equal(replay.url1, JObject.Parse(packets.Last().json)["my_replay_url"].ToString());
			}
		}

		[Fact]
		public void ArenaPicksJoinTheArenaDeck()
		{
			using (var world = World.Start())
			{
				var choices = new List<ulong>();
				// Gives the arena user three cards with seq 1 to 3, marks each as an arena choice,
				// and records its uid.
				DeckSupport.LoginWith(world, "arena", u =>
				{
					for (int seq = 1; seq <= 3; seq++)
					{
						var card = world.Servers.Lobby.GiveCard(u, seq);
						card["gid"] = (int)eHeroGID.Arena;
						card["seq_num"] = seq;
						choices.Add((ulong)card["uid"]);
					}
				});
				// Picks the first and third choices and skips the second. Each pick waits for its
				// callback before the next one starts.
				foreach (ulong uid in new[] { choices[0], choices[2] })
				{
					bool picked = false;
					Net.Instance.SelectArenaCardReq(SoulzData.FindCard(uid), () => picked = true);
					Assert.True(world.RunUntil(() => picked));
				}

				Assert.Equal(new[] { choices[0], choices[2] }, SoulzData.GetArenaDeckCardList().Select(c => c.uid));
				// After two picks the select group reads 2.
				Assert.Equal(2, SoulzData.mainData.t_user.arena_select_group);

				// The arena battle plays the picks.
				ulong arenaUid = SoulzData.FindArenaDeck().uid;
				BattleTests.RequestBattle(world, arenaUid, BattleNetMode.arena);
				BattleNet.Instance.ConnectArena(e => { });
				Assert.True(world.RunUntil(() => BattleNet.Instance.m_IsStartBattle));
				BattlePlayer player = BattleTests.Room(world).Player;
				// Hand and deck are sorted by uid, so this expects choices[0] to be below
				// choices[2], as happens when GiveCard hands out rising uids.
				Assert.Equal(new[] { choices[0], choices[2] }, player.Hand.Concat(player.Deck).Select(c => (ulong)c["uid"]).OrderBy(u => u));
				// Disconnects before the World is disposed.
				BattleNet.Instance.Disconnect();
			}
		}
	}
}
