using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using QuestRow = TBL.DataTable.Quest;
using QuestName = TBL.StringTable.Quest;

namespace Game.Tests
{
	// Quests: the user's quests from the login, their updates and rewards through Net with the lobby stand-in,
	// and SoulzData's quest rules (the main quest, achievement lists, what a reward leaves behind).
	public class QuestTests
	{
		const int DailyRandom = 501, Guide = 502, Hidden = 503, Achieve1 = 601, Achieve2 = 602, Achieve3 = 603;

		static World StartWithQuests(params JObject[] quests)
		{
			var rows = LobbySupport.PlainGameRows().WithGoldEffect();
			foreach (var kv in new Dictionary<Type, object[]>
			{
				{ typeof(QuestRow), new object[] {
					new QuestRow { ID = DailyRandom, QuestType = (int)eQuestType.Daily_Random, Requirement = 2, ShownRequirement = 2 },
					new QuestRow { ID = Guide, QuestType = (int)eQuestType.Guide, Requirement = 1, ShownRequirement = 1 },
					new QuestRow { ID = Hidden, QuestType = (int)eQuestType.Daily_Random, HideQuest = 1, Requirement = 1 },
					new QuestRow { ID = Achieve1, QuestType = (int)eQuestType.Archieve, Requirement = 1, QuestGroup = 1, QuestSequence = 1 },
					new QuestRow { ID = Achieve2, QuestType = (int)eQuestType.Archieve, Requirement = 5, QuestGroup = 1, QuestSequence = 2 },
					new QuestRow { ID = Achieve3, QuestType = (int)eQuestType.Archieve, Requirement = 9, QuestGroup = 1, QuestSequence = 3 },
				} },
				{ typeof(QuestName), new[] { DailyRandom, Guide, Hidden, Achieve1, Achieve2, Achieve3 }.Select(id => (object)new QuestName { ID = id, Name = "q" + id }).ToArray() },
				{ typeof(TBL.DataTable.SkillAndItem), new object[] { new TBL.DataTable.SkillAndItem { ID = 3001 } } },
				{ typeof(TBL.StringTable.SkillAndItem), new object[] { new TBL.StringTable.SkillAndItem { ID = 3001, Name = "Sword" } } },
			})
				rows[kv.Key] = kv.Value;
			var world = World.Start(rows);
			world.LoginAs("ann");
			var u = world.Servers.Lobby.User(Net.user_uid);
			lock (world.Servers.Lobby.Sync)
			{
				foreach (var q in quests)
					u.Quests[(int)q["tid"]] = q;
				u.Set("daily_quest_count", 3);
			}
			world.LoginAs("ann");	// the quests come with the login
			return world;
		}

		static JObject Q(int tid, eQuestType type, int cnt)
		{
			return new JObject { ["tid"] = tid, ["type"] = (int)type, ["cnt"] = cnt };
		}

		[Fact]
		public void TheMainQuestIsUpdatedOnTheServerAndGoesOnceRewarded()
		{
			using (var world = StartWithQuests(Q(DailyRandom, eQuestType.Daily_Random, 0), Q(Achieve1, eQuestType.Archieve, 0), Q(999, eQuestType.Guide, 0)))
			{
				// A held quest missing from the table goes straight to the callback, once.
				Assert.True(SoulzData.hasQuest(999));
				int calls = 0;
				ViewTests.NoErrorLogged(() => Net.Instance.Update_QuestUpdateType_0(999, () => calls++));
				Assert.Equal(1, calls);

				Assert.Equal(DailyRandom, SoulzData.GetMainQuest(1).tid);
				Assert.Single(SoulzData.GetMainQuest());

				bool done = false;
				Net.Instance.Update_QuestUpdateType_0(DailyRandom, () => done = true);
				Assert.True(world.RunUntil(() => done));
				Assert.Equal(1, SoulzData.mainData.t_quest[DailyRandom].cnt);
				Assert.False(UIQuestGrid.isComplete(SoulzData.GetMainQuest(1)));

				done = false;
				Net.Instance.Update_QuestUpdateType_0(DailyRandom, () => done = true);
				Assert.True(world.RunUntil(() => done));
				Assert.True(UIQuestGrid.isComplete(SoulzData.GetMainQuest(1)));

				// A completed quest sends no more updates.
				done = false;
				Net.Instance.Update_QuestUpdateType_0(DailyRandom, () => done = true);
				Assert.True(done);

				// The claim of the lobby's quest grid (its cells are prefabs, not written): the award popup shows the quest's
				// gold, which both sides have.
				var lobby = world.Servers.Lobby;
				lock (lobby.Sync)
					lobby.QuestRewards[DailyRandom] = (4001, 100);
				int gold = SoulzData.GetSoulGold();
				UIPopUpAward_Small_New award = null;
				ViewTests.NoErrorLogged(() =>
				{
					Net.Instance.RewardQuestReq(DailyRandom, null);
					Assert.True(world.RunUntil(() => (award = ViewTests.Shown<UIPopUpAward_Small_New>()) != null));
				});
				Assert.Equal("q" + DailyRandom, award.transform.Find("Title").GetComponent<UnityEngine.UI.Text>().text);
				Assert.Contains(award.GetComponentsInChildren<UIAwardItem_N>(true), i => i.m_itemData.tid == 4001 && i.m_itemData.cnt == 100);
				Assert.Equal(gold + 100, SoulzData.GetSoulGold());
				Assert.False(SoulzData.hasQuest(DailyRandom));
				Assert.Equal(3, SoulzData.mainData.t_user.daily_quest_count);
				Assert.True(SoulzData.IsCompleteQuestReward(DailyRandom));
				Assert.Empty(SoulzData.GetMainQuest());
				lock (lobby.Sync)
				{
					Assert.False(lobby.User(Net.user_uid).Quests.ContainsKey(DailyRandom));
					Assert.Equal(gold + 100, lobby.User(Net.user_uid).Int("soul_gold"));
				}
			}
		}

