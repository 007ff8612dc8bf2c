using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Tests
{
	// How the quest, event, mail, option, help, emotion, chat and debug panels open where the plain lobby doesn't fit: the
	// option and help tabs are parts that their panel loads when its tab is pressed.
	public partial class ViewTests
	{
		// The option panel opens on its General tab, then the tab of the part is pressed.
		static Action<World> OptionTab(string tab)
		{
			return world =>
			{
				UIOptionPanelNew.ShowUIHelper(UIOptionPanelNew.OptionPanelType.General);
				world.Frames(2);
				if (tab != null)
					LobbySupport.Press(Shown<UIOptionPanelNew>(), "ListTab/" + tab + "/btn_Area");
			};
		}

		// The lobby opens the event panel on its 28-day page when it comes up (LobbyController.coInitOnceUI); the page is
		// shown once the attendance answer is in.
		static void LobbyEventPanelUp(World world)
		{
			world.RunUntil(() => Shown<UIEvent_28DailyReward>() != null);
		}

		static Dictionary<Type, object[]> EmotionRows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Emotion), new object[] { new TBL.DataTable.Emotion { ID = 1, NameTID = 1, TotalCount = 6, ActiveType = 1 },
					new TBL.DataTable.Emotion { ID = 2, NameTID = 1, TotalCount = 6, ActiveType = 1 } } },
				{ typeof(TBL.StringTable.Card), new object[] { new TBL.StringTable.Card { ID = 1, Name = "Hero" } } },
			};
		}

		// The help's guide rows: a class guide (the general view), the heroes' slot skills of skill class 1, the tactics;
		// each its own category with one chapter.
		static Dictionary<Type, object[]> GuideRows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.GuideTable.Guide), new object[] {
					new TBL.GuideTable.Guide { ID = 1, CategoryID = 1, ChapterID = 1, GuideType = (int)eUIHelpPanelSubMenu.Baireuk_Guide },
					new TBL.GuideTable.Guide { ID = 2, CategoryID = 2, ChapterID = 2, GuideType = (int)eUIHelpPanelSubMenu.Hero_SlotSkill, DetailText = { 1 } },
					new TBL.GuideTable.Guide { ID = 3, CategoryID = 3, ChapterID = 3, GuideType = (int)eUIHelpPanelSubMenu.Tactic } } },
				{ typeof(TBL.DataTable.SkillAndItem), new object[] {
					new TBL.DataTable.SkillAndItem { ID = 1, SectionType = (int)TBL.Enum.Skill.SectionType.SKILL, SkillClass1 = 1, ActivatedItem = 1 } } },
				{ typeof(TBL.DataTable.Card), new object[] {
					new TBL.DataTable.Card { ID = 1, SectionType = (int)TBL.Enum.Skill.SectionType.MAGIC, CardActivate = 1 } } },
				{ typeof(TBL.StringTable.SkillAndItem), new object[] { new TBL.StringTable.SkillAndItem { ID = 1, Name = "Skill" } } },
				{ typeof(TBL.StringTable.Card), new object[] { new TBL.StringTable.Card { ID = 1, Name = "Tactic" } } },
				{ typeof(TBL.GeneralCard.TacticGuide), new object[] {
					new TBL.GeneralCard.TacticGuide { TacticTID = 1, TacticTypeStringID = 1, DurationStringID = 1, TargetStringID = 1, TacticStringID = 1 } } },
				{ typeof(TBL.StringTable.TacticGuide), new object[] { new TBL.StringTable.TacticGuide { ID = 1, Text = "Tactic" } } },
			};
		}

		// The help opens from the title bar's quick menu on its category picker (LobbyController.ShowQuickMenu); the
		// picker's cell of a category is pressed.
		static Action<World> HelpCategory(int category)
		{
			return world =>
			{
				UIHelpPanel.ShowUIHelper(-1, true, false, () => { });
				world.RunUntil(() => Shown<UIHelp_MenuSelect>() != null);
				if (category > 0)
					LobbySupport.Press(Shown<UIHelp_MenuSelect>().GetComponentsInChildren<UICell_HelpMenuSelect>()[category - 1], "btnArea");
			};
		}

		static partial void QuestCases(Dictionary<string, Case> cases)
		{
			// The chat opens once its content is unlocked (ContentsManager.IsLocked): a flow row of the chat with no
			// condition. The login has opened it (Net.InitLoginSuccess); the lobby's chat button shows its main chat.
			cases["UIPopUp_Chat"] = new Case
			{
				Rows = { { typeof(TBL.ClientTable.FlowDefine), new object[] { new TBL.ClientTable.FlowDefine { ID = 1, ContentID = (int)eTitleMenuID.Chat } } } },
				Open = world => LobbySupport.Press(Shown<UILobbyBottomPanel>(), "UIQMenuBar_Left/Chat_button/btnArea"),
			};
			// The UI manager makes the cheat button when a scene has loaded on a server that is not the master
			// (UIManager.ChangeScenePost); its toggle shows its groups, and its debug group opens UIDebugPanel.
			cases["UICheat_Button"] = new Case { Open = world => LobbySupport.Press(UIManager.Instance.CheatButton, "btn_Toggle") };
			// Its console (shown as it opens) lists two lines logged since it opened, once its menu button has closed and opened
			// it again.
			cases["UIDebugPanel"] = new Case
			{
				Cells = { typeof(SoulzCellView) },
				Open = world =>
				{
					LobbySupport.Press(UIManager.Instance.CheatButton, "btn_Toggle");
					LobbySupport.Press(UIManager.Instance.CheatButton, "Debug_Button_group");
					Debug.Log("one");
					Debug.Log("two");
					LobbySupport.Press(Shown<UIDebugPanel>(), "Menu/DebugConsole");
					LobbySupport.Press(Shown<UIDebugPanel>(), "Menu/DebugConsole");
				},
			};
			cases["UIHelpPanel"] = new Case { Rows = GuideRows() };
			cases["UIHelp_MenuSelect"] = new Case { Rows = GuideRows(), Open = HelpCategory(0) };
			cases["UIHelp_General"] = new Case { Rows = GuideRows(), Open = HelpCategory(1), Cells = { typeof(UICell_MainMenuTab) } };
			cases["UIHelp_SkillList"] = new Case { Rows = GuideRows(), Open = HelpCategory(2) };
			cases["UIHelp_Tactic"] = new Case { Rows = GuideRows(), Open = HelpCategory(3) };
			// The lobby opens it on coming up; it is opened again (as the lobby's bottom menu does) once that is done, on its
			// guide mission page: two guide quests of a gold reward; then on its return reward page: two rewards of essence, the
			// first taken; then its daily reward tab: the attendance event's seven days of gold and stones; then back.
			cases["UIEventPanel"] = new Case
			{
				Rows =
				{
					{ typeof(TBL.DataTable.Quest), new object[] { new TBL.DataTable.Quest { ID = 1, QuestType = (int)eQuestType.Guide, AwardItemID = 4001, AwardAmount = 100 },
						new TBL.DataTable.Quest { ID = 2, QuestType = (int)eQuestType.Guide, AwardItemID = 4001, AwardAmount = 100 } } },
					{ typeof(TBL.StringTable.Quest), new object[] { new TBL.StringTable.Quest { ID = 1, Name = "Guide" }, new TBL.StringTable.Quest { ID = 2, Name = "Guide" } } },
					{ typeof(TBL.DataTable.SkillAndItem), CurrencyItems() },
					{ typeof(TBL.StringTable.SkillAndItem), CurrencyNames() },
				},
				Cells = { typeof(UICell_ReturnReward) },
				Open = world =>
				{
					LobbyEventPanelUp(world);
					UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.GuideMission);
					world.RunUntil(() => Shown<UICell_GuideMission>() != null);
					world.Frames(2);
					TwoCellsShown(typeof(UICell_GuideMission));
					var lobby = world.Servers.Lobby;
					lock (lobby.Sync)
					{
						double now = (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
						lobby.ReturnEvent = new Newtonsoft.Json.Linq.JObject { ["rid"] = 1, ["refund_event_name"] = "Return", ["total_use"] = 150,
							["start_date"] = now - 86400000, ["end_date"] = now + 86400000 };
						lobby.ReturnRewards[100] = (4005, 10);
						lobby.ReturnRewards[200] = (4005, 20);
						var contents = new Newtonsoft.Json.Linq.JArray();
						for (int day = 1; day <= 7; day++)
							contents.Add(new Newtonsoft.Json.Linq.JObject { ["tid"] = day < 7 ? 4001 : 4002, ["cnt"] = day * 100 });
						lobby.Attendance = new Newtonsoft.Json.Linq.JObject { ["rid"] = 1, ["purpose"] = "Attendance",
							["start_date"] = now - 86400000, ["end_date"] = now + 6 * 86400000, ["contents"] = contents };
					}
					UIEventPanel.ShowUIHelper(UIEventPanel.eTabPageMain.ReturnReward);
					world.RunUntil(() => Shown<UICell_ReturnReward>() != null);
					// The first reward's Get: the panel's refresh (its list asks the server again) follows the reward.
					LobbySupport.Press(Shown<UICell_ReturnReward>(), "BasicSlot/Get_Button/btnGet");
					Xunit.Assert.True(world.RunUntil(() => SoulzData.mainData.t_user.return_reward_value == 100));
					world.Frames(5);
					// The attendance event's tab is shown; its page shows the seven days.
					var panel = Shown<UIEventPanel>();
					Xunit.Assert.True(world.RunUntil(() => panel.transform.Find("ListTab/DailyReward").gameObject.activeInHierarchy));
					LobbySupport.Press(panel, "ListTab/DailyReward/btn_Area");
					Xunit.Assert.True(world.RunUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(UICell_DailyReward))
						.Cast<Component>().Count(cell => cell.gameObject.activeInHierarchy) == 7));
					Xunit.Assert.False(Shown<UIEvent_DailyReward>().transform.Find("EmptyEvent").gameObject.activeInHierarchy);
					// Back to the return reward page, whose cells the case counts.
					LobbySupport.Press(panel, "ListTab/ReturnReward/btn_Area");
					world.RunUntil(() => Shown<UICell_ReturnReward>() != null);
					world.Frames(2);
				},
			};
			// Three mails of an item (their titles the server's, the mail row 999 of a mail with none): the first cell's Get
			// takes its mail, whose item reaches the user, and two are left.
			cases["UIMailPanel"] = new Case
			{
				Rows = MarketRows(),
				Cells = { typeof(UICell_MailList) },
				Open = world =>
				{
					var lobby = world.Servers.Lobby;
					foreach (int count in new[] { 1, 2, 3 })
						lobby.SendMail(lobby.User(Net.user_uid), 3001, count, "mail");
					UIMailPanel.ShowUIHelper();
					Xunit.Assert.True(world.RunUntil(() => SoulzData.mail_list.Count == 3));
					world.Frames(2);
					LobbySupport.Press(Shown<UICell_MailList>(), "BasicSlot/Get_Button/btn_Area");
					Xunit.Assert.True(world.RunUntil(() => SoulzData.mail_list.Count == 2 && SoulzData.GetItemCount(3001) > 0));
				},
			};
			cases["UIPopUp_EmotionSelect"] = new Case { Rows = EmotionRows() };
			cases["UIPopUp_SimbolHeroSelect_List"] = new Case
			{
				Rows = EmotionRows(),
				Arguments = world => new object[] { UISimbolHero.GetEmotionData(1), 0, 0, 0, (Action<bool>)(changed => { }) },
			};
			cases["UIOptionPanel_General_N"] = new Case { Open = OptionTab(null) };
			// The account tab's emblem change lists the two emblems (one of them the user's).
			cases["UIOptionPanel_Account_N"] = new Case
			{
				Rows = EmotionRows(),
				Cells = { typeof(UICellHeroSimbol) },
				Open = world =>
				{
					OptionTab("Account")(world);
					LobbySupport.Press(Shown<UIOptionPanel_Account_N>(), "UserInfo/SimbolHero/Change/btnArea");
				},
			};
			cases["UIOptionPanel_Notifications_N"] = new Case { Open = OptionTab("Notifications") };
			cases["UIOptionPanel_Language_N"] = new Case { Open = OptionTab("Language") };
		}
	}
}
