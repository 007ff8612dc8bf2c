using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Lobby;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// How the shop's, craft's, train's, temple's and inventory's panels open where the plain lobby doesn't fit: the
	// market's parts through the panel that loads them, the cash shop on a cash tab, the temple on its three heroes
	// from the lobby stand-in's catalogue, the popups on the rows of what they show.
	public partial class ViewTests
	{
		// The plain game's start values with the nick change's price in stones.
		static object[] ShopInitData()
		{
			var init = (TBL.DataTable.InitData)LobbySupport.PlainGameRows()[typeof(TBL.DataTable.InitData)][0];
			init.NickChangeCurrency = (int)PriceType.Stone;
			init.NickChangeCost = 100;
			return new object[] { init };
		}

		// The plain game's start values with a daily win box for three wins, claimed up to three times.
		static object[] WinBoxInitData()
		{
			var init = (TBL.DataTable.InitData)LobbySupport.PlainGameRows()[typeof(TBL.DataTable.InitData)][0];
			init.WinMissionRequire = 3;
			init.WinMissionGetMax = 3;
			return new object[] { init };
		}

		// The currencies' item rows.
		static object[] CurrencyItems()
		{
			return new[] { 4001, 4002, 4004, 4005, 4006 }.Select(id => (object)new TBL.DataTable.SkillAndItem { ID = id }).ToArray();
		}

		static object[] CurrencyNames()
		{
			return new[] { 4001, 4002, 4004, 4005, 4006 }.Select(id => (object)new TBL.StringTable.SkillAndItem { ID = id, Name = "Currency" }).ToArray();
		}

		// An item (3001) sold for gold, the items' mail icon row (1), the mail row of a mail with no kind (999) and the currencies.
		static Dictionary<Type, object[]> MarketRows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.SkillAndItem), CurrencyItems().Concat(new object[] { new TBL.DataTable.SkillAndItem { ID = UserItemID.Item }, new TBL.DataTable.SkillAndItem { ID = 3001, Jump2Price = 1 } }).ToArray() },
				{ typeof(TBL.StringTable.SkillAndItem), CurrencyNames().Concat(new object[] { new TBL.StringTable.SkillAndItem { ID = 3001, Name = "Item" } }).ToArray() },
				{ typeof(TBL.DataTable.Price), new object[] { new TBL.DataTable.Price { ID = 1, PriceType = (int)PriceType.Gold, PriceNum = 100 } } },
				{ typeof(TBL.DataTable.MailBox), new object[] { new TBL.DataTable.MailBox { ID = 999 } } },
				// The item market is open from the start.
				{ typeof(TBL.ClientTable.FlowDefine), new object[] { new TBL.ClientTable.FlowDefine { ID = 1, ContentID = (int)eTitleMenuID.Market_Basic } } },
			};
		}

		// The market's rows with two heroes (101, 102) whose item is 3001, their base unit and the first hero grade.
		static Dictionary<Type, object[]> HeroItemRows()
		{
			var rows = MarketRows();
			rows[typeof(TBL.DataTable.Card)] = new object[] {
				new TBL.DataTable.Card { ID = 101, CardType = DefineValue.DEFAULT_HERO_UNIT_TID, DefaultItem = 3001 },
				new TBL.DataTable.Card { ID = 102, CardType = DefineValue.DEFAULT_HERO_UNIT_TID, DefaultItem = 3001 },
				new TBL.DataTable.Card { ID = DefineValue.DEFAULT_HERO_UNIT_TID, CardType = 1, SoldierNum = 1 } };
			rows[typeof(TBL.DataTable.HeroGrade)] = new object[] { new TBL.DataTable.HeroGrade { ID = 1 } };
			rows[typeof(TBL.StringTable.Card)] = new object[] { new TBL.StringTable.Card { ID = 101, Name = "Hero" }, new TBL.StringTable.Card { ID = 102, Name = "Other hero" } };
			return rows;
		}

		// Six equipments (3001-3006, two rows of a list of items) that can be crafted, with the market's rows.
		static Dictionary<Type, object[]> CraftRows()
		{
			var rows = MarketRows();
			rows[typeof(TBL.DataTable.SkillAndItem)] = CurrencyItems().Concat(new object[] { new TBL.DataTable.SkillAndItem { ID = UserItemID.Item } })
				.Concat(Enumerable.Range(3001, 6).Select(id => (object)new TBL.DataTable.SkillAndItem { ID = id, Jump2Price = 1, SectionType = (int)eSectionType.EQUIP, ActivatedItem = 1, Able2Craft = 1 })).ToArray();
			rows[typeof(TBL.StringTable.SkillAndItem)] = CurrencyNames().Concat(Enumerable.Range(3001, 6).Select(id => (object)new TBL.StringTable.SkillAndItem { ID = id, Name = "Item" })).ToArray();
			return rows;
		}

		// The item, skill and special markets' slots in the lobby stand-in's catalogue, refreshed with stones as the player does.
		static void StockMarkets(World world)
		{
			var lobby = world.Servers.Lobby;
			lock (lobby.Sync)
				for (int market = 1; market <= 3; market++)
					for (int i = 0; i < 4; i++)
						lobby.ShopCatalogue[market][i] = new ShopItem { Tid = 3001, MaxCount = 5, Gold = 100 };
			bool refreshed = false;
			Net.Instance.ReqUpdateShop(eMarketID.Item, true, false, 0, () => refreshed = true);
			Assert.True(world.RunUntil(() => refreshed));
		}

		static partial void ShopCases(Dictionary<string, Case> cases)
		{
			// The lobby's market zone opens it (its title row says which of exit and back show).
			cases["UIMarketPanel"] = new Case
			{
				Rows = { { typeof(TBL.ClientTable.MenuTitle), new object[] { new TBL.ClientTable.MenuTitle { ID = (int)eTitleMenuID.Market, Exit_button = 1 } } } },
				Open = world => UIMarketPanel.ShowUIHelper(),
			};
			// The lobby's cash shop button opens it on a cash tab.
			cases["UIPopUp_CashShop"] = new Case
			{
				Arguments = world => new object[] { eMarketMenu.Cash_Price, true, false, (Action)(() => { }) },
			};
			// The cash part opens in the cash shop popup (and in the market panel on a cash tab).
			cases["UIMarketPanel_Cash"] = new Case
			{
				Open = world => UIPopUp_CashShop.ShowUIHelper(eMarketMenu.Cash_Price, true, false, () => { }),
			};
			// The basic part opens when the market's selector's item market is pressed; an item pressed shows its info, whose
			// heroes button shows the hero choice: the two heroes (101, 102) whose item it is.
			cases["UIMarketPanel_Basic"] = new Case
			{
				Rows = HeroItemRows(),
				Cells = { typeof(UIMarketItem_N), typeof(UICell_HeroSelect) },
				Open = world =>
				{
					StockMarkets(world);
					UIMarketPanel.ShowUIHelper(eMarketMenu.Market_Select, true, false, true, () => { });
					world.Frames(5);
					LobbySupport.Press(Shown<UIMarketPanel>(), "Market_Selector/MarketSelect_grid/Viewport/ModeSelect_grid/UICell_ItemMaket/btn_Area");
					world.Frames(5);
					LobbySupport.Press(Shown<UIMarketItem_N>(), "btn_Area");
					world.Frames(5);
					LobbySupport.Press(Shown<UIMarketItemInfo_N>(), "NameClass/AvailHerosImg/btn_Area_Hero");
				},
			};
			// The account option's nick change, priced in stones.
			cases["UIPopUp_AskPanel_Nick"] = new Case
			{
				Rows =
				{
					{ typeof(TBL.DataTable.InitData), ShopInitData() },
					{ typeof(TBL.DataTable.SkillAndItem), CurrencyItems() },
					{ typeof(TBL.StringTable.SkillAndItem), CurrencyNames() },
				},
			};
			// A box (5101) in the bag, used from its info in the inventory's other tab: the popup shows its two rewards (essence
			// and an item, the lobby stand-in's BoxRewards; gold would play an add-effect whose rows the case lacks), which both
			// sides give, and the box is gone on both. Then the same box of three daily wins (WinBoxTid), claimed in the lobby once.
			cases["UIPopUpAward_Small_New"] = new Case
			{
				Rows =
				{
					{ typeof(TBL.DataTable.InitData), WinBoxInitData() },
					{ typeof(TBL.DataTable.SkillAndItem), MarketRows()[typeof(TBL.DataTable.SkillAndItem)].Concat(new object[] { new TBL.DataTable.SkillAndItem { ID = 5101 } }).ToArray() },
					{ typeof(TBL.StringTable.SkillAndItem), CurrencyNames().Concat(new object[] { new TBL.StringTable.SkillAndItem { ID = 3001, Name = "Item" }, new TBL.StringTable.SkillAndItem { ID = 5101, Name = "Box" } }).ToArray() },
					{ typeof(TBL.DataTable.UseItem), new object[] { new TBL.DataTable.UseItem { ID = 1 }, new TBL.DataTable.UseItem { ID = 5101, Type = (int)ItemEffectType.CHARGE_BOX } } },
				},
				Open = world =>
				{
					var lobby = world.Servers.Lobby;
					var user = lobby.User(Net.user_uid);
					lock (lobby.Sync)
						lobby.BoxRewards[5101] = new List<(int Tid, int Count)> { (4005, 10), (3001, 2) };
					UseFromBag(world, 5101);
					UIPopUpAward_Small_New award = null;
					Assert.True(world.RunUntil(() => (award = Shown<UIPopUpAward_Small_New>()) != null
						&& award.GetComponentsInChildren<UIAwardItem_N>().Length == 2, 20));
					var shown = award.GetComponentsInChildren<UIAwardItem_N>().Select(i => (i.m_itemData.tid, i.m_itemData.cnt)).OrderBy(r => r.tid);
					Assert.Equal(new[] { (3001, 2), (4005, 10) }, shown);
					Assert.Equal((10, 2, 0), (SoulzData.GetItemCount(4005), SoulzData.GetItemCount(3001), SoulzData.GetItemCount(5101)));
					lock (lobby.Sync)
					{
						Assert.Equal((10, 2, 0), (user.Items.GetValueOrDefault(4005), user.Items.GetValueOrDefault(3001), user.Items.GetValueOrDefault(5101)));
						lobby.WinBoxTid = 5101;
						lobby.WinBoxWins = 3;
						user.Set("daily_battle_win_count", 3);
					}
					// The popup's OK (its reveal, then its close) and the bag's exit, back to the lobby.
					LobbySupport.Press(award, "Ok/BT_Ok_button/btn_Area");
					LobbySupport.Press(award, "Ok/BT_Ok_button/btn_Area");
					LobbySupport.Press(Shown<UIInventoryPanel_New>().GetComponentInChildren<UITitleTop_Panel>(), "Exit_button/btn_Area");
					Assert.True(world.Login());
					Assert.True(world.RunUntil(() => Shown<UILobbyBottomPanel>() != null));
					LobbySupport.Press(Shown<UILobbyBottomPanel>(), "Win_Quest/btn_Arena");
					Assert.True(world.RunUntil(() => SoulzData.GetItemCount(4005) == 20, 20));
					Assert.Equal((4, 0), (SoulzData.GetItemCount(3001), SoulzData.GetItemCount(5101)));
					// The claim took the three wins: a second tap sends nothing and gives nothing.
					Assert.Equal(3, SoulzData.mainData.t_user.daily_battle_win_reward);
					LobbySupport.Press(Shown<UILobbyBottomPanel>(), "Win_Quest/btn_Arena");
					Assert.False(world.RunUntil(() => SoulzData.GetItemCount(4005) != 20, 2));
					lock (lobby.Sync)
						Assert.Equal((20, 4, 0, 3), (user.Items.GetValueOrDefault(4005), user.Items.GetValueOrDefault(3001), user.Items.GetValueOrDefault(5101), user.Int("daily_battle_win_reward")));
				},
			};
			// The cash shop's 14 days pack (listing type 8): 14 days of gold and stones.
			cases["UIPopUp_14DaysPack"] = new Case
			{
				Cells = { typeof(UICell_14daysList) },
				Rows =
				{
					{ typeof(TBL.DataTable.CashShop), new object[] { new TBL.DataTable.CashShop { ID = 1, ListingType = DefineValue.CashItemType.PeriodlPackage, GetItem = 1, PriceType = 4000, PriceTag = 10 } } },
					{ typeof(TBL.TermGoods.Days14Pack), Enumerable.Range(1, 14).Select(day => (object)new TBL.TermGoods.Days14Pack { ID = day, PackID = 1, DayNo = day, ShowItem01ID = 4001, ShowAmount01 = 100, ShowItem02ID = 4002, ShowAmount02 = 10 }).ToArray() },
					{ typeof(TBL.DataTable.SkillAndItem), CurrencyItems() },
				},
				Open = world =>
				{
					// The pack's purchase date as the server's user data carries it ("yyyy-MM-dd hh:mm:ss"; long past: not bought).
					var lobby = world.Servers.Lobby;
					lock (lobby.Sync)
						lobby.User(Net.user_uid).Set("term2week_ticket_date1", "2000-01-01 00:00:00");
					SoulzData.mainData.t_user.term2week_ticket_date1 = "2000-01-01 00:00:00";
					UIPopUp_14DaysPack.ShowUIHelper(1);
					Assert.True(world.RunUntil(() => Shown<UICell_14daysList>() != null));
					// The list set to a row past its first page shows that row first.
					var days = Shown<UIPopUp_14DaysPack>().GetComponentInChildren<SoulzScrollerController_Multi>();
					days.SetPosition(8);
					Assert.Equal(8, days.GetComponent<EnhancedUI.EnhancedScroller.EnhancedScroller>().StartDataIndex);
				},
			};
			// A new special offer of stones that a server's answer has brought (new_special_items), shown once the lobby is up.
			cases["UIPopUp_New4Market"] = new Case
			{
				Rows =
				{
					{ typeof(TBL.DataTable.CashShop), new object[] { new TBL.DataTable.CashShop { ID = 1, ListingType = DefineValue.CashItemType.Special, ShopCategory = 2, GetItem = 4002, GetAmount = 100, PriceType = 4000, PriceTag = 10 } } },
					{ typeof(TBL.StringTable.CashShop), new object[] { new TBL.StringTable.CashShop { ID = 1, CashItem_Title = "Offer" } } },
					{ typeof(TBL.DataTable.SkillAndItem), CurrencyItems() },
					{ typeof(TBL.StringTable.SkillAndItem), CurrencyNames() },
				},
				Open = world =>
				{
					SoulzData.SetNewSpecialItems(new List<Net.SpecialItemData> { new Net.SpecialItemData { soul_shop_tid = 1, count = 1, end_time = SoulzData.ServerTimeSeconds + 86400 } });
					UIPopUp_New4Market.ShowUIHelper(() => { });
				},
			};
			// The craft panel's crafting slot opens it on the items that can be crafted (an equipment, 3001).
			cases["UIPopUp_ItemSelect"] = new Case
			{
				Rows = CraftRows(),
				Cells = { typeof(UICell_ItemWindowGroup) },
				Arguments = world => new object[] { UIPopUp_ItemSelect.eOpenType.Crafting, (UIPopUp_ItemSelect.OnClick_Delegate)((result, tid, count) => { }) },
			};
			// The item select's info button on the selected item.
			cases["UIPopUp_ItemSelect_ItemInfo"] = new Case
			{
				Rows = CraftRows(),
				Arguments = world => new object[] { new Net.ItemData { tid = 3001, cnt = 0 }, (Action)(() => { }) },
			};
			// A cash shop product of gold (no caller in the code: on a product row).
			cases["UIPopUp_AskPanel_SoulGoldBuy"] = new Case
			{
				Rows =
				{
					{ typeof(TBL.DataTable.CashShop), new object[] { new TBL.DataTable.CashShop { ID = 1, ListingType = DefineValue.CashItemType.Gold, GetItem = 4001, Amount = 1000, PriceType = 4002, PriceTag = 10 } } },
					{ typeof(TBL.DataTable.SkillAndItem), CurrencyItems() },
					{ typeof(TBL.StringTable.SkillAndItem), CurrencyNames() },
				},
				Arguments = world => new object[] { 1, (UIPopUp_AskPanel_SoulGoldBuy.OnResult_Delegate)(result => { }) },
			};
			// A crafting slot that the grade allows but the server has locked: its OpenSlot tapped, the ask popup's stone
			// button pays the grade row's price (OpenTable) and the slot is open on the server.
			cases["UICraftPanel_new"] = new Case
			{
				Rows = { { typeof(TBL.DataTable.Grade), Enumerable.Range(1, 5).Select(id => (object)new TBL.DataTable.Grade { ID = id, OpenTable = 100 }).ToArray() } },
				Open = world =>
				{
					var lobby = world.Servers.Lobby;
					var user = lobby.User(Net.user_uid);
					lock (lobby.Sync)
					{
						user.Craft["item_tid3"] = -1;
						user.Set("soul_stone", 150);
					}
					Assert.True(world.Login());
					UICraftPanel_new.ShowUIHelper();
					world.Frames(5);
					var slot = Shown<UICraftPanel_new>().GetComponentsInChildren<UICraftPanel_Slot>().Single(s => s.GetCraftType() == eCraftSlotType.Crafting);
					LobbySupport.Press(slot, "OpenSlot/btnArea");
					world.Frames(2);
					LobbySupport.Press(Shown<UIPopUp_AskPanel_General>(), "General/TimeResetButtons/StoneBuyButton/btn_Area");
					Assert.True(world.RunUntil(() => SoulzData.GetCraftState(eCraftSlotType.Crafting) == eCraftState.Empty));
					lock (lobby.Sync)
						Assert.Equal((0, 50), ((int)user.Craft["item_tid3"], user.Int("soul_stone")));
				},
			};
			// The first altar's list of the user's two heroes, then one of them put to training there (Net.ReqTrainStart): the
			// train panel draws it.
			cases["UITrainPanel_new"] = new Case
			{
				Rows = TwoHeroRows(),
				Open = world =>
				{
					var hero = GiveCard(world, 101);
					GiveCard(world, 102);
					UITrainPanel_new.ShowUIHelper();
					world.Frames(5);
					LobbySupport.Press(Shown<UITrainPanel_new>().GetComponentsInChildren<UITrainPanel_Slot>().Single(s => s.GetTrainNumber() == eTrainSlotNumber._1st), "Ready/btnArea");
					world.RunUntil(() => Shown<UICell_HeroTrain>() != null);
					world.Frames(2);
					TwoCellsShown(typeof(UICell_HeroTrain));
					LobbySupport.Press(Shown<UIPopUp_HeroList>(), "MidSection/Close_button/btn_Area");
					bool started = false;
					Net.Instance.ReqTrainStart(hero.uid, 1, (ok, count) => started = ok);
					Assert.True(world.RunUntil(() => started));
					UITrainPanel_new.ShowUIHelper();
					world.Frames(5);
					Assert.NotNull(Shown<PawnHero>());
				},
			};
			// The lobby's inventory button, with six equipments in the bag (given by the server, taken in as a reward's items).
			cases["UIInventoryPanel_New"] = new Case
			{
				Rows = CraftRows(),
				Cells = { typeof(UICell_ItemWindowGroup) },
				Arguments = world =>
				{
					var lobby = world.Servers.Lobby;
					for (int tid = 3001; tid <= 3006; tid++)
					{
						lock (lobby.Sync)
							lobby.User(Net.user_uid).AddItem(tid, 5);
						SoulzData.IncItem(new Net.ItemData { tid = tid, cnt = 5 });
					}
					return new object[] { UIInventoryPanel_New.eOpenType.Lobby, null };
				},
			};
			// The temple's three heroes (tier 2), from the lobby stand-in's catalogue, refreshed with stones as the player does;
			// the first one's cover tapped, the hero tapped and activated: the new hero popup shows it, owned on both sides.
			cases["UITemplePanel_new"] = new Case
			{
				Rows =
				{
					{ typeof(TBL.DataTable.Card), new[] { 1, 2, 3 }.SelectMany(job => new object[] { new TBL.DataTable.Card { ID = 100 + job, CardType = job }, new TBL.DataTable.Card { ID = job, CardType = job } }).ToArray() },
					{ typeof(TBL.StringTable.Card), new object[] { new TBL.StringTable.Card { ID = 101, Name = "A" }, new TBL.StringTable.Card { ID = 102, Name = "B" }, new TBL.StringTable.Card { ID = 103, Name = "C" } } },
					{ typeof(TBL.DataTable.HeroGrade), Enumerable.Range(1, 5).Select(id => (object)new TBL.DataTable.HeroGrade { ID = id, ActivateType = 4001, TrainTimes2Next = 5, HeroPiecePerTrain = 5 }).ToArray() },
					// An owned hero's pieces' price.
					{ typeof(TBL.DataTable.Price), new object[] { new TBL.DataTable.Price { ID = 4007, PriceType = (int)PriceType.Gold, PriceNum = 100 } } },
				},
				Open = world =>
				{
					var lobby = world.Servers.Lobby;
					lock (lobby.Sync)
						for (int i = 0; i < 3; i++)
							lobby.ShopCatalogue[4][i] = new ShopItem { Tid = 101 + i, MaxCount = 3, CardTier = 2, BaseId = 1 + i };
					bool refreshed = false;
					Net.Instance.ReqUpdateShop(eMarketID.Temple, true, false, 0, () => refreshed = true);
					Assert.True(world.RunUntil(() => refreshed));
					UITemplePanel_new.ShowUIHelper();
					world.Frames(5);
					// The panel makes each hero's detail, cover and slot in turn: the first hero's are its first three.
					var heroes = Shown<UITemplePanel_new>().transform.Find("HeroGet_comp");
					Transform detail = heroes.GetChild(0), cover = heroes.GetChild(1), slot = heroes.GetChild(2);
					Assert.True(cover.gameObject.activeInHierarchy && !slot.gameObject.activeInHierarchy && !SoulzData.HasCard(101));
					LobbySupport.Press(cover, "btn_Area");
					Assert.True(world.RunUntil(() => slot.gameObject.activeInHierarchy));
					LobbySupport.Press(slot, "btn_Area");
					world.Frames(2);
					Assert.True(detail.Find("ActiveInfo/BuyGoldButton").gameObject.activeInHierarchy);
					LobbySupport.Press(detail, "ActiveInfo/BuyGoldButton/btn_Area");
					Assert.True(world.RunUntil(() => Shown<UIPopUp_NewHero>() != null));
					Assert.Equal("A", Shown<UIPopUp_NewHero>().transform.Find("Info/HeroTitle/HeroName_text").GetComponent<UnityEngine.UI.Text>().text);
					var hero = SoulzData.FindCard(101);
					Assert.Equal(2, hero.tier);
					lock (lobby.Sync)
						Assert.Equal(2, (int)lobby.User(Net.user_uid).Cards[hero.uid]["tier"]);
				},
			};
		}
	}
}
