using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace Game.Tests
{
	// The rules built on the data tables, each read from the test's own rows by the tables' own loaders at the start.
	public class TableRuleTests
	{
		// The bad-word lists are built once per process (InitTable builds them, then drops the table's rows); each test
		// is a new run of the program, so they start unbuilt as in a new process.
		static void FreshTextCheckerLists()
		{
			foreach (string name in new[] { "s_textCheckName", "s_textCheckChat_send", "s_textCheckChat_Get" })
				typeof(TableUtil).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		[Fact]
		public void NamesAndChatAreCheckedAgainstTheTextCheckerPatterns()
		{
			FreshTextCheckerLists();
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.TextChecker.Names), new object[] {
					new TBL.TextChecker.Names { ID = 1, ValueString = "bad*" }, new TBL.TextChecker.Names { ID = 2, ValueString = "*evil" } } },
				{ typeof(TBL.TextChecker.Chat_send), new object[] { new TBL.TextChecker.Chat_send { ID = 1, ValueString = "d?rn" } } },
				{ typeof(TBL.TextChecker.Chat_Get), new object[] { new TBL.TextChecker.Chat_Get { ID = 1, ValueString = "heck" } } },
			};
			using (World.Start(rows))
			{
				// IsBadWordsName is false for a name that a pattern matches, whatever the case.
				Assert.False(GameUtil.IsBadWordsName("BadBoy"));
				Assert.False(GameUtil.IsBadWordsName("TheEvil"));
				Assert.True(GameUtil.IsBadWordsName("GoodBoy"));
				// Sent text is censored by the send list, received text by the get list, a star for each character.
				Assert.Equal("oh **** it, heck", GameUtil.CensorBadWordsSend("oh DaRn it, heck"));
				Assert.Equal("oh darn it, ****", GameUtil.CensorBadWordsGet("oh darn it, heck"));
				string sent = null;
				var co = GameUtil.coCensorBadWordsSend("dern", s => sent = s);
				while (co.MoveNext()) { }
				Assert.Equal("****", sent);
				// The table's rows are dropped once the lists are built.
				Assert.Empty(TBL.TextChecker.NamesManager.list);
			}
		}

		[Fact]
		public void GradesAndLevelsAreFoundByTheirThresholds()
		{
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.UserGrade), new object[] {
					new TBL.DataTable.UserGrade { ID = 1, UserGradeNum = 1, GradeIconPath = "g1" },
					new TBL.DataTable.UserGrade { ID = 2, UserGradeNum = 2, GradeIconPath = "g2" },
					new TBL.DataTable.UserGrade { ID = 5, UserGradeNum = 5, GradeIconPath = "g5" } } },
				{ typeof(TBL.ClanTable.ClanCardExp), new object[] {
					new TBL.ClanTable.ClanCardExp { ID = 1, ClanHeroExp = 100 },
					new TBL.ClanTable.ClanCardExp { ID = 2, ClanHeroExp = 250 },
					new TBL.ClanTable.ClanCardExp { ID = 3, ClanHeroExp = 500 } } },
				{ typeof(TBL.MatchingTable.BattleGrade), new object[] {
					new TBL.MatchingTable.BattleGrade { ID = 1 }, new TBL.MatchingTable.BattleGrade { ID = 2 }, new TBL.MatchingTable.BattleGrade { ID = 3 } } },
				{ typeof(TBL.ClientTable.GoldEffect), new object[] {
					new TBL.ClientTable.GoldEffect { ID = 1, MinAmount = 0, EffectID = 10 },
					new TBL.ClientTable.GoldEffect { ID = 2, MinAmount = 100, EffectID = 20 },
					new TBL.ClientTable.GoldEffect { ID = 3, MinAmount = 1000, EffectID = 30 } } },
			};
			using (World.Start(rows))
			{
				// A player grade of 0 reads the first row, an unknown grade the last.
				Assert.Equal(1, TableUtil.GetPlayerGrade(0).ID);
				Assert.Equal(2, TableUtil.GetPlayerGrade(2).ID);
				Assert.Equal("g5", TableUtil.GetPlayerGradeImagePath(3));
				// A clan card's level is the first whose experience is above the card's; past the last, the last.
				Assert.Equal(1, TableUtil.ClanCardExp2Table(0).ID);
				Assert.Equal(2, TableUtil.ClanCardExp2Table(120).ID);
				Assert.Equal(3, TableUtil.ClanCardExp2Table(250).ID);
				Assert.Equal(3, TableUtil.ClanCardExp2Table(600).ID);
				// The ladder grade is kept between 1 and the last row.
				Assert.Equal(1, GameUtil.GetBattleGrade(0).ID);
				Assert.Equal(3, GameUtil.GetBattleGrade(9).ID);
				// The gold effect is the last row whose minimum the amount reaches.
				Assert.Equal(10, TableUtil.GetAddGoldEffect(5));
				Assert.Equal(20, TableUtil.GetAddGoldEffect(999));
				Assert.Equal(30, TableUtil.GetAddGoldEffect(1000));
			}
		}

		[Fact]
		public void ACardsStatsAndTextComeFromItsRowsAndItsBaseCard()
		{
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Card), new object[] {
					new TBL.DataTable.Card { ID = 1, CardType = 2, Cost = 3, SoldierNum = 400 },
					new TBL.DataTable.Card { ID = 101, CardType = 0, Cost = 0, SoldierNum = 0, SpellPower = 5, Buff_ID = 7 },
					new TBL.DataTable.Card { ID = 9001, CardType = 1, Cost = 4, SoldierNum = 1000 } } },
				{ typeof(TBL.DataTable.Buff), new object[] { new TBL.DataTable.Buff { ID = 7, SpellPower = 8, LifeTurn = 2 } } },
				{ typeof(TBL.DataTable.SkillAndItem), new object[] { new TBL.DataTable.SkillAndItem { ID = 3001, ReferType = 1, ReferTID = 101 } } },
				{ typeof(TBL.StringTable.Card), new object[] {
					new TBL.StringTable.Card { ID = 101, Name = "Zeus", AbillityDesc = "deals {0} for {1} turns" } } },
				{ typeof(TBL.StringTable.SkillAndItem), new object[] { new TBL.StringTable.SkillAndItem { ID = 3001, Name = "{0}'s sword" } } },
			};
			using (World.Start(rows))
			{
				// A hero takes its type, cost and soldiers from its base card, or from card 9001 without one; its own
				// row is left as it is.
				TBL.DataTable.Card hero = TableUtil.GetCard(101, 1);
				Assert.Equal((2, 3, 400), (hero.CardType, hero.Cost, hero.SoldierNum));
				hero = TableUtil.GetCard(101, 77);
				Assert.Equal((1, 4, 1000), (hero.CardType, hero.Cost, hero.SoldierNum));
				Assert.Equal(0, TBL.DataTable.CardManager.GetData(101).Cost);
				// The ability text shows the buff's spell power (above the card's) and its turns.
				Assert.Equal("deals 8 for 2 turns", TBL.DataTable.CardManager.GetData(101).Text_AbillityDesc());
				// An item whose name refers to a card fills in the card's name.
				Assert.Equal("Zeus's sword", TBL.DataTable.SkillAndItemManager.GetData(3001).Text_Name());
			}
		}
	}
}
