using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
namespace Game.Tests
{
	// How a battle's end panels open: a battle started from the lobby (BattleSupport) ended, and the end's coroutine
	// (BattleNetPacketManager.coEndBattle / coEndSingleBattle) shows them after the result popups.
	public partial class ViewTests
	{
		static partial void BattleEndCases(Dictionary<string, Case> cases)
		{
			// The cheat button's win: after the victory popup, the trophies of a win.
			cases["UIPopUp_BattleTrophies_Win"] = new Case
			{
				Rows = BattleSupport.Rows(),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					BattleNet.Instance.CheatWinLose(BattlenetController.Instance.m_myUser.Team);
					Assert.True(world.RunUntil(() => Shown<UIPopUp_BattleTrophies_Win>() != null, 30f));
				},
			};
			// Quitting the battle loses it: after the defeat popup, the trophies of a loss.
			cases["UIPopUp_BattleTrophies_Lose"] = new Case
			{
				Rows = BattleSupport.Rows(),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					BattlenetController.Instance.ReqQuitBattle();
					Assert.True(world.RunUntil(() => Shown<UIPopUp_BattleTrophies_Lose>() != null, 30f));
				},
			};
			// A challenge (no mulligan in its row) won at its first turn, its first clear: the award popup shows the clear's
			// gold and a hero card's pieces and its OK adds the gold to the purse, then the challenge's award popup shows the
			// card with its count, and the pieces are on both sides. A second win adds nothing.
			cases["UIPopUp_ChallengeAward"] = new Case
			{
				Rows = BattleSupport.Rows(new Dictionary<Type, object[]>
				{
					{ typeof(TBL.ChallengeTable.Challenge), new object[] { new TBL.ChallengeTable.Challenge { ID = 5, ModeType = (int)eSingleModeType.Challenge, DisplayNum = 5 } } },
					{ typeof(TBL.StringTable.Challenge), new object[] { new TBL.StringTable.Challenge { ID = 5, StageName = "Stage" } } },
					{ typeof(TBL.DataTable.SkillAndItem), CurrencyItems() },
					{ typeof(TBL.StringTable.SkillAndItem), CurrencyNames() },
					{ typeof(TBL.DataTable.Card), BattleSupport.Rows()[typeof(TBL.DataTable.Card)].Append(new TBL.DataTable.Card { ID = 101, CardType = 1, DefaultSkill = 1 }).ToArray() },
					{ typeof(TBL.StringTable.Card), new object[] { new TBL.StringTable.Card { ID = 101, Name = "Hero" } } },
				}.WithGoldEffect()),
				Open = world =>
				{
					// A player with gold of their own (logged in again to read it).
					var lobby = world.Servers.Lobby;
					lock (lobby.Sync)
					{
						lobby.ChallengeRewards[5] = (300, 0, new[] { (101, 5) });
						lobby.User(Net.user_uid).Set("soul_gold", 1000);
					}
					Assert.True(world.Login());
					Assert.Equal(1000, SoulzData.GetSoulGold());
					world.StartSingle(5);
					Assert.True(world.RunUntil(() => Shown<UIBattleHudNew>() != null && BattlenetController.Instance.m_turnNumber >= 1, 20f));
					BattleNet.Instance.CheatWinLose(BattlenetController.Instance.m_myUser.Team);
					UIPopUpAward_Small_New award = null;
					Assert.True(world.RunUntil(() => (award = Shown<UIPopUpAward_Small_New>()) != null, 30f));
					Assert.Contains(award.GetComponentsInChildren<UIAwardItem_N>(true), i => i.m_itemData.tid == 4001 && i.m_itemData.cnt == 300);
					Assert.Contains(award.GetComponentsInChildren<UIAwardItem_N>(true), i => i.m_itemData.tid == 101 && i.m_itemData.cnt == 5);
					// The player's two taps: the first ends the reveal, the second closes it.
					LobbySupport.Press(award, "Ok/BT_Ok_button/btn_Area");
					LobbySupport.Press(award, "Ok/BT_Ok_button/btn_Area");
					Assert.Equal(1300, SoulzData.GetSoulGold());
					lock (lobby.Sync)
						Assert.Equal(1300, lobby.User(Net.user_uid).Int("soul_gold"));
					Assert.True(world.RunUntil(() => Shown<UIPopUp_ChallengeAward>() != null, 30f));
					Assert.True(world.RunUntil(() => SoulzData.FindCard(101) != null, 10f));
					Assert.Equal("5", Shown<UIPopUp_ChallengeAward>().transform.Find("Awards/Card/Cards/Card01/Mutiple/Mutiple_num").GetComponent<UnityEngine.UI.Text>().text);
					Assert.Equal(5, SoulzData.FindCard(101).piece_cnt);
					lock (lobby.Sync)
						Assert.Equal(5, (int)lobby.User(Net.user_uid).Cards.Values.Single(c => (int)c["tid"] == 101)["piece_cnt"]);

					// Back in the lobby and won again: no award popup, no gold.
					LobbySupport.Press(Shown<UIPopUp_ChallengeAward>(), "Buttons/Lobby_button/btn_Area");
					Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.lobby && LobbyController.Instance.EnableInput(), 30f));
					world.StartSingle(5);
					Assert.True(world.RunUntil(() => Shown<UIBattleHudNew>() != null && BattlenetController.Instance.m_turnNumber >= 1, 20f));
					BattleNet.Instance.CheatWinLose(BattlenetController.Instance.m_myUser.Team);
					Assert.True(world.RunUntil(() => Shown<UIPopUp_ChallengeAward>() != null, 30f));
					Assert.Null(Shown<UIPopUpAward_Small_New>());
					Assert.Equal(1300, SoulzData.GetSoulGold());
					lock (lobby.Sync)
						Assert.Equal(1300, lobby.User(Net.user_uid).Int("soul_gold"));
				},
			};
		}
	}
}
