using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
namespace Game.Tests
{
	// How the battle's panels open: in a battle started from the lobby against the local battle server
	// (BattleSupport.StartBattle), whose set-up builds the HUD and the battle's parts; then as the battle goes on.
	public partial class ViewTests
	{
		static partial void BattleCases(Dictionary<string, Case> cases)
		{
			// The HUD comes up after the mulligan, at the first turn. Its turn button ends the turn; the player's next turn
			// gains its resource at the base, which plays the castle's effect that the table names.
			cases["UIBattleHudNew"] = new Case
			{
				Rows = BattleSupport.Rows(new Dictionary<Type, object[]> { { typeof(TBL.ClientTable.DefineEffect),
					new object[] { new TBL.ClientTable.DefineEffect { ID = "1", EffectTid_ResourceFarming_FromTeamBaseTile = "jmfx918_resourcefarming_fromcastle_ui" } } } }),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					// Once the turn button shows the player's turn.
					Assert.True(world.RunUntil(() => Shown<UIBattleHudNew>().m_myTurn.activeSelf));
					LobbySupport.Press(Shown<UIBattleHudNew>(), "Turn_button/btnArea");
					Assert.True(world.RunUntil(() => Shown<EffectResourceFarming>() != null, 20f));
				},
			};
			// The mulligan's card select, at the battle's start.
			cases["UIBattleCardSelectNew"] = new Case
			{
				Rows = BattleSupport.Rows(),
				Open = world => { world.StartBattle(); Assert.True(world.RunUntil(() => Shown<UIBattleCardSelectNew>() != null)); },
			};
			// The battle's start banner (shown for its duration before the mulligan).
			cases["UIBattleStart"] = new Case
			{
				Rows = BattleSupport.Rows(Durations(new TBL.ClientTable.DefineDuration { ID = "1", UIBattleStart_Duration = 60 })),
				Open = world => { world.StartBattle(); Assert.True(world.RunUntil(() => Shown<UIBattleStart>() != null)); },
			};
			// An arena battle's start banner.
			cases["UIBattleStart_Arena"] = new Case
			{
				Rows = BattleSupport.Rows(Durations(new TBL.ClientTable.DefineDuration { ID = "1", UIBattleStart_Duration = 60 })),
				Open = world => { world.StartBattle(BattleNetMode.arena); Assert.True(world.RunUntil(() => Shown<UIBattleStart_Arena>() != null)); },
			};
			// The turn banner after the mulligan.
			cases["UIBattleTurnoverNew"] = new Case
			{
				Rows = BattleSupport.Rows(Durations(new TBL.ClientTable.DefineDuration { ID = "1", UIBattleTurnoverNew_Duration = 60 })),
				Open = world =>
				{
					world.StartBattle();
					Assert.True(world.RunUntil(() => Shown<UIBattleCardSelectNew>() != null));
					LobbySupport.Press(Shown<UIBattleCardSelectNew>(), "Confirm_button/btn_Area");
					Assert.True(world.RunUntil(() => Shown<UIBattleTurnoverNew>() != null, 20f));
				},
			};
			// Quitting the battle (BattlenetController.ReqQuitBattle) loses it.
			cases["UIBattleDefeatNew"] = new Case
			{
				Rows = BattleSupport.Rows(Durations(ResultDurations())),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					BattlenetController.Instance.ReqQuitBattle();
					Assert.True(world.RunUntil(() => Shown<UIBattleDefeatNew>() != null, 20f));
				},
			};
			// The cheat button's win (UICheat_Button.OnClick_CheatWin).
			cases["UIBattleVictoryNew"] = new Case
			{
				Rows = BattleSupport.Rows(Durations(ResultDurations())),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					BattleNet.Instance.CheatWinLose(BattlenetController.Instance.m_myUser.Team);
					Assert.True(world.RunUntil(() => Shown<UIBattleVictoryNew>() != null, 20f));
				},
			};
			// A pawn on the board with a buff in its data picked (BattlenetController.SelectPickPawn, as a tap on its tile
			// does): its info shows the buff's icon.
			cases["UIBattleClickEvent"] = new Case
			{
				Rows = BattleSupport.Rows(BuffRows()),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					world.PlaceUnit();
					BoardManager.Instance.m_pawnList[0].Data.buffs.Add(new BattleNet.Buff { buff_uid = 1, buff_tid = 1, buff_grade = 1 });
					BattlenetController.Instance.SelectPickPawn(BoardManager.Instance.m_pawnList[0]);
					Assert.True(world.RunUntil(() => Shown<UIBattleClickEvent>() != null));
					// The buff's icon follows the attack and move entries.
					Transform icon = Assert.Single(Shown<UIBattleClickEvent>().GetComponentsInChildren<UIBattleBuffIcon>()).transform;
					Assert.True(icon.GetSiblingIndex() > icon.parent.Find("Move").GetSiblingIndex());
				},
			};
			// The click event's attack icon pressed shows its sub info.
			cases["UIBuffSubInfo"] = new Case
			{
				// The attack info's titles (a second press of the same title closes it).
				Rows = BattleSupport.Rows(new Dictionary<Type, object[]> { { typeof(TBL.StringTable.StringTable),
					LobbySupport.Strings((1000010049, "Attack"), (1000010050, "Can attack"), (1000010051, "No attack"), (1000010052, "Cannot attack")) } }),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					world.PlaceUnit();
					BattlenetController.Instance.SelectPickPawn(BoardManager.Instance.m_pawnList[0]);
					Assert.True(world.RunUntil(() => Shown<UIBattleClickEvent>() != null));
					LobbySupport.Press(Shown<UIBattleClickEvent>(), "InfoGrid/IconGrid/Attack/btn_Area");
				},
			};
			// The user's tactic card played shows its card in the user's skill grid.
			cases["UIBattleSkillGrid_A_New"] = new Case
			{
				Rows = BattleSupport.Rows(),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					world.PlayTactic();
					Assert.True(world.RunUntil(() => Shown<UIBattleSkillGrid_A_New>() != null, 20f));
				},
			};
			// The older skill grids (no caller left in the game): a hero's skill, with its rows.
			foreach (string grid in new[] { "UIBattleSkillGrid_A", "UIBattleSkillGrid_B" })
				cases[grid] = new Case
				{
					Rows =
					{
						{ typeof(TBL.DataTable.Card), new object[] { new TBL.DataTable.Card { ID = 101, CardType = 1 } } },
						{ typeof(TBL.DataTable.SkillAndItem), new object[] { new TBL.DataTable.SkillAndItem { ID = 1 } } },
						{ typeof(TBL.StringTable.SkillAndItem), new object[] { new TBL.StringTable.SkillAndItem { ID = 1, Name = "Skill" } } },
					},
					Arguments = world => new object[] { 101, 1 },
				};
			// The opponent's skill grid, as an opponent pawn's skill shows it (Pawn.coUseSkill): the pawn's card and the skill.
			cases["UIBattleSkillGrid_B_New"] = new Case
			{
				Rows =
				{
					{ typeof(TBL.DataTable.Card), new object[] { new TBL.DataTable.Card { ID = 1, CardType = 1 } } },
					{ typeof(TBL.DataTable.SkillAndItem), new object[] { new TBL.DataTable.SkillAndItem { ID = 1 } } },
					{ typeof(TBL.StringTable.SkillAndItem), new object[] { new TBL.StringTable.SkillAndItem { ID = 1, Name = "Skill" } } },
				},
				Arguments = world => new object[] { eBattleGridType.Skill, 1, 1 },
			};
			// The cards info of a pawn on the board with a buff in its data: it shows the buff's icon.
			cases["UIPopUp_BattleCardsInfo"] = new Case
			{
				Rows = BattleSupport.Rows(BuffRows()),
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					world.PlaceUnit();
					BoardManager.Instance.m_pawnList[0].Data.buffs.Add(new BattleNet.Buff { buff_uid = 1, buff_tid = 1, buff_grade = 1 });
					UIPopUp_BattleCardsInfo.ShowUIHelper(BoardManager.Instance.m_pawnList[0].Data.uid);
					Assert.True(world.RunUntil(() => Shown<UIPopUp_BattleCardsInfo>() != null));
					Assert.Single(Shown<UIPopUp_BattleCardsInfo>().GetComponentsInChildren<UIBattleBuffIcon>());
				},
			};
			// A single battle's challenge banner (BattleNetPacketManager.coAllHand), for its duration.
			cases["UIBattleChallengeStart"] = new Case
			{
				Rows = BattleSupport.Rows(new Dictionary<Type, object[]>
				{
					{ typeof(TBL.ClientTable.DefineDuration), new object[] { new TBL.ClientTable.DefineDuration { ID = "1", UIBattleStart_Duration = 60 } } },
					{ typeof(TBL.ChallengeTable.Challenge), new object[] { new TBL.ChallengeTable.Challenge { ID = 5, ModeType = (int)eSingleModeType.Challenge, DisplayNum = 5 } } },
					{ typeof(TBL.StringTable.Challenge), new object[] { new TBL.StringTable.Challenge { ID = 5, StageName = "Stage" } } },
				}),
				Open = world => { world.StartSingle(5); Assert.True(world.RunUntil(() => Shown<UIBattleChallengeStart>() != null, 20f)); },
			};
			// A basic (tutorial) single battle's start banner, for its duration.
			cases["UIBattleTutorialStart"] = new Case
			{
				Rows = BattleSupport.Rows(new Dictionary<Type, object[]>
				{
					{ typeof(TBL.ClientTable.DefineDuration), new object[] { new TBL.ClientTable.DefineDuration { ID = "1", UIBattleStart_Duration = 60 } } },
					{ typeof(TBL.ChallengeTable.Challenge), new object[] { new TBL.ChallengeTable.Challenge { ID = 5, ModeType = (int)eSingleModeType.Basic, DisplayNum = 3 } } },
					{ typeof(TBL.StringTable.Challenge), new object[] { new TBL.StringTable.Challenge { ID = 5, StageName = "Stage" } } },
				}),
				Open = world => { world.StartSingle(5); Assert.True(world.RunUntil(() => Shown<UIBattleTutorialStart>() != null, 20f)); },
			};
			// A skill simulation challenge (type 3) shows its title at the first turn (BattlenetController.coTurnChange).
			cases["UIPopupBattleTutoTitle"] = new Case
			{
				Rows = BattleSupport.Rows(new Dictionary<Type, object[]>
				{
					{ typeof(TBL.ClientTable.DefineDuration), new object[] { new TBL.ClientTable.DefineDuration { ID = "1", UIBattleTurnoverNew_Duration = 60 } } },
					{ typeof(TBL.ChallengeTable.Challenge), new object[] { new TBL.ChallengeTable.Challenge { ID = 5, ModeType = (int)eSingleModeType.Challenge, ChallengeType = 3, ChallengeTypeValue = 1, DisplayNum = 5 } } },
					{ typeof(TBL.DataTable.SkillAndItem), new object[] { new TBL.DataTable.SkillAndItem { ID = 1 } } },
					{ typeof(TBL.StringTable.Challenge), new object[] { new TBL.StringTable.Challenge { ID = 5, StageName = "Stage" } } },
				}),
				Open = world => { world.StartSingle(5); Assert.True(world.RunUntil(() => Shown<UIPopupBattleTutoTitle>() != null, 20f)); },
			};
			// A unit played (its card's name), then the HUD's menu and its history button.
			cases["UIPopUp_BattleHistory"] = new Case
			{
				Rows = BattleSupport.Rows(new Dictionary<Type, object[]> { { typeof(TBL.StringTable.Card),
					BattleSupport.DeckCards.Select(id => (object)new TBL.StringTable.Card { ID = id, Name = "Card" }).ToArray() } }),
				Cells = { typeof(UICell_BattleActionBase) },
				Open = world =>
				{
					world.StartBattle();
					world.TakeMulligan();
					world.PlaceUnit();
					LobbySupport.Press(Shown<UIBattleHudNew>(), "Fold_button/btnArena");
					Assert.True(world.RunUntil(() => Shown<UIBattle_Info>() != null));
					LobbySupport.Press(Shown<UIBattle_Info>(), "Info_grid/History/btnHistory");
				},
			};
		}

		// A buff's row (1).
		static Dictionary<Type, object[]> BuffRows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Buff), new object[] { new TBL.DataTable.Buff { ID = 1, Icon = "Buff" } } },
			};
		}

		// The result popups stay up for their durations.
		static TBL.ClientTable.DefineDuration ResultDurations()
		{
			return new TBL.ClientTable.DefineDuration { ID = "1", UIBattleLoseDefualt_Duration = 60, UIBattleWinDefualt_Duration = 60, UIBattleWinLoseGradeUp_Duration = 60, UIBattleWinLoseClose_Duration = 60 };
		}

		static Dictionary<Type, object[]> Durations(TBL.ClientTable.DefineDuration row)
		{
			return new Dictionary<Type, object[]> { { typeof(TBL.ClientTable.DefineDuration), new object[] { row } } };
		}
	}
}
