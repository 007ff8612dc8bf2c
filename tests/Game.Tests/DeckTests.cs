/*
 * Each test starts a World, logs in and drives the client through Net calls, pumping frames with
 * RunUntil until a callback has fired or a condition holds. It then compares what SoulzData holds
 * on the client with the lobby's stored copy, which ServerDeck reads. The union test builds its
 * own Card and Unions rows, passes them to World.Start and calls DefineValue directly without any
 * server round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Decks: Net.AddDeck / UpdateDeck / DelDeck / SelectInitDeck against the lobby stand-in, and the deck rules of
	// SoulzData and DefineValue.
	public class DeckTests
	{
		/// <summary>
		/// Returns a deep copy of the logged-in user's deck with this uid as the lobby stores it,
		/// or null when the lobby has no such deck. The copy lets the caller read it after the lock
		/// is released.
		/// </summary>
		static JObject ServerDeck(World world, ulong uid)
		{
			// Lobby state is read under Sync, the same lock every test here takes before touching
			// the lobby's data.
			lock (world.Servers.Lobby.Sync)
			{
				JObject deck;
				return world.Servers.Lobby.User(Net.user_uid).Decks.TryGetValue(uid, out deck) ? (JObject)deck.DeepClone() : null;
			}
		}

		[Fact]
		public void AddUpdateAndDeleteADeckKeepTheClientAndTheServerInStep()
		{
			using (var world = World.Start())
			{
				Assert.True(world.Login("decks"));
				bool added = false;
				// AddDeck's callback takes no arguments, so the flag only records that the answer
				// came back.
				Net.Instance.AddDeck("first", "", () => added = true);
				Assert.True(world.RunUntil(() => added));
				// Single also proves the fresh account had no deck before, so the added deck is
				// the only one.
				Net.DeckData deck = SoulzData.GetAllDeck().Single();
				Assert.Equal("first", deck.name);
				Assert.Equal((int)eDeckType.Normal, deck.type);
				Assert.NotNull(ServerDeck(world, deck.uid));

				// A nullable flag tells "no answer yet" apart from a false answer.
				bool? updated = null;
				Net.Instance.UpdateDeck(deck.uid, "second", "7,8", ok => updated = ok);
				Assert.True(world.RunUntil(() => updated.HasValue));
				Assert.True(updated);
				Assert.Equal("second", SoulzData.mainData.t_deck[deck.uid].name);
				Assert.Equal("7,8", SoulzData.mainData.t_deck[deck.uid].cards);
				Assert.Equal("7,8", (string)ServerDeck(world, deck.uid)["cards"]);

				// DelDeck takes no callback, so the test polls the lobby until its copy of the
				// deck is gone.
				Net.Instance.DelDeck((uint)deck.uid);
				Assert.True(world.RunUntil(() => ServerDeck(world, deck.uid) == null));
			}
		}

		[Fact]
		public void TheStarterDeckBringsItsCardsAsANormalDeckBesideTheArenaDeck()
		{
			using (var world = World.Start())
			{
				// Starter deck 2 is given the card tids 101, 1001 and 5 before login.
				world.Servers.Lobby.StarterDecks[2] = new List<int> { 101, 1001, 5 };
				Assert.True(world.Login("starter"));
				bool? selected = null;
				Net.Instance.SelectInitDeck(2, ok => selected = ok);
				Assert.True(world.RunUntil(() => selected.HasValue));
				Assert.True(selected);

				// The starter comes back as the only client deck, and it is also the saved last
				// deck at index 0.
				Net.DeckData starter = SoulzData.GetAllDeck().Single();
				Assert.Same(starter, SoulzData.GetSavedLastDeck());
				Assert.Equal(0, SoulzData.FindDeckIndex(starter.uid));
				Assert.Equal(1, SoulzData.GetUnlockedDeckCount());
				// The arena deck is a separate deck, and its card list is empty.
				Assert.NotSame(starter, SoulzData.FindArenaDeck());
				Assert.Empty(SoulzData.GetArenaDeckCardList());

				// Round trip: the stored string parses to cards with tids 101, 1001 and 5.
				// CardsToString and UIDsToString of those cards' uids both rebuild the same
				// string.
				List<Net.CardData> cards = SoulzData.StringToCards(starter.cards);
				Assert.Equal(new[] { 101, 1001, 5 }, cards.Select(c => c.tid));
				Assert.Equal(starter.cards, SoulzData.CardsToString(cards));
				Assert.Equal(starter.cards, SoulzData.UIDsToString(cards.Select(c => c.uid).ToList()));
			}
		}

		// DefineValue.GetUnionInfo_N: the deck's union is the hero category with the most cards (5 at least), a tie
		// on cards goes to the most training among the tied categories; below 5 cards it is the ALL union.
		[Fact]
		public void TheDeckUnionIsTheCategoryWithTheMostCardsThenTheMostTraining()
		{
			// Twelve cards: tids 101 to 105 are category 2, 106 to 110 are category 3, and 111 and
			// 112 are category 1.
			var cards = new List<object>();
			for (int i = 0; i < 12; i++)
				cards.Add(new TBL.DataTable.Card { ID = 101 + i, HeroCategory = i < 5 ? 2 : i < 10 ? 3 : 1 });
			// An ALL union row plus unions 1, 2 and 3, with IDs 11, 21 and 31.
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Card), cards.ToArray() },
				{ typeof(TBL.DataTable.Unions), new object[] {
					new TBL.DataTable.Unions { ID = (int)eOPS_HeroCategory.ALL, UnionNumber = (int)eOPS_HeroCategory.ALL },
					new TBL.DataTable.Unions { ID = 11, UnionNumber = 1, SetRequirement = 2 },
					new TBL.DataTable.Unions { ID = 21, UnionNumber = 2, SetRequirement = 5 },
					new TBL.DataTable.Unions { ID = 31, UnionNumber = 3, SetRequirement = 5 } } },
			};
			using (var world = World.Start(rows))
			{
				// Category 2: five heroes trained 10 times in all; category 3: five heroes trained 8; category 1: two
				// heroes trained 10.
				var deck = new List<Net.CardData>();
				// Training: i below 5 gives 2 each, 10 in all; i 5 gives 4 and i 6 to 9 give 1
				// each, 8 in all; i 10 and 11 give 5 each, 10 in all.
				for (int i = 0; i < 12; i++)
					deck.Add(new Net.CardData { tid = 101 + i, training_cnt = i < 5 ? 2 : i < 10 ? (i == 5 ? 4 : 1) : 5 });
				// Tid 1001 has no Card row here.
				deck.Add(new Net.CardData { tid = 1001 });
				// Categories 2 and 3 tie at five cards, and category 2 wins with 10 training
				// against 8, which gives union ID 21. Category 1 also has 10 training but only two
				// cards.
				Assert.Equal(21, DefineValue.GetUnionInfo_N(deck).ID);

				// Skip(8) keeps i 8 to 11 plus tid 1001: two category-3 cards, two category-1
				// cards and one without a row. No category reaches five cards, so the result is
				// the ALL union.
				Assert.Equal((int)eOPS_HeroCategory.ALL, DefineValue.GetUnionInfo_N(deck.Skip(8).ToList()).ID);
			}
		}
	}
}
