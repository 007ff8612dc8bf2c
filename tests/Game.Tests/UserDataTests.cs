/*
 * Each test starts its own World (a client with a local lobby server), seeds the user's record on
 * the server under the lobby's Sync lock, sends a Net request, and polls world.RunUntil until the
 * callback has fired. It then checks the client's copy in SoulzData and, where it matters, the
 * server's record. Crafting also drives the lobby scene and the craft panel, so the test waits for
 * input to be enabled before acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer.Lobby;
using Newtonsoft.Json.Linq;
using Xunit;
using Grade = TBL.DataTable.Grade;

namespace Game.Tests
{
	// The user's data that the lobby's answers write into SoulzData and that the jobs not covered elsewhere
	// rest on: the ranking lists (Net.GetRankList/GetRankTotal/GetMyRank, read by NetExtention.ToRankList),
	// crafting (Net.ReqCraftStart, the craft panel's end of it), the union level-up with its donated
	// hero pieces (Net.UnionBuffLevelupReq), using an item (Net.UseItem) and the arena draft
	// (Net.SelectArenaPickMode/InitArena/SelectArenaCardReq).
	public class UserDataTests
	{
		[Fact]
		public void RankListsComeInScoreOrderAndTheUsersOwnRankIsInBoth()
		{
			using (var world = World.Start())
			{
				var bob = new OtherPlayer(world, "bob", "bob");
				var cid = new OtherPlayer(world, "cid", "cid");
				// Server-side user records are changed only while holding the lobby's Sync lock,
				// as elsewhere in these tests.
				lock (world.Servers.Lobby.Sync)
				{
					world.Servers.Lobby.User(bob.Uid).Set("mmr", 500);
					world.Servers.Lobby.User(cid.Uid).Set("mmr", 900);
					world.Servers.Lobby.User(cid.Uid).Set("ladder_grade", 2);
				}
				// The logged-in user "ann" gets 700 mmr, which places her between cid (900) and
				// bob (500).
				world.LoginWith("ann", u => { u.Set("mmr", 700); u.Set("nick", "ann"); });

				List<Net.RankData> ladder = null, total = null;
				Net.Instance.GetRankList(1, l => ladder = l);
				Net.Instance.GetRankTotal(l => total = l);
				Net.GetRankAck mine = null;
				Net.Instance.GetMyRank(a => mine = a);
				// The three requests go out together, and the test waits until all three callbacks
				// have delivered a result.
				Assert.True(world.RunUntil(() => ladder != null && total != null && mine != null));

				// The grade 1 ladder holds ann and bob but not cid, whose ladder_grade is 2.
				Assert.Equal(new[] { "ann", "bob" }, ladder.Select(r => r.nick_name));
				Assert.Equal(new[] { 1, 2 }, ladder.Select(r => r.rank));
				Assert.Equal(new[] { 900, 700, 500 }, total.Select(r => r.score));
				// In the total list, index 1 is the user (700, between 900 and 500), which gives
				// total_rank 2. On the ladder she leads bob, which gives ladder_rank 1.
				Assert.Equal(Net.user_uid, total[1].user_uid);
				Assert.Equal((2, 1), (mine.total_rank, mine.ladder_rank));
				// An empty string converts to an empty rank list.
				Assert.Empty("".ToRankList(Net.RankName.Rank_mmr));
			}
		}

		[Fact]
		public void ACraftKeepsItsItemInTheSlotAndItsEndGivesItToTheBagThroughTheAwardPopup()
		{
			var rows = LobbySupport.PlainGameRows();
			// Five grades that all open the tables at grade 1.
			rows[typeof(Grade)] = Enumerable.Range(1, 5).Select(id => (object)new Grade { ID = id, TableOpenGrade = 1 }).ToArray();
			rows[typeof(TBL.DataTable.SkillAndItem)] = new object[] { new TBL.DataTable.SkillAndItem { ID = 3001 } };
			rows[typeof(TBL.StringTable.SkillAndItem)] = new object[] { new TBL.StringTable.SkillAndItem { ID = 3001, Name = "Sword" } };
			rows[typeof(TBL.ServerStringTable.ServerMessage)] = LobbySupport.ServerMessages();
			using (var world = World.Start(rows))
			{
				world.Servers.Lobby.CraftGold = 10;
				Assert.True(world.Login("smith"));
				lock (world.Servers.Lobby.Sync)
					world.Servers.Lobby.User(Net.user_uid).Set("soul_gold", 40);
				// The lobby scene is loaded before logging in to the lobby, so the craft panel can
				// be shown there.
				world.LobbyScene();
				Assert.True(world.LoginToLobby("smith"));
				Assert.True(world.RunUntil(() => LobbyController.Instance.EnableInput()));
				bool started = false;
				Net.Instance.ReqCraftStart(eCraftSlotType.Crafting, 3001, 2, () => started = true);
				Assert.True(world.RunUntil(() => started));
				Assert.Equal(3001, SoulzData.GetCraftItemTid(eCraftSlotType.Crafting));
				// The server's 40 soul gold, less the CraftGold of 10, leaves 30.
				Assert.Equal(30, SoulzData.GetSoulGold());	// the server's gold

				// The craft panel ends it from its completed bar: the award popup shows the item, which is in the bag.
				UICraftPanel_new.ShowUIHelper();
				var panel = UIManager.Instance.GetUI_N<UICraftPanel_new>();
				// The third craft bar's Completed state must be active before its button can be
				// pressed.
				Assert.True(world.RunUntil(() => panel.transform.Find("CraftBar_3/UICell_CraftBar(Clone)/Completed").gameObject.activeSelf));
				LobbySupport.Press(panel, "CraftBar_3/UICell_CraftBar(Clone)/Completed/btnCompleted");
				UIPopUpAward_Small_New award = null;
				Assert.True(world.RunUntil(() => (award = ViewTests.Shown<UIPopUpAward_Small_New>()) != null));
				Assert.Contains(award.GetComponentsInChildren<UIAwardItem_N>(true), i => i.m_itemData.tid == 3001 && i.m_itemData.cnt == 2);
				Assert.Equal(2, SoulzData.GetItemCount(3001));
				Assert.Equal(eCraftState.Empty, SoulzData.GetCraftState(eCraftSlotType.Crafting));

				// Ending the empty slot is an error, which the client shows.
				Net.Instance.ReqCraftEnd(eCraftSlotType.Crafting, false, false, l => { });
				Assert.True(world.RunUntil(() => ViewTests.Shown<UIPopUp_ServerError>() != null));
			}
		}

		[Fact]
		public void AUnionLevelUpTakesTheDonatedPiecesAndRaisesOnlyThatUnion()
		{
			using (var world = World.Start())
			{
				JObject hero = null;
				// The hero card 101 is given 30 pieces before login, so the client loads it with
				// that count.
				world.LoginWith("giver", u => { hero = world.Servers.Lobby.GiveCard(u, 101); hero["piece_cnt"] = 30; u.Set("selected_union_buff", 3); });
				ulong uid = (ulong)hero["uid"];

				bool done = false;
				var donations = new List<Net.UnionBuffDonation> { new Net.UnionBuffDonation { card_uid = uid, count = 12 } };
				Net.Instance.UnionBuffLevelupReq((int)eUnion.Fantasy, 2, donations, () => done = true);
				Assert.True(world.RunUntil(() => done));
				// The 30 pieces less the 12 donated leave 18.
				Assert.Equal(18, SoulzData.FindCard(uid).piece_cnt);
				Assert.Equal(2, SoulzData.GetUnionLevel(eUnion.Fantasy));
				Assert.Equal(2, SoulzData.mainData.t_user.fantasy_lv);
				// Only Fantasy is raised; the other four unions stay at level 0.
				foreach (eUnion other in new[] { eUnion.Western, eUnion.Eastern, eUnion.Olympus, eUnion.Dark })
					Assert.Equal(0, SoulzData.GetUnionLevel(other));
			}
		}

		[Fact]
		public void UsingAnItemTakesOneOfItHereAndOnTheServer()
		{
			using (var world = World.Start())
			{
				world.LoginWith("user", u => u.AddItem(3005, 2));
				Assert.Equal(2, SoulzData.GetItemCount(3005));

				bool? used = null;
				Net.Instance.UseItem(3005, 0, 0, null, ok => used = ok);
				Assert.True(world.RunUntil(() => used.HasValue));
				Assert.True(used);
				Assert.Equal(1, SoulzData.GetItemCount(3005));
				// The server's item count drops in step with the client's: 2 becomes 1.
				Assert.Equal(1, world.Servers.Lobby.User(Net.user_uid).Items[3005]);

				used = null;
				Net.Instance.UseItem(3005, 0, 0, null, ok => used = ok);
				Assert.True(world.RunUntil(() => used.HasValue));
				// The second use takes the last one, so the item is gone from the bag.
				Assert.False(SoulzData.HasItem(3005));
			}
		}
	}
}
