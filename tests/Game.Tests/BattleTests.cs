using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Battle;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Battles over the battle server's socket (BattleNet): ReqBattle through Net, the connect, authentic and
	// StartBattle, the mulligan and first turn, the end; and the board's tile rules.
	public class BattleTests
	{
		// Logs in, gives the user cards (tids) in one deck and returns the deck's uid.
		internal static ulong LoginWithDeck(World world, params int[] tids)
		{
			Assert.True(world.Login());
			var lobby = world.Servers.Lobby;
			var user = lobby.User((uint)Net.user_uid);
			string cards = string.Join(",", tids.Select(tid => (ulong)lobby.GiveCard(user, tid)["uid"]));
			bool added = false;
			Net.Instance.AddDeck("deck", cards, () => added = true);
			Assert.True(world.RunUntil(() => added));
			return SoulzData.mainData.t_deck.Values.First(d => d.name == "deck").uid;
		}

		internal static void RequestBattle(World world, ulong deckUid, BattleNetMode mode)
		{
			bool? ok = null;
			Net.Instance.ReqBattle(deckUid, mode, 0, (result, deck, ack) => ok = result);
			Assert.True(world.RunUntil(() => ok.HasValue));
			Assert.True(ok);
		}

		internal static BattleRoom Room(World world)
		{
			return world.Servers.Battle.Rooms.SingleOrDefault();
		}

		[Fact]
		public void ABattleConnectsStartsTakesTheMulliganAndTheFirstTurnAndEndsOnLogout()
		{
			using (var world = World.Start())
			{
				ulong deckUid = LoginWithDeck(world, 1, 2, 3, 4, 5, 6);
				RequestBattle(world, deckUid, BattleNetMode.battle);
				var battle = BattleNet.Instance;
				int? loginError = null;
				battle.ConnectBattle(deckUid, 0, false, e => loginError = e);
				Assert.True(world.RunUntil(() => battle.m_IsStartBattle && battle.GetClientState() == BattleNet.ClientState.Authentic));
				Assert.Null(loginError);

				// The server's room plays the user's deck; the client keeps its start packet.
				BattleRoom room = Room(world);
				Assert.Equal(6, room.Player.Hand.Count + room.Player.Deck.Count);
				Assert.Equal(room.RoomId, battle.m_packet_start_battle.room_id);
				Assert.Equal(1, battle.GetStageTid());
				Assert.True(battle.IsBattleMode() && !battle.IsObserver() && !battle.IsSingleMode());

				// The lobby knows the room for a later login again.
				Net.GetLastCidAck lastCid = null;
				Net.Instance.GetLastCID((ok, ack) => lastCid = ack);
				Assert.True(world.RunUntil(() => lastCid != null));
				Assert.Equal(room.RoomId, lastCid.last_cid);

				// Ready, then the mulligan changes one card and the first turn starts.
				battle.BattleReady();
				Assert.True(world.RunUntil(() => room.Phase == BattleRoom.Phases.Mulligan));
				ulong changed = BattlePlayer_Uid(room.Player.Hand[0]);
				ulong drawn = BattlePlayer_Uid(room.Player.Deck[0]);
				battle.hand = room.Player.Hand.Select(c => c.ToObject<Net.CardData>()).ToList();
				List<Net.CardData> replaced = null;
				battle.ChangeHandReq(changed, 0, 0, 0, 0, 0, list => replaced = list);
				Assert.True(world.RunUntil(() => room.Turn == 1 && battle.FindCard_In_Hand(drawn) != null));
				Assert.Null(battle.FindCard_In_Hand(changed));
				Assert.Equal(BattleRoom.Phases.Playing, room.Phase);

				// Leaving ends the battle: the opponent wins and the client closes its socket.
				battle.Send(BattleNetPacketSend.BattleLogout);
				Assert.True(world.RunUntil(() => !battle.m_IsStartBattle));
				Assert.Equal(2, room.WinTeam);
				Assert.Empty(world.Servers.Battle.Rooms);
				Assert.Equal(BattleNet.ClientState.Disconnected_Force, battle.GetClientState());
				Assert.True(battle.IsNullSocket());
			}
		}

		static ulong BattlePlayer_Uid(JObject card)
		{
			return (ulong)card["uid"];
		}

		[Fact]
		public void ABasicChallengeSavesItsTutorialStepWhenItStarts()
		{
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.ChallengeTable.Challenge), new object[] {
					new TBL.ChallengeTable.Challenge { ID = 5, ModeType = (int)eSingleModeType.Basic, DisplayNum = 3 } } },
			};
			using (var world = World.Start(rows))
			{
				Assert.True(world.Login());
				RequestBattle(world, 0, BattleNetMode.single);
				BattleNet.Instance.ConnectSingle(0, 5, e => { });
				Assert.True(world.RunUntil(() => BattleNet.Instance.m_IsStartBattle));
				Assert.Equal("single", Room(world).Mode);
				Assert.Equal(5, BattleNet.Instance.GetChallengeTid());

				Assert.True(world.RunUntil(() => TutorialManager.Instance.IsClearTutorial_BattleChallenge(3)));
				lock (world.Servers.Lobby.Sync)
					Assert.Equal((1L << 47).ToString("X"), (string)world.Servers.Lobby.User((uint)Net.user_uid).Info["tutorial_step"]);
				BattleNet.Instance.Disconnect();
			}
		}

		// The guide (on by default) on the player's first turn with only the tactic card usable (the unit cards cost more
		// than the start's resources, the tactic targets an empty tile): a tactic with no recommend row is passed over and
		// the guide points to the turn's end.
		[Fact]
		public void TheGuidePassesOverATacticCardWithNoRecommendAndPointsToTheTurnsEnd()
		{
			var rows = LobbySupport.PlainGameRows();
			foreach (var kv in BattleSupport.Rows(new Dictionary<Type, object[]> { { typeof(TBL.DataTable.Card),
				BattleSupport.DeckCards.Select(id => (object)(id < 1000 ? new TBL.DataTable.Card { ID = id, CardType = (id - 1) % 3 + 1, Cost = 9 }
					: new TBL.DataTable.Card { ID = id, Magic_TargetTileType = (int)eMagic_TargetTileType.EmptyTile })).ToArray() } }))
				rows[kv.Key] = kv.Value;
			using (var world = World.Start(rows))
			{
				world.LobbyScene();
				Assert.True(world.LoginToLobby());
				Assert.True(world.RunUntil(() => LobbyController.Instance.EnableInput()));
				world.StartBattle();
				world.TakeMulligan();
				var hud = ViewTests.Shown<UIBattleHudNew>();
				Assert.Equal(new[] { 1001 }, hud.GetUsableCards().Select(c => c.GetCardData().tid));
				bool turnEnd = false;
				ViewTests.NoErrorLogged(() => turnEnd = world.RunUntil(() => hud.m_TurnRecommend.activeSelf));
				Assert.True(turnEnd);
			}
		}

		// A unit card played is thrown at its tile by the 3D card (its prefab's z is the offset): it stands off the tile
		// toward the battle camera's side in z, so the card shows in front of the tile.
		[Fact]
		public void AThrownCardStandsOffItsTileTowardTheCamera()
		{
			var rows = LobbySupport.PlainGameRows();
			foreach (var kv in BattleSupport.Rows())
				rows[kv.Key] = kv.Value;
			using (var world = World.Start(rows))
			{
				world.LobbyScene();
				Assert.True(world.LoginToLobby());
				Assert.True(world.RunUntil(() => LobbyController.Instance.EnableInput()));
				AssetBundleManager.Instance.Load<UnityEngine.GameObject>(AssetBundleType.effects_card, "card_3D").transform.localPosition = new UnityEngine.Vector3(0, 0, 2);
				world.StartBattle();
				CameraRoot cameraRoot = BattlenetController.Instance.CameraRoot;
				cameraRoot.m_setPosition_Single = cameraRoot.m_setPosition_My = cameraRoot.m_setPosition_Enemy = new UnityEngine.Vector3(0, 5, -10);
				world.TakeMulligan();
				world.PlaceUnit();
				float cameraZ = SoulzMain.Instance.GetWorldCamera().transform.position.z;
				float tileZ = BoardManager.Instance.FindTile(1, 1).transform.position.z;
				float cardZ = BattlenetController.Instance.GetCard3DAnimator().transform.position.z;
				Assert.True(cameraZ < tileZ - 2);
				Assert.Equal(tileZ - 2, cardZ, 3);
			}
		}

		// An arena battle's intro is up for its duration at turn 0 and then hidden, before the first turn.
		[Fact]
		public void TheArenasIntroIsHiddenAfterItsDurationAtTheFirstHand()
		{
			var rows = LobbySupport.PlainGameRows();
			foreach (var kv in BattleSupport.Rows(new Dictionary<Type, object[]> { { typeof(TBL.ClientTable.DefineDuration),
				new object[] { new TBL.ClientTable.DefineDuration { ID = "1", UIBattleStart_Duration = 2 } } } }))
				rows[kv.Key] = kv.Value;
			using (var world = World.Start(rows))
			{
				world.LobbyScene();
				Assert.True(world.LoginToLobby());
				Assert.True(world.RunUntil(() => LobbyController.Instance.EnableInput()));
				world.StartBattle(BattleNetMode.arena);
				Assert.True(world.RunUntil(() => UIManager.Instance.IsActiveUI<UIBattleStart_Arena>()));
				// It goes at the end of its wait, while the first turn has not begun.
				Assert.True(world.RunUntil(() => !UIManager.Instance.IsActiveUI<UIBattleStart_Arena>() || BattlenetController.Instance.m_turnNumber > 0));
				Assert.Equal(0, BattlenetController.Instance.m_turnNumber);
			}
		}

		[Fact]
		public void WatchingARoomTheServerDoesNotHaveEndsTheConnection()
		{
			using (var world = World.Start())
			{
				Assert.True(world.Login());
				var battle = BattleNet.Instance;
				battle.ConnectObserve("battle", "no_such_room", 1, e => { });
				Assert.True(world.RunUntil(() => battle.GetClientState() == BattleNet.ClientState.Disconnected_Force));
				Assert.False(battle.m_IsStartBattle);
				Assert.True(battle.IsNullSocket());
			}
		}

		[Fact]
		public void TilesAroundCountTheNearestTilesRingByRing()
		{
			// 4: the sides; 8: with the corners; 12: two steps straight; 24: the 5 x 5 square.
			Assert.True(Util.IsAround(4, 2, 1, 3, 1) && Util.IsAround(4, 2, 1, 2, 0));
			Assert.False(Util.IsAround(4, 2, 1, 3, 2));
			Assert.True(Util.IsAround(8, 2, 1, 3, 2));
			Assert.False(Util.IsAround(8, 2, 1, 4, 1));
			Assert.True(Util.IsAround(12, 2, 1, 4, 1) && Util.IsAround(12, 2, 1, 0, 1));
			Assert.False(Util.IsAround(12, 2, 1, 4, 2));
			Assert.True(Util.IsAround(24, 0, 0, 2, 2));
			Assert.False(Util.IsAround(24, 2, 1, 2, 1));
			// Tile (x, z) is index x * 3 + z and back.
			Assert.Equal(11, Util.TileToIndex(new TILE_POS(3, 2)));
			Assert.Equal(3, Util.indexToTile(11).x);
			Assert.Equal(2, Util.indexToTile(11).z);
		}
	}
}
