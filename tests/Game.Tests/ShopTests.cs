/*
 * Drives the shop requests of Net against the test's lobby server and checks the result on both
 * sides: the client's SoulzData and the server's user record. Each test starts a World, fills
 * ShopCatalogue slots or table rows, then logs in a user whose purse is set in the LoginWith
 * callback. It then sends one request, runs frames with RunUntil until the callback is set, and
 * compares gold, stone, items and buy counts. The price test needs no request at all, only the
 * item and price rows read through the table managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Lobby;
using Xunit;

namespace Game.Tests
{
	// The market (Net.ReqUpdateShop / ReqBuyShopItem against the lobby stand-in's ShopCatalogue), the cash shop
	// (Net.BuySoulShop, the platform's in-app purchase that is never paid) and the price rules.
	public class ShopTests
	{
		[Fact]
		public void BuyingSpendsTheGoldFillsTheSlotAndAShortPurseChangesNothing()
		{
			using (var world = World.Start(DeckSupport.ErrorRows()))
			{
				var lobby = world.Servers.Lobby;
				// Catalogue keys are market then slot: market 1 is eMarketID.Item and market 4 is
				// eMarketID.Temple, as the later requests and reset_time4 show.
				lobby.ShopCatalogue[1][1] = new ShopItem { Tid = 3001, MaxCount = 3, Gold = 100 };
				lobby.ShopCatalogue[4][2] = new ShopItem { Tid = 3002, MaxCount = 1, Stone = 5 };
				world.LoginWith("buyer", u => { u.Set("soul_gold", 150); u.Set("soul_stone", 2); });

				Net.BuyShopItemAck ack = null;
				Net.Instance.ReqBuyShopItem(1, eMarketID.Item, 0, 1, a => ack = a);
				Assert.True(world.RunUntil(() => ack != null));
				Assert.Equal(0, ack.ERRORCODE);
				// 150 gold less the slot's price of 100 leaves 50.
				Assert.Equal(50, SoulzData.GetSoulGold());
				Assert.Equal(1, SoulzData.GetItemCount(3001));
				Assert.Equal(1, SoulzData.mainData.t_shop[1][1].buy_cnt);
				Assert.True(GameUtil.IsInStock(eMarketID.Item, 3001));

				// Not enough gold, not enough stone: the error reaches the caller and nothing is granted.
				foreach (var (index, market) in new[] { (1, eMarketID.Item), (2, eMarketID.Temple) })
				{
					ack = null;
					// Slot 1 again costs 100 with only 50 left; Temple slot 2 costs 5 stone with
					// only 2 held.
					Net.Instance.ReqBuyShopItem(index, market, 0, 1, a => ack = a);
					Assert.True(world.RunUntil(() => ack != null));
					Assert.NotEqual(0, ack.ERRORCODE);
				}
				// Both failed buys leave the purse at 50 gold and 2 stone, and the first buy's
				// count stays 1.
				Assert.Equal((50, 2), (SoulzData.GetSoulGold(), SoulzData.mainData.t_user.soul_stone));
				Assert.Equal(1, SoulzData.GetItemCount(3001));
				Assert.False(SoulzData.HasItem(3002));
				Assert.Equal(1, SoulzData.mainData.t_shop[1][1].buy_cnt);
			}
		}

		[Fact]
		public void TheShopIsRefreshedOnlyWhenItsTimeIsUpOrItIsPaidFor()
		{
			using (var world = World.Start())
			{
				var lobby = world.Servers.Lobby;
				lobby.ShopCatalogue[4][1] = new ShopItem { Tid = 3002, MaxCount = 2 };
				// The bought count of 1 lets the test see whether a refresh resets it.
				world.LoginWith("refresher", u => u.ShopBought[(4, 1)] = 1);
				int templeTime = SoulzData.mainData.t_user_shop.reset_time4;
				Assert.True(SoulzData.ServerTimeSeconds < templeTime);
				Assert.False(SoulzData.IsExpiredMarket(eMarketID.Temple));

				// The temple's time is not up: an unpaid refresh is not sent.
				bool refreshed = false;
				Net.Instance.ReqUpdateShop(eMarketID.Temple, false, false, 0, () => refreshed = true);
				// The one-second limit expires without the callback, so no refresh was answered
				// and the count is still 1.
				Assert.False(world.RunUntil(() => refreshed, 1));
				Assert.Equal(1, SoulzData.mainData.t_shop[4][1].buy_cnt);

				// Paid with stones: the temple's stock and time are renewed, the market's time is left alone.
				int marketTime = SoulzData.mainData.t_user_shop.reset_time1;
				Net.Instance.ReqUpdateShop(eMarketID.Temple, true, false, 0, () => refreshed = true);
				Assert.True(world.RunUntil(() => refreshed));
				Assert.Equal(0, SoulzData.mainData.t_shop[4][1].buy_cnt);
				// The renewed time can equal the old one when the refresh lands in the same
				// second, hence >=.
				Assert.True(SoulzData.mainData.t_user_shop.reset_time4 >= templeTime);
				Assert.Equal(marketTime, SoulzData.mainData.t_user_shop.reset_time1);
				// GameUtil's countdown for SHOP_4 must agree with reset_time4 minus the server
				// clock.
				Assert.Equal(SoulzData.mainData.t_user_shop.reset_time4 - SoulzData.ServerTimeSeconds, GameUtil.GetRemainSeconds(eSoulTimeBaseUseType.SHOP_4));
			}
		}

		[Fact]
		public void ACashShopPurchaseThatIsNotPaidGrantsNothing()
		{
			var product = new TBL.DataTable.CashShop { ID = 700, PriceType = (int)PaymentType.KRW, GetItem = 4002, Amount = 100, RecvType = 0 };
			var rows = DeckSupport.ErrorRows(new Dictionary<Type, object[]> { { typeof(TBL.DataTable.CashShop), new object[] { product } } });
			using (var world = World.Start(rows))
			{
				world.LoginWith("cash", u => { u.Set("soul_gold", 10); u.Set("soul_stone", 3); });
				product = TBL.DataTable.CashShopManager.GetData(700);

				// Off a phone the product goes to the server, which does not sell it.
				bool? bought = null;
				Net.Instance.BuySoulShop(product, (ok, result, type) => bought = ok);
				// This passes on no answer within two seconds or on a false answer; only a true
				// answer fails it.
				Assert.False(world.RunUntil(() => bought.HasValue, 2) && bought == true);

				// The platform's billing answers without payment.
				hive.ResultAPI answer = null;
				bool? paid = null;
				// The gamePid string matches the product row's ID 700.
				NewHiveManager.Instance.PurchaseInapp(new hive.IAPProduct { gamePid = "700" }, (ok, r) => { paid = ok; answer = r; });
				Assert.True(world.RunUntil(() => paid.HasValue));
				Assert.False(paid);
				Assert.False(answer.isSuccess());

				// Neither the failed server purchase nor the unpaid billing answer changes the
				// purse or adds items.
				Assert.Equal((10, 3), (SoulzData.GetSoulGold(), SoulzData.mainData.t_user.soul_stone));
				Assert.Empty(SoulzData.mainData.t_item);
				lock (world.Servers.Lobby.Sync)
					Assert.Equal(3, world.Servers.Lobby.User(Net.user_uid).Int("soul_stone"));
			}
		}

		// Price rows: each purchase costs PriceNum + PriceUpByTime per earlier purchase, up to PriceUpMax.
		[Fact]
		public void PricesRiseWithEachPurchaseUpToTheirCapAndAreCheckedAgainstThePurse()
		{
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Price), new object[] {
					new TBL.DataTable.Price { ID = 1, PriceType = (int)PriceType.Gold, PriceNum = 10, PriceUpByTime = 5, PriceUpMax = 22 },
					new TBL.DataTable.Price { ID = 2, PriceType = (int)PriceType.Stone } } },
				{ typeof(TBL.DataTable.SkillAndItem), new object[] {
					new TBL.DataTable.SkillAndItem { ID = 3001, Jump2Price = 1 }, new TBL.DataTable.SkillAndItem { ID = 3002, Jump2Price = 2 } } },
			};
			using (var world = World.Start(rows))
			{
				world.LoginWith("prices", u => { u.Set("soul_gold", 35); u.Set("soul_stone", 1); });
				var gold = TBL.DataTable.SkillAndItemManager.GetData(3001);
				Assert.Equal(PriceType.Gold, gold.GetPriceType());
				// GetPrice's first argument is the count of earlier purchases and its second is
				// how many are bought, each one costing 5 more.
				Assert.Equal(10, gold.GetPrice(0, 1));
				// With 1 earlier purchase, the next two cost 10+5=15 and 10+10=20.
				Assert.Equal(15 + 20, gold.GetPrice(1, 2));
				// With 3 earlier purchases, the next two would cost 25 and 30, but each is capped
				// at 22.
				Assert.Equal(22 + 22, gold.GetPrice(3, 2));

				// 35 gold exactly covers 35, but GetPrice(2, 2) is 20+22=42. Two stone exceed the
				// single one held, and None is refused even at 0.
				Assert.True(GameUtil.CanBuy(PriceType.Gold, gold.GetPrice(1, 2)));
				Assert.False(GameUtil.CanBuy(PriceType.Gold, gold.GetPrice(2, 2)));
				Assert.False(GameUtil.CanBuy(PriceType.Stone, 2));
				Assert.False(GameUtil.CanBuy(PriceType.None, 0));

				Assert.False(GameUtil.IsPriceFreeSkillAndItem(new Net.ShopData { tid = 3001, buy_cnt = 1 }));
				// Item 3002 points at price row 2, which sets only its type, and the test expects
				// it to count as free.
				Assert.True(GameUtil.IsPriceFreeSkillAndItem(new Net.ShopData { tid = 3002, buy_cnt = 1 }));
				// The expected text is formatted with N0 under the current culture, so the group
				// separator need not be fixed.
				Assert.Equal(1234567.ToString("N0"), 1234567.ToPriceString());
			}
		}
	}
}
