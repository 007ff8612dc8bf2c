using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// A battle started from the lobby against the local battle server (as BattleTests does), in the battle scene's own
	// objects that BattlenetController.coInitOnce finds (scene content, not views).
	public static class BattleSupport
	{
		public const string MapName = "Map_Battle";
		public static readonly int[] DeckCards = { 1, 2, 3, 4, 5, 1001 };

		// The rows a battle reads beyond the plain game's: the stage and its map, the card defines and grades, the deck's cards.
		public static Dictionary<Type, object[]> Rows(Dictionary<Type, object[]> extra = null)
		{
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Stage), new object[] { new TBL.DataTable.Stage { ID = 1, MapID = 11, MaxX = 5, MaxZ = 3, Team1BaseX = 0, Team1BaseZ = 1, Team2BaseX = 4, Team2BaseZ = 1, TurnDuration01 = 60, TurnDuration02 = 60, TurnDurationLimited = 60 } } },
				{ typeof(TBL.ClientTable.MapFactor), new[] { 11, 12, 13, 14, 21, 22, 23 }.Select(id => (object)new TBL.ClientTable.MapFactor { ID = id, BattleScene = "", Map_Path = id == 11 ? MapName : "", ShadowName_Soldier = "Shadow_Soldier", ShadowName_Hero = "Shadow_Hero" }).ToArray() },
				{ typeof(TBL.ClientTable.DefineCard), new object[] { new TBL.ClientTable.DefineCard { ID = "Card", Card3d_Scale_Factor = 1, BattleHandCard_Scale_XY = 1 } } },
				{ typeof(TBL.MatchingTable.BattleGrade), Enumerable.Range(1, 5).Select(id => (object)new TBL.MatchingTable.BattleGrade { ID = id }).ToArray() },
				// The battle's time runs at the normal speed (SoulzMain.coChangeScene sets Time.timeScale to it).
				{ typeof(TBL.ClientTable.Define), new object[] { new TBL.ClientTable.Define { ID = "1", TimeScaleBase = 1, MinimumTroop = 1, TroopPerModel = 100, MaxModel = 2, ModelScale = 1 } } },
				{ typeof(TBL.GeneralCard.ClassGuide), Enumerable.Range(0, 4).Select(id => (object)new TBL.GeneralCard.ClassGuide { TacticTID = id }).ToArray() },
				{ typeof(TBL.DataTable.DamageFactor), new object[] { new TBL.DataTable.DamageFactor { ID = 1 } } },
				{ typeof(TBL.DataTable.HeroGrade), Enumerable.Range(1, 6).Select(id => (object)new TBL.DataTable.HeroGrade { ID = id }).ToArray() },
				{ typeof(TBL.StringTable.Card), new object[] { new TBL.StringTable.Card { ID = 1001, Name = "Tactic" } } },
				{ typeof(TBL.DataTable.Emotion), new object[] { new TBL.DataTable.Emotion { ID = 1 } } },
				{ typeof(TBL.DataTable.Card), DeckCards.Select(id => (object)new TBL.DataTable.Card { ID = id, CardType = id < 1000 ? (id - 1) % 3 + 1 : 0 }).ToArray() },
			};
			if (extra != null)
				foreach (var kv in extra)
					rows[kv.Key] = kv.Value;
			return rows;
		}

		// The battle scene's objects: the world manager (tagged) with its camera root, camera and world canvas, and the
		// controller's map points.
		public static void BattleScene(this World world)
		{
			var manager = new GameObject("BattlenetWorldManager");
			manager.tag = eTagName.BattlenetWorldManager.ToString();
			var cameraRoot = World.Child(manager.transform, "CameraRoot").gameObject;
			cameraRoot.AddComponent<CameraRoot>();
			var camera = World.Child(cameraRoot.transform, "Main Camera").gameObject;
			camera.AddComponent<Camera>();
			camera.AddComponent<Animation>();
			World.Child(manager.transform, "CanvasWorld").gameObject.AddComponent<Canvas>();
			// The map (its table row names it) with a point for each tile, named by its x and z.
			var map = new GameObject(MapName);
			for (int x = 0; x < 5; x++)
				for (int z = 0; z < 3; z++)
					World.Child(map.transform, x + "" + z);
			Transform controller = SoulzMain.Instance.m_battlenet_controller.transform;
			foreach (string path in new[] { "map_center", "map_left", "map_right" })
				World.Child(controller, path);
		}

		// From the lobby: the user's cards in one deck, the battle request, the connect; returns once the client is in
		// the battle scene.
		public static void StartBattle(this World world, BattleNetMode mode = BattleNetMode.battle)
		{
			world.BattleScene();
			// The whole deck in the first hand (the stand-in's deal, which the test may set).
			world.Servers.Battle.HandSize = DeckCards.Length;
			var lobby = world.Servers.Lobby;
			string cards;
			lock (lobby.Sync)
				cards = string.Join(",", DeckCards.Select(tid => (ulong)lobby.GiveCard(lobby.User((uint)Net.user_uid), tid)["uid"]));
			bool added = false;
			Net.Instance.AddDeck("deck", cards, () => added = true);
			Assert.True(world.RunUntil(() => added));
			ulong deckUid = SoulzData.mainData.t_deck.Values.First(d => d.name == "deck").uid;
			BattleTests.RequestBattle(world, deckUid, mode);
			if (mode == BattleNetMode.arena)
				BattleNet.Instance.ConnectArena(e => { });
			else
				BattleNet.Instance.ConnectBattle(deckUid, 0, false, e => { });
			Assert.True(world.RunUntil(() => BattleNet.Instance.m_IsStartBattle && SoulzMain.GetActiveScene() == SceneName.battleNet));
		}
	

		// From the lobby: a single battle of the challenge (as BattleTests does), until the client is in the battle scene.
		public static void StartSingle(this World world, int challengeTid)
		{
			world.BattleScene();
			BattleTests.RequestBattle(world, 0, BattleNetMode.single);
			BattleNet.Instance.ConnectSingle(0, challengeTid, e => { });
			Assert.True(world.RunUntil(() => BattleNet.Instance.m_IsStartBattle && SoulzMain.GetActiveScene() == SceneName.battleNet));
		}

		// The mulligan as the player takes it: the card select's confirm (no card changed), then the first turn with the HUD up.
		public static void TakeMulligan(this World world)
		{
			Assert.True(world.RunUntil(() => ViewTests.Shown<UIBattleCardSelectNew>() != null));
			LobbySupport.Press(ViewTests.Shown<UIBattleCardSelectNew>(), "Confirm_button/btn_Area");
			Assert.True(world.RunUntil(() => ViewTests.Shown<UIBattleHudNew>() != null && BattlenetController.Instance.m_turnNumber >= 1, 20f));
		}

		// The first unit card of the hand played on the tile beside the user's base (its first turn), until its pawn is on the board.
		public static void PlaceUnit(this World world)
		{
			Net.CardData card = BattleNet.Instance.hand.First(c => c.tid < 1000);
			BattleNet.Instance.UseCardReq(card.uid, 1, 1);
			Assert.True(world.RunUntil(() => BoardManager.Instance.m_pawnList.Count > 0, 20f));
		}

		// The tactic card of the hand played on the tile beside the user's base.
		public static void PlayTactic(this World world)
		{
			Net.CardData card = BattleNet.Instance.hand.First(c => c.tid > 1000);
			BattleNet.Instance.UseCardReq(card.uid, 1, 1);
		}
	}
}
