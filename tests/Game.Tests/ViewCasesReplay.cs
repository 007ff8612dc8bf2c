using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
namespace Game.Tests
{
	// How a tutorial battle's and a replayed challenge's panels open: a single battle whose challenge trigger starts a
	// tutorial at its first turn (AP_turnStart), and a challenge replayed from its shipped replay (SoulzMain.ExcuteReplayChallenge).
	public partial class ViewTests
	{
		const int TutorialChallenge = 5;
		const int TutorialGroup = 900;

		static partial void ReplayCases(Dictionary<string, Case> cases)
		{
			// The start tutorial's panel at the first turn.
			cases["UIBattleTutorialPanel"] = new Case
			{
				Rows = TutorialRows(),
				Open = world => StartTutorialBattle(world),
			};
			// The tutorial panel's exit button asks with the battle's info popup.
			cases["UIPopUp_Battle_Info"] = new Case
			{
				Rows = TutorialRows(),
				Open = world =>
				{
					StartTutorialBattle(world);
					LobbySupport.Press(Shown<UIBattleTutorialPanel>(), "Exit_button");
				},
			};
			// A skill simulation challenge (type 3) replayed shows its skill info.
			cases["UIPopUp_SkillInfo_Simul"] = new Case
			{
				Rows = SimulRows(3),
				Open = world => ReplayChallenge(world, TutorialChallenge),
			};
			// A tactic simulation challenge (type 4) replayed shows its tactic info.
			cases["UIPopUp_TacticInfo_Simul"] = new Case
			{
				Rows = SimulRows(4),
				Open = world => ReplayChallenge(world, TutorialChallenge),
			};
		}

		static Dictionary<Type, object[]> TutorialRows()
		{
			return BattleSupport.Rows(new Dictionary<Type, object[]>
			{
				{ typeof(TBL.ChallengeTable.Challenge), new object[] { new TBL.ChallengeTable.Challenge { ID = TutorialChallenge, ModeType = (int)eSingleModeType.Basic, DisplayNum = 3 } } },
				{ typeof(TBL.StringTable.Challenge), new object[] { new TBL.StringTable.Challenge { ID = TutorialChallenge, StageName = "Stage" } } },
				{ typeof(TBL.TutorialTable.ChallengeTrigger), new object[] { new TBL.TutorialTable.ChallengeTrigger { ID = TutorialChallenge, Start_Tutorial = TutorialGroup } } },
				{ typeof(TBL.TutorialTable.Tutorial), new object[] { new TBL.TutorialTable.Tutorial { ID = 1, TutorialGroupID = TutorialGroup, ImgGuide_Type = 4, ImgGuide_Path = "1" } } },
				// The row's chapter banner (a shipped view).
				{ typeof(TBL.TutorialTable.TutorialStratDefine), new object[] { new TBL.TutorialTable.TutorialStratDefine { ID = 1, PrefabPath = "UIBattleTutorialChapter", Stage_Num = "1" } } },
			});
		}

		// A simulation challenge: its value is the skill (type 3, an honor skill: the list's first class) or the tactic card (type 4).
		static Dictionary<Type, object[]> SimulRows(int challengeType)
		{
			return BattleSupport.Rows(new Dictionary<Type, object[]>
			{
				{ typeof(TBL.ChallengeTable.Challenge), new object[] { new TBL.ChallengeTable.Challenge { ID = TutorialChallenge, ModeType = (int)eSingleModeType.Challenge, ChallengeType = challengeType, ChallengeTypeValue = challengeType == 3 ? 1 : 1001, DisplayNum = 5 } } },
				{ typeof(TBL.StringTable.Challenge), new object[] { new TBL.StringTable.Challenge { ID = TutorialChallenge, StageName = "Stage" } } },
				{ typeof(TBL.DataTable.SkillAndItem), new object[] { new TBL.DataTable.SkillAndItem { ID = 1, SkillClass1 = (int)eSkillClass.Honor } } },
				{ typeof(TBL.StringTable.SkillAndItem), new object[] { new TBL.StringTable.SkillAndItem { ID = 1, Name = "Skill" } } },
			});
		}

		// A single battle of the tutorial challenge, its mulligan taken, until the tutorial panel is up.
		static void StartTutorialBattle(World world)
		{
			world.StartSingle(TutorialChallenge);
			Assert.True(world.RunUntil(() => Shown<UIBattleCardSelectNew>() != null || Shown<UIBattleTutorialPanel>() != null, 20f));
			if (Shown<UIBattleCardSelectNew>() != null)
				LobbySupport.Press(Shown<UIBattleCardSelectNew>(), "Confirm_button/btn_Area");
			Assert.True(world.RunUntil(() => Shown<UIBattleTutorialPanel>() != null, 20f));
		}

		// The challenge's replay (a script table file named by its tid, as the game ships it) holds its battle's start;
		// the challenge panel's replay (SoulzMain.ExcuteReplayChallenge) plays it, until the client is in the battle scene.
		static void ReplayChallenge(World world, int challengeTid)
		{
			world.BattleScene();
			var start = new JObject
			{
				["my_user_uid"] = (ulong)Net.user_uid, ["my_user_name"] = "me", ["my_team"] = 1, ["my_tid"] = new JArray(),
				["opponent_user_uid"] = 2, ["opponent_user_name"] = "ai", ["opponent_tid"] = new JArray(),
				["challenge_id"] = challengeTid, ["stage_tid"] = 1, ["room_id"] = "", ["battle_mode"] = BattleNetMode.replay_challenge.ToString(),
			};
			var replay = new JArray { new JObject { ["packet"] = "StartBattle", ["json"] = start.ToString(Newtonsoft.Json.Formatting.None) } };
			File.WriteAllText(Path.Combine(UnityEngine.Resources.Folder, AssetBundleType.ScriptTable.ToString(), challengeTid + ".json"), replay.ToString());
			SoulzMain.Instance.ExcuteReplayChallenge(challengeTid);
			Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.battleNet, 20f));
		}
	}
}
