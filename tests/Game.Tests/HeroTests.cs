/*
 * Server tests give a card through the lobby's GiveCard, edit its JSON under the lobby lock to
 * hold the values the next answer should carry, then call Net and compare the client's card and
 * counters. Rule tests add a CardData to SoulzData directly and call GameUtil against the
 * InitData, HeroGrade and Grade rows from GrowthRows. They change one field at a time so that each
 * state in turn is the one reported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Lobby;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Heroes: training at the altars, skill upgrade and tier up through Net against the lobby stand-in, and the
	// growth rules of GameUtil (trainable states and prices, soul item) on the HeroGrade/Grade/InitData tables.
	public class HeroTests
	{
		/// <summary>
		/// GiveCard adds a card of this tid to user u; setUp fills fields such as piece_cnt before
		/// the card's JSON is returned.
		/// </summary>
		static JObject GiveHero(World world, LobbyUser u, int tid, Action<JObject> setUp)
		{
			JObject card = world.Servers.Lobby.GiveCard(u, tid);
			setUp(card);
			return card;
		}

		[Fact]
		public void TrainingOpensAnAltarTrainsTheHeroAndEmptiesTheAltar()
		{
			using (var world = World.Start())
			{
				JObject card = null;
				// The setup runs on the lobby user before login completes, so the client loads a
				// hero with 30 pieces.
				world.LoginWith("trainer", u => card = GiveHero(world, u, 101, c => c["piece_cnt"] = 30));
				ulong uid = (ulong)card["uid"];
				var t = SoulzData.mainData.t_train;

				bool opened = false;
				Net.Instance.ReqTrainOpen(2, () => opened = true);
				Assert.True(world.RunUntil(() => opened));
				// Altar 2's state goes from 1 when open, to 2 while training, and back to 1 when
				// emptied.
				Assert.Equal(1, t.state2);

				bool? started = null;
				Net.Instance.ReqTrainStart(uid, 2, (ok, altar) => started = ok);
				Assert.True(world.RunUntil(() => started.HasValue));
				Assert.True(started);
				Assert.Equal(uid, SoulzData.GetTrainAltarUid(eTrainSlotNumber._2nd));
				Assert.Equal(2, t.state2);
				Assert.True(SoulzData.IsTranningCard(uid));

				// The lobby's card is set to one training before the end request, so the answer
				// carries it.
				lock (world.Servers.Lobby.Sync)
					card["training_cnt"] = 1;	// what the server's training gives
				Net.CardData before = null, after = null;
				Net.Instance.ReqTrainEnd(2, false, false, (b, a, item) => { before = b; after = a; });
				Assert.True(world.RunUntil(() => after != null));
				// The callback gets the card from before (0 trainings) and after (1), and the
				// after object is the one now held by SoulzData.
				Assert.Equal(0, before.training_cnt);
				Assert.Equal(1, after.training_cnt);
				Assert.Same(after, SoulzData.FindCard(uid));
				Assert.Equal(1, t.state2);
				Assert.False(SoulzData.IsTranningCard(uid));
			}
		}

		[Fact]
		public void SkillUpgradeAndTierUpTakeTheServersCard()
		{
			var rows = new Dictionary<Type, object[]> {
				{ typeof(TBL.DataTable.InitData), new object[] { new TBL.DataTable.InitData { ID = 1, CurrentMaxTier = 3 } } } };
			using (var world = World.Start(rows))
			{
				JObject card = null;
				LobbyUser user = null;
				Assert.True(world.Login("grower"));
				lock (world.Servers.Lobby.Sync)
				{
					user = world.Servers.Lobby.User(Net.user_uid);
					card = GiveHero(world, user, 101, c => { c["skill2_tid"] = 7; c["skill2_level"] = 1; c["tier"] = 2; });
					user.Set("soul_gold", 100);
				}
				// Logging in to the lobby again makes the client load the card given after the
				// first login.
				Assert.True(world.LoginToLobby("grower"));
				ulong uid = (ulong)card["uid"];

				// The upgrade's result (skill level 2, 40 soul gold left) is set on the lobby
				// before the request.
				lock (world.Servers.Lobby.Sync) { card["skill2_level"] = 2; user.Set("soul_gold", 40); }
				int index = 0, oldTid = 0, oldLevel = 0;
				bool upgraded = false;
				Net.Instance.ReqUpgradeSkillWrapper(uid, eHeroSlotIndex.Skill_2, (ack, i, tid, level) => { index = i; oldTid = tid; oldLevel = level; upgraded = true; });
				Assert.True(world.RunUntil(() => upgraded));
				// The callback reports slot index 2 with the skill's old tid 7 and old level 1.
				Assert.Equal((2, 7, 1), (index, oldTid, oldLevel));
				Assert.Equal(2, SoulzData.FindCard(uid).skill2_level);
				Assert.Equal(40, SoulzData.GetSoulGold());

				lock (world.Servers.Lobby.Sync) card["tier"] = 3;
				bool? tiered = null;
				Net.Instance.ReqTierUp(SoulzData.FindCard(uid), (ok, c) => tiered = ok);
				Assert.True(world.RunUntil(() => tiered.HasValue));
				Assert.Equal(3, SoulzData.FindCard(uid).tier);

				// At the highest tier nothing is asked of the server.
				tiered = null;
				Net.Instance.ReqTierUp(SoulzData.FindCard(uid), (ok, c) => tiered = ok);
				Assert.False(world.RunUntil(() => tiered.HasValue, 1));
			}
		}

		/// <summary>
		/// Rows for the growth rules: one InitData row, HeroGrade rows for tiers 1, 2 and 6, and
		/// Grade rows for tiers 1 and 2.
		/// </summary>
		static Dictionary<Type, object[]> GrowthRows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.InitData), new object[] { new TBL.DataTable.InitData { ID = 1, CurrentMaxTier = 6, TimePerStone = 1, PublishSoulItem = 1 } } },
				// Trains needed to finish a tier are a running total: 3 for tier 1, 5 for tier 2 ...; 30 minutes a train.
				{ typeof(TBL.DataTable.HeroGrade), new object[] {
					new TBL.DataTable.HeroGrade { ID = 1, TrainTimes2Next = 3, HeroPiecePerTrain = 10, RequestedTime = 30 },
					new TBL.DataTable.HeroGrade { ID = 2, TrainTimes2Next = 5, HeroPiecePerTrain = 20, RequestedTime = 60 },
					new TBL.DataTable.HeroGrade { ID = 6, TrainTimes2Next = 9, HeroPiecePerTrain = 20, RequestedTime = 60 } } },
				// The user grade a hero of a tier needs to train.
				{ typeof(TBL.DataTable.Grade), new object[] {
					new TBL.DataTable.Grade { ID = 1, HeroTrainGrade = 1 }, new TBL.DataTable.Grade { ID = 2, HeroTrainGrade = 2 } } },
			};
		}

		/// <summary>
		/// CanTrainableCard's return value is not used; only the filled result is returned.
		/// </summary>
		static HeroTrainableResult Trainable(Net.CardData card)
		{
			HeroTrainableResult result;
			GameUtil.CanTrainableCard(card, out result);
			return result;
		}

		[Fact]
		public void TrainableStateAndPricesFollowTheHeroGradeRows()
		{
			using (var world = World.Start(GrowthRows()))
			{
				Assert.True(world.Login("rules"));
				var hero = new Net.CardData { uid = 901, tid = 101, tier = 1, training_cnt = 1, piece_cnt = 25 };
				SoulzData.AddCard(hero);

				HeroTrainableResult r = Trainable(hero);
				// Tier 1 needs 3 trains and 1 is done, so 2 remain. Pieces cost 10 a train and 20
				// for both. Stones cost 30 a train at one minute per stone, and 60 for both.
				Assert.Equal(eTrainableState.CanTrain, r.state);
				Assert.Equal(2, r.remainTrainCount);
				Assert.Equal((10, 20), (r.priceTrain_Piece, r.priceTrainAll_Piece));
				Assert.Equal((30, 60), (r.priceTrain_Stone, r.priceTrainAll_Stone));	// 30 minutes a train, a stone a minute
				Assert.False(r.canTrainAll);	// no stones

				// 9 pieces is below the 10 one train needs.
				hero.piece_cnt = 9;
				Assert.Equal(eTrainableState.NotEnoughHeroPieces, Trainable(hero).state);
				hero.piece_cnt = 25;
				// The hero placed on altar 3 counts as already training.
				SoulzData.mainData.t_train.card_uid3 = hero.uid;
				Assert.Equal(eTrainableState.AlreadyTraining, Trainable(hero).state);
				SoulzData.mainData.t_train.card_uid3 = 0;
				// 3 trains reach tier 1's total of 3, so the hero can tier up instead of training.
				hero.training_cnt = 3;
				Assert.Equal(eTrainableState.CanTierUp, Trainable(hero).state);
				// Grade row 2 asks for user grade 2 to train a tier-2 hero, which the logged-in
				// user does not meet here.
				hero.tier = 2;
				Assert.Equal(eTrainableState.NotEnoughUserGrade, Trainable(hero).state);
				// Tier 0 has no HeroGrade row, and the state is CardDataNull.
				hero.tier = 0;
				Assert.Equal(eTrainableState.CardDataNull, Trainable(hero).state);
			}
		}

		[Fact]
		public void ASoulItemNeedsItemLevelSixATierSixHeroAndItsTrains()
		{
			using (var world = World.Start(GrowthRows()))
			{
				Assert.True(world.Login("soul"));
				// Tier 6 with 9 trains, the TrainTimes2Next of HeroGrade row 6, and item level 6.
				var hero = new Net.CardData { uid = 902, tid = 102, tier = 6, training_cnt = 9, item_level = 6 };
				SoulzData.AddCard(hero);
				CanUpgradeSoulItemInfo info;

				Assert.True(GameUtil.CanUpgradeSoulItem(hero, out info));
				Assert.Equal(9, info.needTrainCount);

				// Item level 5 is below six, which gives NotSoulItemTier.
				hero.item_level = 5;
				Assert.False(GameUtil.CanUpgradeSoulItem(hero, out info));
				Assert.Equal(eCanUpgradeResult_SoulItem.NotSoulItemTier, info.result);
				hero.item_level = 6;
				// 8 trains are one short of 9, which gives LowHeroTrainCount.
				hero.training_cnt = 8;
				Assert.False(GameUtil.CanUpgradeSoulItem(hero, out info));
				Assert.Equal(eCanUpgradeResult_SoulItem.LowHeroTrainCount, info.result);
				hero.training_cnt = 9;
				// A hero whose soul_item is already set cannot upgrade, and the result stays None.
				hero.soul_item = 1;
				Assert.False(GameUtil.CanUpgradeSoulItem(hero, out info));
				Assert.Equal(eCanUpgradeResult_SoulItem.None, info.result);
			}
		}
	}
}
