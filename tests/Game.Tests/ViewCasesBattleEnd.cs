using System;
using System.Collections.Generic;
using Xunit;
namespace Game.Tests
{
	// How a battle's end panels open: a battle started from the lobby (TbattleSupport) ended, and the end's coroutine
	// (BattleNetPacketManager.coEndBattle / coEndSingleBattle) shows them after the result popups.
	public partial class ViewTests
	{
		static partial void BattleEndCases(Dictionary<string, Case> cases)
		{
			// The cheat button's win: after the victory popup, the trophies of a win.
			cases["UIPopUp_BattleTrophies_Win"] = new Case
			{
				Rows = TbattleSupport.Rows(),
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
				Rows = TbattleSupport.Rows(),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					BattlenetController.Instance.ReqQuitBattle();
					Assert.True(world.RunUntil(() => Shown<UIPopUp_BattleTrophies_Lose>() != null, 30f));
				},
			};
			// A challenge (no mulligan in its row) quit at its first turn: after the defeat popup, the challenge's award popup.
			cases["UIPopUp_ChallengeAward"] = new Case
			{
				Rows = TbattleSupport.Rows(new Dictionary<Type, object[]>
				{
					{ typeof(TBL.ChallengeTable.Challenge), new object[] { new TBL.ChallengeTable.Challenge { ID = 5, ModeType = (int)eSingleModeType.Challenge, DisplayNum = 5 } } },
					{ typeof(TBL.StringTable.Challenge), new object[] { new TBL.StringTable.Challenge { ID = 5, StageName = "Stage" } } },
				}),
				Open = world =>
				{
					world.StartSingle(5);
					Assert.True(world.RunUntil(() => Shown<UIBattleHudNew>() != null && BattlenetController.Instance.m_turnNumber >= 1, 20f));
					BattlenetController.Instance.ReqQuitBattle();
					Assert.True(world.RunUntil(() => Shown<UIPopUp_ChallengeAward>() != null, 30f));
				},
			};
		}
	}
}
