/*
 * Hot-time tests add rows to the lobby under its lock, clear SoulzData.hottime_list and log in,
 * then wait until login fills the list again before querying it. Start and end times are built as
 * Unix milliseconds from local dates, so "today" matches the user's day. The reward tests set
 * table rows and the lobby's reward maps, trigger each claim, tap through the award popup and
 * check item counts on both the client and the lobby. A second claim must show the server error
 * popup.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Events: the hot times the lobby sends (Net.GetHottimeData, SoulzData.GetHotTime with its Everyday/Weekly
	// repeat rules), the level-up reward claim rule of the event panel and the level-up and return rewards' claims.
	public class EventTests
	{
		/// <summary>
		/// The Unix epoch in UTC; server times are counted in milliseconds from it.
		/// </summary>
		static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// A server time (Unix ms) for a time of the user's local day (the offset the login sends).
		static double LocalMs(DateTime local)
		{
			// Subtracting the local offset turns a local wall time into UTC. With an offset of +9
			// h, local 09:00 becomes 00:00 UTC before the epoch is taken away.
			TimeSpan offset = DateTimeOffset.Now.Offset;
			return (local - offset - Epoch).TotalMilliseconds;
		}

		/// <summary>
		/// Today's date in the local zone, built from UtcNow plus the offset rather than from
		/// DateTime.Today.
		/// </summary>
		static DateTime LocalToday { get { return (DateTime.UtcNow + DateTimeOffset.Now.Offset).Date; } }

		// Open all day from start (a local date) to the end day.
		static JObject HotTime(int rid, DefineValue.HotTime effect, Day repeat, DateTime startDay, DateTime endDay, params int[] days)
		{
			// The window runs from one second past local midnight on startDay to 23:59 on endDay.
			// Days are ISO weekday numbers and are used by Weekly rows.
			return new JObject
			{
				["rid"] = rid, ["msg"] = "hot " + rid, ["hottime_effect"] = (int)effect, ["application_figures"] = 2,
				["repeat_settings"] = (int)repeat, ["day_list"] = new JArray(days),
				["start_date"] = LocalMs(startDay.AddSeconds(1)), ["end_date"] = LocalMs(endDay.AddHours(23).AddMinutes(59)),
			};
		}

		/// <summary>
		/// Maps DayOfWeek to 1–7 with Monday as 1 and Sunday as 7, where .NET counts Sunday as 0.
		/// </summary>
		static int IsoDay(DateTime d) { return d.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)d.DayOfWeek; }

		[Fact]
		public void AnActiveHotTimeAtLoginRaisesTheEventNotifyAndIsFoundByAnyAndByItsType()
		{
			using (var world = World.Start())
			{
				lock (world.Servers.Lobby.Sync)
					world.Servers.Lobby.HotTimes.Add(HotTime(1, DefineValue.HotTime.BATTLE_GOLD, Day.Everyday, LocalToday.AddDays(-1), LocalToday.AddDays(2)));
				// Cleared so the wait below can only end once login has fetched the list again.
				SoulzData.hottime_list = null;
				Assert.True(world.Login());
				Assert.True(world.RunUntil(() => SoulzData.hottime_list != null));

				Assert.True(NotifyManager.Instance.HasNotify(eNotifyType.Event));
				Assert.Equal(1, SoulzData.GetHotTime(DefineValue.HotTime.ANY).rid);
				Assert.Equal(1, SoulzData.GetHotTime(DefineValue.HotTime.BATTLE_GOLD).rid);
				// No row of this type exists, so the lookup gives null.
				Assert.Null(SoulzData.GetHotTime(DefineValue.HotTime.TRAIN_COST));
				// An open hot time has a positive number of seconds left.
				Assert.True(SoulzData.remainSecHotTime(DefineValue.HotTime.BATTLE_GOLD) > 0);
			}
		}

		[Fact]
		public void WeeklyHotTimesAreOpenOnlyOnTheirDaysAndEndedOnesAreDropped()
		{
			using (var world = World.Start())
			{
				DateTime today = LocalToday;
				var hot = world.Servers.Lobby.HotTimes;
				// Today's local weekday decides which row is open: one is set for tomorrow's
				// number and one for today's.
				lock (world.Servers.Lobby.Sync)
				{
					// Weekly on tomorrow only: listed, but not open now.
					hot.Add(HotTime(1, DefineValue.HotTime.TRAIN_COST, Day.Weekly, today.AddDays(-3), today.AddDays(10), IsoDay(today.AddDays(1))));
					// Weekly on today: open now.
					hot.Add(HotTime(2, DefineValue.HotTime.ARENA_COST, Day.Weekly, today.AddDays(-3), today.AddDays(10), IsoDay(today)));
					// Weekly that ended yesterday: dropped from the list.
					hot.Add(HotTime(3, DefineValue.HotTime.BATTLE_GOLD, Day.Weekly, today.AddDays(-9), today.AddDays(-1), 1, 2, 3, 4, 5, 6, 7));
				}
				SoulzData.hottime_list = null;
				Assert.True(world.Login());
				Assert.True(world.RunUntil(() => SoulzData.hottime_list != null));

				// Rid 3 ended yesterday and is dropped. Rid 1 stays listed even though it is
				// closed today.
				Assert.Equal(new[] { 1, 2 }, SoulzData.hottime_list.ConvertAll(h => h.rid).ToArray());
				Assert.Null(SoulzData.GetHotTime(DefineValue.HotTime.TRAIN_COST));
				// A listed row that is not open now reports negative seconds left.
				Assert.True(SoulzData.remainSecHotTime(DefineValue.HotTime.TRAIN_COST) < 0);
				Assert.Equal(2, SoulzData.GetHotTime(DefineValue.HotTime.ARENA_COST).rid);
				Assert.Null(SoulzData.GetHotTime(DefineValue.HotTime.BATTLE_GOLD));
			}
		}

		[Fact]
		public void TheLevelUpRewardToClaimIsTheRowAfterTheLastClaimedOnceTheGradeIsReached()
		{
			// Two level-up rows: ID 1 needs grade 2 and ID 2 needs grade 4.
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.EventTable.LevelUp), new object[] {
					new TBL.EventTable.LevelUp { ID = 1, RequiredLV = 2 }, new TBL.EventTable.LevelUp { ID = 2, RequiredLV = 4 } } },
			};
			using (var world = World.Start(rows))
			{
				Assert.True(world.Login());
				var user = SoulzData.mainData.t_user;
				int tid;
				// Grade 3 with nothing claimed: the next row is ID 1, whose grade 2 is reached.
				user.user_grade = 3; user.event_reward_level = 0;
				Assert.True(UICell_LvUpReward.HasLevelUpReward(out tid));
				Assert.Equal(1, tid);
				// Once level 2 is claimed, the next row (ID 2) needs grade 4, and grade 3 falls
				// short.
				user.event_reward_level = 2;
				Assert.False(UICell_LvUpReward.HasLevelUpReward(out tid));
				user.user_grade = 4;
				Assert.True(UICell_LvUpReward.HasLevelUpReward(out tid));
				Assert.Equal(2, tid);
				// With level 4 claimed, no row is left after it.
				user.event_reward_level = 4;
				Assert.False(UICell_LvUpReward.HasLevelUpReward(out tid));
			}
		}

		[Fact]
		public void LevelUpAndReturnRewardsAreGivenOnceEachThroughTheAwardPopup()
		{
			// Item 3001 named "Sword", the server message rows used by the error popup, and grades
			// 1 and 2 for the popup's title.
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.SkillAndItem), new object[] { new TBL.DataTable.SkillAndItem { ID = 3001 } } },
				{ typeof(TBL.StringTable.SkillAndItem), new object[] { new TBL.StringTable.SkillAndItem { ID = 3001, Name = "Sword" } } },
				{ typeof(TBL.ServerStringTable.ServerMessage), LobbySupport.ServerMessages() },
				// The grade 2 that the popup's title shows.
				{ typeof(TBL.DataTable.UserGrade), new object[] { new TBL.DataTable.UserGrade { ID = 1, UserGradeNum = 1 }, new TBL.DataTable.UserGrade { ID = 2, UserGradeNum = 2 } } },
				{ typeof(TBL.StringTable.UserGrade), new object[] { new TBL.StringTable.UserGrade { ID = 2, UserGradeName = "Squire" } } },
			};
			using (var world = World.Start(rows))
			{
				var lobby = world.Servers.Lobby;
				lock (lobby.Sync)
				{
					// The grade-2 reward is 3 of item 3001; return reward 100 is 1 more of the
					// same item.
					lobby.LevelRewards[2] = (3001, 3);
					lobby.ReturnRewards[100] = (3001, 1);
				}
				// The user logs in at grade 2, which matches the level reward set above.
				world.LoginWith("ann", u => u.Set("user_grade", 2));

				// EventRewardLevel is given no callback here; the test waits for the award popup
				// instead.
				Net.Instance.EventRewardLevel(null);
				UIPopUpAward_Small_New award = null;
				Assert.True(world.RunUntil(() => (award = ViewTests.Shown<UIPopUpAward_Small_New>()) != null));
				Assert.Contains(award.GetComponentsInChildren<UIAwardItem_N>(true), i => i.m_itemData.tid == 3001 && i.m_itemData.cnt == 3);
				Assert.Equal(2, SoulzData.mainData.t_user.event_reward_level);
				// The player's two taps: the first ends the reveal, the second closes it.
				LobbySupport.Press(award, "Ok/BT_Ok_button/btn_Area");
				LobbySupport.Press(award, "Ok/BT_Ok_button/btn_Area");
				Assert.Null(ViewTests.Shown<UIPopUpAward_Small_New>());
				bool? returned = null;
				Net.Instance.GetReturnReward(100, ok => returned = ok);
				Assert.True(world.RunUntil(() => returned.HasValue));
				// 3 from the level reward plus 1 from the return reward gives 4, both on the
				// client and in the lobby.
				Assert.Equal(100, SoulzData.mainData.t_user.return_reward_value);
				Assert.Equal(4, SoulzData.GetItemCount(3001));
				lock (lobby.Sync)
					Assert.Equal(4, lobby.User(Net.user_uid).Items[3001]);

				// Each claimed again has no reward left: an error, which the client shows.
				foreach (Action claim in new Action[] { () => Net.Instance.EventRewardLevel(null), () => Net.Instance.GetReturnReward(100, ok => { }) })
				{
					// The previous error popup is hidden first, so the wait below only passes on a
					// fresh one from this claim.
					UIManager.Instance.HideUI_N<UIPopUp_ServerError>();
					claim();
					Assert.True(world.RunUntil(() => ViewTests.Shown<UIPopUp_ServerError>() != null));
				}
				// Neither failed claim changed the count.
				Assert.Equal(4, SoulzData.GetItemCount(3001));
			}
		}
	}
}
