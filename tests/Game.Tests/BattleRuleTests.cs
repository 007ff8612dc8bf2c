using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The battle's rules and packet handling on a board built without the battle scene (its prefabs are not
	// written): both users, the 5 x 3 tiles, pawns with their card data, and packets fed to the packet manager as
	// the battle socket's handlers feed it.
	public class BattleRuleTests
	{
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

		// The controller with its two users (mine is team 1), the board's tiles and the packet manager.
		static BattlenetController Board()
		{
			BattleNet.Instance.m_packet_start_battle = new BattleNet.PacketStartBattle { battle_mode = "battle", my_team = 1 };
			var ctrl = BattlenetController.Instance;
			ctrl.m_myUser = new GameObject("me").AddComponent<BattlenetUser>();
			ctrl.m_myUser.Init(true, "me", 11, 1, 1, 0, 1, 1, 1, "", 0, 0, 0);
			ctrl.m_opponentUser = new GameObject("opponent").AddComponent<BattlenetUser>();
			ctrl.m_opponentUser.Init(false, "opponent", 22, 2, 2, 0, 1, 1, 1, "", 0, 0, 0);
			ctrl.m_boardManager = new GameObject("BoardManager").AddComponent<BoardManager>();
			var tiles = (List<Tile_N>)typeof(BoardManager).GetField("m_tileList", Private).GetValue(ctrl.m_boardManager);
			for (int x = 0; x < 5; x++)
				for (int z = 0; z < 3; z++)
				{
					var tile = new GameObject().AddComponent<Tile_N>();
					tile.SetData(x, z, TileResType.Tile_Default, null);
					tiles.Add(tile);
				}
			if (BattleNet.Instance.m_packetManager == null)
				BattleNet.Instance.m_packetManager = new GameObject("BattleNetPacketManager").AddComponent<BattleNetPacketManager>();
			return ctrl;
		}

		// A pawn on the board with its card data and the status flag it refreshes (the shipped one, as the factory makes it).
		static Pawn AddPawn(ulong uid, int team, int tid, int x, int z, eJobClass job, int soldierTid = 0)
		{
			var pawn = new GameObject("pawn" + uid).AddComponent<Pawn>();
			var data = new Net.CardData { uid = uid, tid = tid, soldier_tid = soldierTid, team = team, x = x, z = z, soldierCount = 100 };
			typeof(Pawn).GetField("m_CardData", Private).SetValue(pawn, data);
			pawn.m_jobClass = job;
			var bar = SoulzFactory.Instance.CreateBattleStatusFlag(pawn.transform, false);
			typeof(Pawn).GetField("m_StatusBar", Private).SetValue(pawn, bar);
			BoardManager.Instance.m_pawnList.Add(pawn);
			return pawn;
		}

		[Fact]
		public void AMovePacketMovesThePawnAndItsSecureReleasesTheWaitingRequest()
		{
			using (var world = World.Start())
			{
				var ctrl = Board();
				ctrl.m_turnNumber = 3;
				Pawn rider = AddPawn(7, 1, 2, 1, 1, eJobClass.Rider);
				// The move request in flight (as DispatchSend leaves it until its secure comes back).
				var battle = BattleNet.Instance;
				battle.m_waitPacket = new BattleNetSendWrapper { packet_type = BattleNetPacketSend.MoveReq, packet = new BattleNet.PacketUnitReq { card_uid = 7, x = 2, z = 2, seq_num = 5, team = 1 } };

				// Another team's secure with the same number leaves it waiting.
				var packets = BattleNetPacketManager.Instance;
				packets.AddToPacketQueue(BattleNetPacketReply.Move, "[{\"action\":\"secure\",\"seq_num\":5,\"team\":2}]");
				packets.AddToPacketQueue(BattleNetPacketReply.Move,
					"[{\"action\":\"move\",\"move_info\":{\"user_uid\":11,\"card_uid\":7,\"x\":2,\"z\":2,\"skill_tid\":0,\"gain_item_grade\":0,\"moveTurn\":3}}," +
					"{\"action\":\"secure\",\"seq_num\":5,\"team\":1}]");
				// The move plays (the walk takes MoveTime) before its secure releases the request.
				Assert.True(world.RunUntil(() => rider.Data.x == 2));
				Assert.NotNull(battle.m_waitPacket);
				Assert.True(world.RunUntil(() => battle.m_waitPacket == null));
				Assert.Equal(2, rider.Data.x);
				Assert.Equal(2, rider.Data.z);
				Assert.Same(rider, BoardManager.Instance.FindTile(2, 2).GetPawn());
				// Moved this turn: no more moves until the next turn.
				Assert.False(rider.CanMove());
			}
		}

		[Fact]
		public void TheBoardSnapshotSetsEachUsersCountsFromItsOwnFields()
		{
			using (var world = World.Start())
			{
				var ctrl = Board();
				BattleNetPacketManager.Instance.AddToPacketQueue(BattleNetPacketReply.AllBoardUnit,
					"{\"turn_count\":3,\"all_board\":[],\"tile_buffs\":[],\"drop_item_list\":[],\"regen_tiles\":[]," +
					"\"my_res_count\":5,\"my_deck_count\":6,\"my_hand_count\":4,\"my_gain_item_count\":1," +
					"\"opponent_res_count\":7,\"opponent_deck_count\":8,\"opponent_hand_count\":3,\"opponent_gain_item_count\":2}");
				Assert.True(world.RunUntil(() => ctrl.m_opponentUser.DeckCount == 8));
				Assert.Equal(new[] { 5, 6, 4, 1 }, new[] { ctrl.m_myUser.ResCount, ctrl.m_myUser.DeckCount, ctrl.m_myUser.HandCount, ctrl.m_myUser.GainItemCount });
				Assert.Equal(new[] { 7, 8, 3, 2 }, new[] { ctrl.m_opponentUser.ResCount, ctrl.m_opponentUser.DeckCount, ctrl.m_opponentUser.HandCount, ctrl.m_opponentUser.GainItemCount });
			}
		}

		[Fact]
		public void ReachDependsOnTheClassAndAChargedArchersShotIsStoppedByABlockedTile()
		{
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Buff), new object[] { new TBL.DataTable.Buff { ID = 500, BlockTile = 1, RenewType = 1 } } },
			};
			using (var world = World.Start(rows))
			{
				var ctrl = Board();
				ctrl.m_turnNumber = 3;
				// A rider reaches the 8 tiles around it but attacks only its 4 sides; own and enemy tiles are no move.
				Pawn rider = AddPawn(1, 1, 2, 1, 1, eJobClass.Rider);
				Pawn archer = AddPawn(2, 1, 3, 0, 0, eJobClass.Archer);
				Pawn enemy = AddPawn(3, 2, 1, 2, 0, eJobClass.Spear);
				Assert.Equal(new[] { "01", "02", "10", "12", "21", "22" }, rider.CollectMoveEnableTiles().Select(t => t.m_x + "" + t.m_z).OrderBy(s => s));
				Assert.False(rider.IsAttackTile(BoardManager.Instance.FindTile(2, 0)));
				Assert.True(rider.IsCounter(archer) && enemy.IsCounter(rider) && archer.IsCounter(enemy));
				// A lone archer does not reach two tiles straight; a coupled (class-active) one does, unless a tile
				// between blocks the shot.
				Assert.False(archer.IsAttackTile(BoardManager.Instance.FindTile(2, 0)));
				Pawn charged = AddPawn(4, 1, 101, 0, 2, eJobClass.Archer, soldierTid: 3);
				Pawn target = AddPawn(5, 2, 1, 2, 2, eJobClass.Spear);
				Assert.True(charged.IsAttackTile(target.GetTile()));
				BoardManager.Instance.FindTile(1, 2).AddBuff(new BattleNet.TileBuff { buff_uid = 1, buff_tid = 500, x = 1, z = 2, owner_team = 2 });
				Assert.False(charged.IsAttackTile(target.GetTile()));
			}
		}
	}
}
