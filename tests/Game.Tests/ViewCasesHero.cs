using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// How the heroes' and decks' panels open where the plain lobby doesn't fit: on the user's own cards and deck, which
	// the lobby stand-in gives and the client takes in as a reward's card (SoulzData.AddCard).
	public partial class ViewTests
	{
		// A card of the user on the server and in SoulzData; a hero leads troops of its base unit.
		static Net.CardData GiveCard(World world, int tid, Action<JObject> setUp = null)
		{
			var lobby = world.Servers.Lobby;
			JObject card;
			lock (lobby.Sync)
			{
				card = lobby.GiveCard(lobby.User(Net.user_uid), tid);
				if (DefineValue.IsHero(tid))
				{
					card["base_id"] = DefineValue.DEFAULT_HERO_UNIT_TID;
					card["skill1_tid"] = 1;
					card["skill1_level"] = 1;
					card["item_level"] = 1;
				}
				setUp?.Invoke(card);
				card = (JObject)card.DeepClone();
			}
			var data = card.ToObject<Net.CardData>();
			SoulzData.AddCard(data);
			return data;
		}

		// The server changes the user's card (a tier up, a training, new troops) and the client takes the changed card in;
		// the card given before stays as the card before the change.
		static Net.CardData ChangeCard(World world, ulong uid, Action<JObject> change)
		{
			var lobby = world.Servers.Lobby;
			JObject card;
			lock (lobby.Sync)
			{
				card = lobby.User(Net.user_uid).Cards[uid];
				change(card);
				card = (JObject)card.DeepClone();
			}
			var data = card.ToObject<Net.CardData>();
			SoulzData.AddCard(data);
			return data;
		}

		// A deck of the given cards (auth/AddDeck).
		static Net.DeckData GiveDeck(World world, params int[] tids)
		{
			string cards = string.Join(",", tids.Select(tid => GiveCard(world, tid).uid));
			bool added = false;
			Net.Instance.AddDeck("deck", cards, () => added = true);
			Assert.True(world.RunUntil(() => added));
			return SoulzData.mainData.t_deck.Values.First(d => d.name == "deck");
		}

		// The cards' rows: a hero (101, its model the blank zz_Hero) with its troops (a hero unit of the nine: three classes by three troops), its skills
		// (1, and 2 to change to, their guides), item (3001) and soul item (3002, its art a plain shipped view), a unit (1)
		// and a spell (1001); the hero grades, the union of all heroes, the class guides, the damage and soul item factors.
		static Dictionary<Type, object[]> CardRows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Card), new object[] {
					new TBL.DataTable.Card { ID = 101, Path = "Hero", CardType = DefineValue.DEFAULT_HERO_UNIT_TID, Cost = 2, SoldierNum = 1, BirthGrade = 1, DefaultSkill = 1, DefaultItem = 3001, SoulItemID = 3002 },
					new TBL.DataTable.Card { ID = 1, CardType = 2, Cost = 1, SoldierNum = 1, BirthGrade = 1 },
					new TBL.DataTable.Card { ID = 1001, CardType = 3, Cost = 1, BirthGrade = 1 } }
					.Concat(Enumerable.Range(0, 9).Select(i => (object)new TBL.DataTable.Card { ID = DefineValue.DEFAULT_HERO_UNIT_TID + i, CardType = i % 3 + 1, Cost = 1, SoldierNum = 3, BirthGrade = 1 })).ToArray() },
				{ typeof(TBL.DataTable.HeroGrade), Enumerable.Range(1, 6).Select(id => (object)new TBL.DataTable.HeroGrade { ID = id, TrainTimes2Next = 2 * id + 1, HeroPiecePerTrain = 10, RequestedTime = 30 }).ToArray() },
				{ typeof(TBL.DataTable.Unions), new object[] { new TBL.DataTable.Unions { ID = (int)eOPS_HeroCategory.ALL, UnionNumber = (int)eOPS_HeroCategory.ALL } } },
				{ typeof(TBL.StringTable.Unions), new object[] { new TBL.StringTable.Unions { ID = (int)eOPS_HeroCategory.ALL, Union = "All" } } },
				{ typeof(TBL.GeneralCard.ClassGuide), Enumerable.Range(0, 4).Select(id => (object)new TBL.GeneralCard.ClassGuide { TacticTID = id }).ToArray() },
				{ typeof(TBL.DataTable.SkillAndItem), new object[] {
					new TBL.DataTable.SkillAndItem { ID = 1, CardTID = 101, Grade1 = 1 }, new TBL.DataTable.SkillAndItem { ID = 2, CardTID = 101, Grade1 = 1 },
					new TBL.DataTable.SkillAndItem { ID = 3001, CardTID = 101, Grade1 = 1 },
					new TBL.DataTable.SkillAndItem { ID = 3002, CardTID = 101, HeroTID = 101, Grade1 = 1, SoulFX_item = "FX_SoulItem" } } },
				{ typeof(TBL.StringTable.SkillAndItem), new object[] {
					new TBL.StringTable.SkillAndItem { ID = 1, Name = "Skill" }, new TBL.StringTable.SkillAndItem { ID = 2, Name = "Other skill" },
					new TBL.StringTable.SkillAndItem { ID = 3001, Name = "Item" },
					new TBL.StringTable.SkillAndItem { ID = 3002, Name = "Soul item" } } },
				{ typeof(TBL.DataTable.DamageFactor), new object[] { new TBL.DataTable.DamageFactor { ID = 1, Attack = 1, Defence = 1, MaxAttackRate = 1, MaxDefenseRate = 1, MaxCriticalRate = 1 } } },
				{ typeof(TBL.DataTable.SoulItemActive), new object[] { new TBL.DataTable.SoulItemActive { ID = 1 } } },
				{ typeof(TBL.SkillGuideTable.SkillGuide), new object[] { new TBL.SkillGuideTable.SkillGuide { SkillTID = 1 }, new TBL.SkillGuideTable.SkillGuide { SkillTID = 2 } } },
				{ typeof(TBL.StringTable.Card), new object[] {
					new TBL.StringTable.Card { ID = 101, Name = "Hero" }, new TBL.StringTable.Card { ID = 1, Name = "Unit" },
					new TBL.StringTable.Card { ID = 1001, Name = "Spell" } } },
			};
		}

		// The union's buff row and name (the western union).
		static Dictionary<Type, object[]> UnionRows()
		{
			var rows = CardRows();
			rows[typeof(TBL.UnionTable.UnionBuff)] = new object[] { new TBL.UnionTable.UnionBuff { ID = (int)eUnion.Western } };
			rows[typeof(TBL.StringTable.Unions)] = rows[typeof(TBL.StringTable.Unions)]
				.Append(new TBL.StringTable.Unions { ID = (int)eUnion.Western, Union = "Western" }).ToArray();
			return rows;
		}

		// The cards' rows with a second hero (102, as 101), each grade's heroes able to change their troops' base.
		static Dictionary<Type, object[]> TwoHeroRows()
		{
			var rows = CardRows();
			rows[typeof(TBL.DataTable.Card)] = rows[typeof(TBL.DataTable.Card)].Append(new TBL.DataTable.Card { ID = 102, Path = "Hero",
				CardType = DefineValue.DEFAULT_HERO_UNIT_TID, Cost = 2, SoldierNum = 1, BirthGrade = 1, DefaultSkill = 1, DefaultItem = 3001, SoulItemID = 3002 }).ToArray();
			rows[typeof(TBL.StringTable.Card)] = rows[typeof(TBL.StringTable.Card)].Append(new TBL.StringTable.Card { ID = 102, Name = "Other hero" }).ToArray();
			foreach (TBL.DataTable.HeroGrade grade in rows[typeof(TBL.DataTable.HeroGrade)])
				grade.ChangeBase = 1;
			return rows;
		}

		// The rows with a ticket (an item of the bag's other tab) of tid.
		static Dictionary<Type, object[]> TicketRows(Dictionary<Type, object[]> rows, int tid)
		{
			rows[typeof(TBL.DataTable.SkillAndItem)] = rows[typeof(TBL.DataTable.SkillAndItem)].Append(new TBL.DataTable.SkillAndItem { ID = tid }).ToArray();
			rows[typeof(TBL.StringTable.SkillAndItem)] = rows[typeof(TBL.StringTable.SkillAndItem)].Append(new TBL.StringTable.SkillAndItem { ID = tid, Name = "Ticket" }).ToArray();
			return rows;
		}

		// An item of tid (a ticket, a box) given on the server and, after a new login, used from the bag: the lobby's
		// inventory, its other tab, the item's cell and its info's Use.
		static void UseFromBag(World world, int tid)
		{
			var lobby = world.Servers.Lobby;
			lock (lobby.Sync)
				lobby.User(Net.user_uid).AddItem(tid, 1);
			Assert.True(world.Login());
			UIInventoryPanel_New.ShowUIHelper(UIInventoryPanel_New.eOpenType.Lobby, null);
			world.Frames(5);
			LobbySupport.Press(Shown<UIInventoryPanel_New>(), "InventoryWindowVertical/SortingTab/Other/btn_Area");
			world.Frames(2);
			LobbySupport.Press(Shown<UIItemBase_N>(), "btn_Area");
			world.Frames(2);
			LobbySupport.Press(Shown<UIInventoryItemInfo_N>(), "UseButton/btn_Area");
			world.Frames(5);
		}

		// The starter decks' cards (each deck: a hero and a spell).
		static Dictionary<Type, object[]> StartDeckRows()
		{
			var rows = CardRows();
			rows[typeof(TBL.DataTable.InitData)] = new object[] { new TBL.DataTable.InitData { ID = 1, FreeBox = 60, FreeBoxMaxCount = 1, FreeStone = 60,
				FreeStoneMaxCount = 1, FreeBoxUpgradeCount = 5, DefenseDeckTid = "101,1001", BalanceDeckTid = "101,1001", AggressiveDeckTid = "101,1001" } };
			return rows;
		}

		static partial void HeroCases(Dictionary<string, Case> cases)
		{
			cases["UIDeckPanel_New"] = new Case
			{
				Rows = CardRows(),
				Arguments = world =>
				{
					GiveDeck(world, 101, 1, 1001);
					return new object[] { UIDeckPanel_New.eDeckOpenType.Deck, 0UL, "", "", 0, true, false, (UIDeckPanel_New.OnHide_Delegate)(() => { }) };
				},
			};
			cases["UIDeckEditorN"] = new Case
			{
				Rows = CardRows(),
				Open = world =>
				{
					UIDeckEditorN.ShowUIHelper(GiveDeck(world, 101, 1, 1001).uid, UIDeckPanel_New.eDeckOpenType.Deck, () => { });
					world.Frames(5);
					// The collection's tabs: spells, units, a union's heroes, back to the heroes.
					var panel = UnityEngine.Object.FindObjectsOfType<UIDeckEditorN>().Single();
					foreach (string tab in new[] { "Tactic", "Unit", "UnionTab02", "Hero" })
					{
						LobbySupport.Press(panel, "CollectionCards/CardButtonGroup/" + tab + "/btn_area");
						world.Frames(2);
					}
				},
			};
			cases["UIPopUp_CardInfo"] = new Case
			{
				Rows = CardRows(),
				Open = world =>
				{
					var hero = GiveCard(world, 101);
					UIPopUp_CardInfo.ShowUIHelper(UIPopUp_CardInfo.eOpenType.HeroCollection, hero.tid, hero);
					world.Frames(5);
					// The hero's tabs: stats, story, soul item, back to the skills and item.
					var panel = UnityEngine.Object.FindObjectsOfType<UIPopUp_CardInfo>().Single();
					foreach (string tab in new[] { "HeroStats", "AboutHero", "SoulItem", "SkillInfo" })
					{
						LobbySupport.Press(panel, "BotSection/HeroInfo/HeroInfo/" + tab + "/btn_area");
						world.Frames(2);
					}
				},
			};
			cases["UIPopUp_SkillInfo"] = new Case
			{
				Rows = CardRows(),
				Arguments = world =>
				{
					var hero = GiveCard(world, 101);
					return new object[] { hero, hero.tid, eHeroSlotIndex.Skill_1, (Action)(() => { }), (Action<eHeroSlotIndex>)(i => { }) };
				},
			};
			cases["UIPopUp_HeroPromote"] = new Case
			{
				Rows = CardRows(),
				Arguments = world => new object[] { GiveCard(world, 101).uid, 2, (Action<ulong, bool>)((u, b) => { }) },
			};
			cases["UIPopUp_TroopsSelect"] = new Case
			{
				Rows = CardRows(),
				Arguments = world => new object[] { GiveCard(world, 101).uid, UIPopUp_TroopsSelect.SelectType.Class, (Action<ulong, int>)((u, b) => { }) },
			};
			// A tier 1 promotion ticket (5901) used from the bag: the promotion list's hero picked and promoted to tier 2
			// (Net.UseItem), on the server and in the client.
			cases["UIPopUp_TierUpResult"] = new Case
			{
				Rows = TicketRows(CardRows(), 5901),
				Open = world =>
				{
					var hero = GiveCard(world, 101);
					UseFromBag(world, 5901);
					LobbySupport.Press(Shown<UICell_HeroPromote>(), "root/Tier_button/btnInfo");
					world.Frames(2);
					LobbySupport.Press(Shown<UIPopUp_HeroPromote>(), "Buttons/Confirm/btn_area");
					Assert.True(world.RunUntil(() => Shown<UIPopUp_TierUpResult>() != null, 30));
					var lobby = world.Servers.Lobby;
					lock (lobby.Sync)
						Assert.Equal((2, 2), (SoulzData.FindCard(hero.uid).tier, (int)lobby.User(Net.user_uid).Cards[hero.uid]["tier"]));
				},
			};
			// A class change ticket (5011) used from the bag: the changer list's hero picked, the first class chosen
			// (Net.UseItem); the server's card keeps it.
			cases["UIPopUpHeroCard_Changes"] = new Case
			{
				Rows = TicketRows(TwoHeroRows(), 5011),
				Open = world =>
				{
					var hero = GiveCard(world, 101);
					UseFromBag(world, 5011);
					LobbySupport.Press(Shown<UICell_HeroChange>(), "root/Change_button/btnInfo");
					world.Frames(5);
					var select = Shown<UIPopUp_TroopsSelect>();
					LobbySupport.Press(select.transform.Find("TargetTroops01").GetComponentInChildren<UICardBase_N>(), "root/btn_Select");
					LobbySupport.Press(select, "Buttons/Confirm/btn_area");
					Assert.True(world.RunUntil(() => Shown<UIPopUpHeroCard_Changes>() != null, 30));
					var lobby = world.Servers.Lobby;
					lock (lobby.Sync)
						Assert.Equal(DefineValue.DEFAULT_HERO_UNIT_TID + 1, (int)lobby.User(Net.user_uid).Cards[hero.uid]["base_id"]);
				},
			};
			cases["UIPopUpSkillItem_Changes"] = new Case
			{
				Rows = CardRows(),
				Arguments = world => new object[] { 3001, 1, 3002, 1 },
			};
			// Closed with More info, then shown again (the same popup) and closed with Confirm: only the first close asks
			// for the card's info. Shown a third time for the view's check.
			cases["UIPopUp_NewHero"] = new Case
			{
				Rows = CardRows(),
				Open = world =>
				{
					var hero = GiveCard(world, 101);
					var results = new List<UIPopUp_NewHero.eResult>();
					foreach (string button in new[] { "MoreInfo/btn_Area", "Confirm/btn_Area" })
					{
						UIPopUp_NewHero.ShowUIHelper(hero.uid, results.Add);
						world.Frames(5);
						LobbySupport.Press(Shown<UIPopUp_NewHero>(), button);
						world.Frames(2);
					}
					Assert.Equal(new[] { UIPopUp_NewHero.eResult.ShowMoreInfo, UIPopUp_NewHero.eResult.None }, results);
					UIPopUp_NewHero.ShowUIHelper(hero.uid, results.Add);
				},
			};
			cases["UIPopUp_ItemInfo"] = new Case
			{
				Rows = CardRows(),
				Arguments = world =>
				{
					var hero = GiveCard(world, 101);
					return new object[] { hero, hero.tid, eHeroSlotIndex.Item, (Action)(() => { }), (Action<eHeroSlotIndex>)(i => { }) };
				},
			};
			cases["UIPopUp_TrainInfo"] = new Case
			{
				Rows = CardRows(),
				Open = world =>
				{
					var hero = GiveCard(world, 101);
					UIPopUp_TrainInfo.ShowUIHelper(hero.tid, hero, (r, t, c) => { });
					world.Frames(5);
					// The train-all question over it.
					LobbySupport.Press(UnityEngine.Object.FindObjectsOfType<UIPopUp_TrainInfo>().Single(), "Train/GeneralTrain/TrainAllButton/btn_area");
				},
			};
			cases["UIPopUp_TrainResult"] = new Case
			{
				Rows = CardRows(),
				Arguments = world =>
				{
					var before = GiveCard(world, 101);
					var after = ChangeCard(world, before.uid, c => c["training_cnt"] = 1);
					return new object[] { before, after, null, (UIPopUp_TrainResult.OnResult_Delegate)((r, c) => { }) };
				},
			};
			cases["UIPopUp_UnionInfo"] = new Case
			{
				Rows = UnionRows(),
				Arguments = world => new object[] { TBL.UnionTable.UnionBuffManager.GetData((int)eUnion.Western) },
			};
			// The current skill's level refunds 7; a change for medals costs it at the rate 0.5, rounded up: 4.
			var skillRows = CardRows();
			var grade = (TBL.DataTable.HeroGrade)skillRows[typeof(TBL.DataTable.HeroGrade)][0];
			(grade.SkillChangeReturn, grade.ReternRate4Grail) = (7, 0.5f);
			skillRows[typeof(TBL.StringTable.StringTable)] = LobbySupport.Strings((1100000214, "{0}"));
			cases["UIPopUp_SkillChanger"] = new Case
			{
				Rows = skillRows,
				Cells = { typeof(UIItemBase_N) },
				Open = world =>
				{
					lock (world.Servers.Lobby.Sync)
						world.Servers.Lobby.User(Net.user_uid).Set("soul_medal", 4);
					Assert.True(world.Login());
					var skills = new List<Net.ItemData> { new Net.ItemData { tid = 2, cnt = 1 }, new Net.ItemData { tid = 1, cnt = 1 } };
					var results = new List<int>();
					UIPopUp_SkillChanger.ShowUIHelper(1, 1, 1, skills, (t, m) => results.Add(t));
					world.Frames(5);
					// With 4 medals the player asks to change for medals: the question shows the cost the changer shows, then is cancelled.
					var changer = Shown<UIPopUp_SkillChanger>();
					LobbySupport.Press(changer, "Buttons/Change_button/btn_area");
					world.Frames(2);
					Assert.Equal(changer.transform.Find("Buttons/Change_button/Cost_num").GetComponent<UnityEngine.UI.Text>().text,
						Shown<UIPopUp_AskPanel_SkillChange>().transform.Find("SkillChange/UseStoneButtons/Change_button/Cost_num").GetComponent<UnityEngine.UI.Text>().text);
					LobbySupport.Press(Shown<UIPopUp_AskPanel_SkillChange>(), "SkillChange/Close_button/btn_Area");
					world.Frames(2);
					// The player picks the other skill, equips it and confirms, then taps close during the change's effect:
					// the change is reported once.
					LobbySupport.Press(UnityEngine.Object.FindObjectsOfType<UIItemBase_N>().Single(c => c.gameObject.activeInHierarchy && c.m_itemData.tid == 2), "btn_Area");
					LobbySupport.Press(changer, "Buttons/Equip_button/btn_area");
					world.Frames(2);
					LobbySupport.Press(Shown<UIPopUp_AskPanel_SkillChange>(), "SkillChange/UseStoneButtons/Equip_button/btn_area");
					world.Frames(2);
					LobbySupport.Press(changer, "Close_button/btn_Area");
					world.Frames(45);
					Assert.Equal(new[] { 2 }, results);
					// Opened again for the next change.
					UIPopUp_SkillChanger.ShowUIHelper(1, 1, 1, skills, (t, m) => { });
				},
			};
			cases["UIPopUp_AskPanel_SkillChange"] = new Case
			{
				Rows = CardRows(),
				Arguments = world => new object[] { 1, 1, 1, 2, 1, false, (UIPopUp_AskPanel_SkillChange.OnResult_Delegate)(r => { }) },
			};
			cases["UIPopUp_AskPanel_AllTrain"] = new Case
			{
				Rows = CardRows(),
				Arguments = world => new object[] { GiveCard(world, 101), (UIPopUp_AskPanel_AllTrain.OnResult_Delegate)(r => { }) },
			};
			cases["UIPopUp_HeroList_Changer"] = new Case
			{
				Rows = TwoHeroRows(),
				Cells = { typeof(UICell_HeroChange) },
				Arguments = world => { GiveCard(world, 101); GiveCard(world, 102); return new object[] { (UIPopUp_HeroList_Changer.OnResult_Delegate)(u => { }) }; },
			};
			cases["UIPopUp_HeroList_Promote"] = new Case
			{
				Rows = TwoHeroRows(),
				Cells = { typeof(UICell_HeroPromote) },
				Arguments = world => { GiveCard(world, 101); GiveCard(world, 102); return new object[] { 1, (UIPopUp_HeroList_Promote.OnResult_Delegate)(u => { }) }; },
			};
			cases["UIPopUp_HeroList"] = new Case
			{
				Rows = TwoHeroRows(),
				Cells = { typeof(UICell_HeroCollection) },
				Open = world =>
				{
					GiveCard(world, 101);
					GiveCard(world, 102);
					UIPopUp_HeroList.ShowUIHelper(UIPopUp_HeroList.eGridType.HeroCollectionList, eHeroSortType.HeroTier_Descending, eUnion.None, false, true, false, r => { });
					world.Frames(5);
					// A union's tab and back to all; the sorting's options: by class, by tier.
					var panel = UnityEngine.Object.FindObjectsOfType<UIPopUp_HeroList>().Single();
					var unions = panel.GetComponentInChildren<UIPart_HeroUnionSelector>(true);
					var sorting = panel.GetComponentInChildren<UIPart_HeroSorting>(true);
					foreach (var (part, path) in new (UnityEngine.Component, string)[] { (unions, "UnionTab05_Western/btn_area"), (unions, "UnionTab00_All/btn_area"),
						(sorting, "TitleButton/btn_Area"), (sorting, "SelectOption/ClassOrder/btn_Area"), (sorting, "TitleButton/btn_Area"), (sorting, "SelectOption/TierOrder/btn_Area") })
					{
						LobbySupport.Press(part, path);
						world.Frames(2);
					}
				},
			};
			cases["UIPopUp_UnionHeroCountList"] = new Case
			{
				Rows = UnionRows(),
				Arguments = world => new object[] { TBL.UnionTable.UnionBuffManager.GetData((int)eUnion.Western) },
			};
			cases["UIPopUp_UnionSelect"] = new Case { Rows = UnionRows() };
			// The new player's deck choice: a deck's cell opens its detail (the starter decks' heroes and spells).
			cases["UIPopUp_StartDeckSelect"] = new Case
			{
				Rows = StartDeckRows(),
				Open = world =>
				{
					UIPopUp_StartDeckSelect.ShowUIHelper(r => { });
					world.Frames(5);
					var panel = UnityEngine.Object.FindObjectsOfType<UIPopUp_StartDeckSelect>().Single();
					panel.GetComponentsInChildren<UISoulzButton>(true)
						.First(b => b.name == "btn_Area" && b.transform.parent.name.StartsWith("UIPopUp_StartDeckSelect_FantasyHero") && !b.transform.parent.name.Contains("Detail")).onClick.Invoke();
				},
			};
		}
	}
}
