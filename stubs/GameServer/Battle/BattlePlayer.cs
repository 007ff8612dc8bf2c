// Stands in for the game's battle server: one side of a battle (the player, or the opponent the server
// plays), with its deck, hand and resource. Cards are kept as the lobby sends them (Net.CardData's JSON).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer.Battle
{
	public sealed class BattlePlayer
	{
		public BattlePlayer(ulong userUid, string name, IEnumerable<JObject> deck)
		{
			UserUid = userUid;
			Name = name ?? string.Empty;
			Deck = new List<JObject>();
			foreach (JObject card in deck)
			{
				Deck.Add((JObject)card.DeepClone());
			}
			Hand = new List<JObject>();
			Grade = 1;
			LadderGrade = 1;
			Mmr = 1;
			ClanName = string.Empty;
			SelectEmoticon = 1;
		}

		public ulong UserUid { get; private set; }
		public string Name { get; private set; }
		public int Grade { get; set; }
		public int LadderGrade { get; set; }
		public int Mmr { get; set; }
		public string ClanName { get; set; }
		public int ClanFlag { get; set; }
		public int SelectEmoticon { get; set; }

		/// <summary>1 or 2; team 1 plays the odd turns.</summary>
		public int Team { get; internal set; }
		/// <summary>Cards not yet drawn, the next one first.</summary>
		public List<JObject> Deck { get; private set; }
		public List<JObject> Hand { get; private set; }
		public int Resource { get; internal set; }
		/// <summary>Null for the server's own side.</summary>
		public SocketIOConnection Connection { get; internal set; }

		internal static ulong Uid(JObject card)
		{
			return (ulong?)card["uid"] ?? 0;
		}

		internal static int Tid(JObject card)
		{
			return (int?)card["tid"] ?? 0;
		}

		internal JObject FindInHand(ulong uid)
		{
			return Hand.Find(card => Uid(card) == uid);
		}

		internal void Shuffle(Random random)
		{
			for (int i = Deck.Count - 1; i > 0; i--)
			{
				int j = random.Next(i + 1);
				JObject t = Deck[i];
				Deck[i] = Deck[j];
				Deck[j] = t;
			}
		}

		/// <summary>Moves the deck's first card to the hand; null when the deck is empty.</summary>
		internal JObject Draw()
		{
			if (Deck.Count == 0)
			{
				return null;
			}
			JObject card = Deck[0];
			Deck.RemoveAt(0);
			Hand.Add(card);
			return card;
		}

		internal JObject NextCard()
		{
			return Deck.Count > 0 ? Deck[0] : null;
		}

		/// <summary>The tids of the side's hero cards (101..999), which the client loads before the battle.</summary>
		internal List<int> HeroTids()
		{
			var list = new List<int>();
			var cards = new List<JObject>(Hand);
			cards.AddRange(Deck);
			foreach (JObject card in cards)
			{
				int tid = Tid(card);
				if (BattleRoom.IsHero(tid) && !list.Contains(tid))
				{
					list.Add(tid);
				}
			}
			return list;
		}
	}
}