		[Fact]
		public void RewardedAchievementsStayMarkedAndEachGroupShowsOnePendingQuest()
		{
			using (var world = StartWithQuests(Q(Achieve1, eQuestType.Archieve, 1), Q(Achieve2, eQuestType.Archieve, 2),
				Q(Achieve3, eQuestType.Archieve, 0), Q(Guide, eQuestType.Guide, 0), Q(Hidden, eQuestType.Daily_Random, 0), Q(999, eQuestType.Guide, 0)))
			{
				// Quests hidden or missing from the table are dropped.
				Assert.Empty(SoulzData.GetMainQuest());
				Assert.False(SoulzData.hasQuest(Hidden));
				Assert.False(SoulzData.hasQuest(999));

				Assert.Equal(new[] { Achieve1, Achieve2 }, SoulzData.GetAchieveQuestList().Select(q => q.tid));
				Assert.Equal(new[] { Achieve1 }, SoulzData.GetCompleteAchieveQuestList());

				// In the lobby the quest panel opens on the achievements, one of them complete: the player claims all, and the
				// award popup shows its item, which both sides have.
				var lobby = world.Servers.Lobby;
				lock (lobby.Sync)
					lobby.QuestRewards[Achieve1] = (3001, 2);
				world.LobbyScene();
				SoulzMain.Instance.ChangeScene(SceneName.lobby);
				Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.lobby && LobbyController.Instance.EnableInput(), 30));
				world.Settle();
				UIPopUpAward_Small_New award = null;
				ViewTests.NoErrorLogged(() =>
				{
					UIQuestPanel.ShowUIHelper();
					Assert.True(world.RunUntil(() => ViewTests.Shown<UIQuestPanel>() != null));
					LobbySupport.Press(ViewTests.Shown<UIQuestPanel>(), "Achievement/ClaimAll/btn_Area");
					Assert.True(world.RunUntil(() => (award = ViewTests.Shown<UIPopUpAward_Small_New>()) != null));
				});
				Assert.Contains(award.GetComponentsInChildren<UIAwardItem_N>(true), i => i.m_itemData.tid == 3001 && i.m_itemData.cnt == 2);
				Assert.Equal(2, SoulzData.GetItemCount(3001));
				lock (lobby.Sync)
					Assert.Equal(2, lobby.User(Net.user_uid).Items[3001]);
				Assert.Equal(-1, SoulzData.mainData.t_quest[Achieve1].cnt);
				Assert.True(SoulzData.IsCompleteQuestReward(Achieve1));
				Assert.False(SoulzData.IsCompleteQuestReward(Achieve2));
				// The pending quest comes first, the rewarded one last.
				Assert.Equal(new[] { Achieve2, Achieve1 }, SoulzData.GetAchieveQuestList().Select(q => q.tid));

				// An abandoned guide quest is gone.
				Assert.True(SoulzData.RemainGuideQuest());
				bool removed = false;
				Net.Instance.RemoveQuestReq(Guide, () => removed = true);
				Assert.True(world.RunUntil(() => removed));
				Assert.False(SoulzData.hasQuest(Guide));
				Assert.False(SoulzData.RemainGuideQuest());
			}
		}

		[Fact]
		public void ADailyResetTakesTheServersCounters()
		{
			using (var world = StartWithQuests())
			{
				var u = world.Servers.Lobby.User(Net.user_uid);
				lock (world.Servers.Lobby.Sync)
				{
					u.Set("daily_quest_count", 5);
					u.Set("daily_battle_win_count", 0);
					u.Set("daily_battle_win_reward", 2);
					u.Set("attendance_reward", 1);
				}
				SoulzData.mainData.t_user.daily_battle_win_count = 7;
				// The quest grid's reset timer has run out: a second later the reset goes to the server. (The grid's
				// cells are prefabs, not written, so its set-up stops after the timer.)
				SoulzData.mainData.t_user.daily_quest_reset_time = 1;
				var grid = new GameObject("QuestGrid").AddComponent<UIQuestGrid>();
				Assert.ThrowsAny<Exception>(() => grid.InitOnce(UIQuestGrid.INSTANE_TYPE.UIBottomPanel));
				world.Frames(20);
				Assert.NotEqual(5, SoulzData.mainData.t_user.daily_quest_count);
				Assert.True(world.RunUntil(() => SoulzData.mainData.t_user.daily_quest_count == 5));
				Assert.Equal(0, SoulzData.mainData.t_user.daily_battle_win_count);
				Assert.Equal(2, SoulzData.mainData.t_user.daily_battle_win_reward);
				Assert.Equal(1, SoulzData.mainData.t_user.attendance_reward);
			}
		}
	}
}
