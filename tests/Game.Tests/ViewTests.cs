using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The shipped views: each panel and popup class opens from the start in the lobby, through UIManager as the code
	// opens it (its ShowUIHelper, else ShowUI_N), from the view that the login flow has downloaded in the ui bundle.
	// Where the code opens it with data or elsewhere, its area's case says how (ViewCases*.cs).
	public partial class ViewTests
	{
		// How a panel is opened where plain arguments in a plain lobby don't fit: the rows it reads beyond the plain
		// game's, the arguments of its ShowUIHelper (made after login), or the whole opening (e.g. in a battle, or a part
		// through the panel that loads it).
		public sealed class Case
		{
			public Dictionary<Type, object[]> Rows = new Dictionary<Type, object[]>();
			public Func<World, object[]> Arguments;
			public Action<World> Open;
			// The lists' cells (their components): the case gives each list two items or more, and two cells of each are shown.
			public List<Type> Cells = new List<Type>();
		}

		static partial void LobbyCases(Dictionary<string, Case> cases);
		static partial void HeroCases(Dictionary<string, Case> cases);
		static partial void ShopCases(Dictionary<string, Case> cases);
		static partial void SocialCases(Dictionary<string, Case> cases);
		static partial void QuestCases(Dictionary<string, Case> cases);
		static partial void BattleCases(Dictionary<string, Case> cases);
		static partial void BattleEndCases(Dictionary<string, Case> cases);
		static partial void ReplayCases(Dictionary<string, Case> cases);

		// The shown instance of a panel or part (null while none is shown).
		internal static T Shown<T>() where T : Component
		{
			foreach (T shown in UnityEngine.Object.FindObjectsOfType(typeof(T)))
				if (shown.gameObject.activeInHierarchy)
					return shown;
			return null;
		}

		// Runs frames until no lobby request but the held auth/Alive has been waiting for 30 frames in a row.
		static void LobbyQuiet(World world)
		{
			var pending = (List<string>)typeof(Net).GetField("m_webPacketList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Net.Instance);
			int quiet = 0;
			Assert.True(world.RunUntil(() => (quiet = pending.TrueForAll(url => url.EndsWith("auth/Alive")) ? quiet + 1 : 0) >= 30), "lobby requests still waiting");
		}

		static Dictionary<string, Case> Cases()
		{
			var cases = new Dictionary<string, Case>();
			LobbyCases(cases);
			HeroCases(cases);
			ShopCases(cases);
			SocialCases(cases);
			QuestCases(cases);
			BattleCases(cases);
			BattleEndCases(cases);
			ReplayCases(cases);
			return cases;
		}

		public static readonly string[] Panels =
		{
			"UIArenaPanelNew", "UIBattleCardSelectNew", "UIBattleChallengeStart", "UIBattleClickEvent", "UIBattleDefeatNew",
			"UIBattleHudNew", "UIBattleSkillGrid_A", "UIBattleSkillGrid_A_New", "UIBattleSkillGrid_B", "UIBattleSkillGrid_B_New",
			"UIBattleStart", "UIBattleStart_Arena", "UIBattleTurnoverNew", "UIBattleTutorialPanel", "UIBattleTutorialStart",
			"UIBattleVictoryNew", "UIBattleWaitPanel", "UIBuffSubInfo", "UIChallengePanel", "UICheat_Button", "UIClanPanel",
			"UICraftPanel_new", "UIDebugPanel", "UIDeckEditorN", "UIDeckPanel_New", "UIEventPanel", "UIFriendPanelNew2",
			"UIHelpPanel", "UIHelp_General", "UIHelp_MenuSelect", "UIHelp_SkillList", "UIHelp_Tactic", "UIInventoryPanel_New",
			"UILoadingPanel", "UILobbyBottomPanel", "UILobbyTutorialPanelN", "UILobbyZoneMenu", "UILoginPanel", "UIMailPanel",
			"UIMarketPanel", "UIMarketPanel_Basic", "UIMarketPanel_Cash", "UIObserverPanel_New", "UIOptionPanelNew",
			"UIOptionPanel_Account_N", "UIOptionPanel_General_N", "UIOptionPanel_Language_N", "UIOptionPanel_Notifications_N",
			"UIPopUpAward_Small_New", "UIPopUpHeroCard_Changes", "UIPopUpSkillItem_Changes", "UIPopUp_14DaysPack",
			"UIPopUp_Acquisition_Invite", "UIPopUp_ArenaEnterGuide", "UIPopUp_ArenaModeSelect", "UIPopUp_AskPanel_AllTrain",
			"UIPopUp_AskPanel_Battle", "UIPopUp_AskPanel_ClanInvite", "UIPopUp_AskPanel_ClanPromote",
			"UIPopUp_AskPanel_FreeBattle", "UIPopUp_AskPanel_FriendAdd", "UIPopUp_AskPanel_General", "UIPopUp_AskPanel_Hive",
			"UIPopUp_AskPanel_Inapp", "UIPopUp_AskPanel_Nick", "UIPopUp_AskPanel_RateLink", "UIPopUp_AskPanel_SkillChange",
			"UIPopUp_AskPanel_SoulGoldBuy", "UIPopUp_BattleCardsInfo", "UIPopUp_BattleHistory", "UIPopUp_BattleTrophies_Lose",
			"UIPopUp_BattleTrophies_Win", "UIPopUp_Battle_Info", "UIPopUp_CardInfo", "UIPopUp_CashShop", "UIPopUp_ChallengeAward",
			"UIPopUp_Chat", "UIPopUp_ClanInfo_other", "UIPopUp_ClanMemberList", "UIPopUp_ContentOpen", "UIPopUp_DeckStartNew",
			"UIPopUp_EmotionSelect", "UIPopUp_HeroList", "UIPopUp_HeroList_Changer", "UIPopUp_HeroList_Promote",
			"UIPopUp_HeroPromote", "UIPopUp_ItemInfo", "UIPopUp_ItemSelect", "UIPopUp_ItemSelect_ItemInfo", "UIPopUp_MenuInfo",
			"UIPopUp_NetworkUnstable", "UIPopUp_New4Market", "UIPopUp_NewHero", "UIPopUp_NotifyPatch", "UIPopUp_PickCardsNew",
			"UIPopUp_PlayModeSelect", "UIPopUp_QuitApp", "UIPopUp_ServerError", "UIPopUp_SimbolHeroSelect_List",
			"UIPopUp_SkillChanger", "UIPopUp_SkillInfo", "UIPopUp_SkillInfo_Simul", "UIPopUp_StartDeckSelect",
			"UIPopUp_TacticInfo_Simul", "UIPopUp_TierUpResult", "UIPopUp_TrainInfo", "UIPopUp_TrainResult", "UIPopUp_TroopsSelect",
			"UIPopUp_UnionHeroCountList", "UIPopUp_UnionInfo", "UIPopUp_UnionSelect", "UIPopUp_UserInfoNew", "UIPopUp_UserLV_Up",
			"UIPopupBattleTutoTitle", "UIPopup_ClanFlagSelection", "UIPopup_NotifyReconnect", "UIQMenuPanel", "UIQuestPanel",
			"UIRankPannel_renew", "UISceneLoadingPanel", "UITemplePanel_new", "UITrainPanel_new", "UITutorialEnd",
		};

		public static IEnumerable<object[]> PanelCases() { return Panels.Select(p => new object[] { p }); }

		[Theory]
		[MemberData(nameof(PanelCases))]
		public void EachPanelOpensFromItsShippedView(string panel)
		{
			Case how;
			Cases().TryGetValue(panel, out how);
			var rows = LobbySupport.PlainGameRows();
			if (how != null)
				foreach (var kv in how.Rows)
					rows[kv.Key] = kv.Value;
			using (var world = World.Start(rows))
			{
				world.LobbyScene();
				Assert.True(world.LoginToLobby());
				// The lobby's set-up ends with its input on; the player opens a panel once its start-up is over: its requests
				// answered (each answer hides the loading indicator) and its event popup up (which hides a panel opened before it).
				Assert.True(world.RunUntil(() => LobbyController.Instance.EnableInput()));
				LobbyQuiet(world);
				Type type = typeof(UIBase).Assembly.GetType(panel);
				NoErrorLogged(() =>
				{
					if (how != null && how.Open != null)
						how.Open(world);
					else
						Open(type, how != null && how.Arguments != null ? how.Arguments(world) : null);
					world.Frames(30);
				});
				Assert.Contains(UnityEngine.Object.FindObjectsOfType(type), shown => ((Component)shown).gameObject.activeInHierarchy);
				foreach (Type cells in how != null ? how.Cells : new List<Type>())
					TwoCellsShown(cells);
			}
		}

		// Runs the steps and fails on any exception or error logged meanwhile.
		internal static void NoErrorLogged(Action steps)
		{
			var errors = new List<string>();
			Application.LogCallback log = (text, stack, logType) =>
			{
				if (logType == LogType.Exception || logType == LogType.Error)
					errors.Add(text + "\n" + stack);
			};
			Application.logMessageReceived += log;
			try
			{
				steps();
			}
			finally
			{
				Application.logMessageReceived -= log;
			}
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}

		// At least two cells of the type (a list's cell, its component) shown in a list, each with its size.
		internal static void TwoCellsShown(Type cells)
		{
			Assert.True(UnityEngine.Object.FindObjectsOfType(cells).Cast<Component>().Count(cell => cell.gameObject.activeInHierarchy
				&& cell.GetComponentInParent<EnhancedUI.EnhancedScroller.EnhancedScroller>() != null && ((RectTransform)cell.transform).rect.height > 0) >= 2,
				cells.Name + ": fewer than two cells shown");
		}

		// As the code opens the panel: its ShowUIHelper with each argument made plainly (an empty text or list, a callback
		// that does nothing, a default value), else UIManager.ShowUI_N.
		static void Open(Type type, object[] arguments)
		{
			MethodInfo helper = type.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
				.Where(m => m.Name.StartsWith("ShowUIHelper")).OrderBy(m => m.Name.Length).FirstOrDefault();
			if (helper == null)
			{
				typeof(UIManager).GetMethod("ShowUI_N").MakeGenericMethod(type).Invoke(UIManager.Instance, new object[] { new object[0] });
				return;
			}
			helper.Invoke(null, arguments ?? helper.GetParameters().Select(p => Argument(p)).ToArray());
		}

		static object Argument(ParameterInfo p)
		{
			Type t = p.ParameterType;
			if (p.HasDefaultValue)
				return p.DefaultValue;
			if (t == typeof(string))
				return "";
			if (typeof(Delegate).IsAssignableFrom(t))
			{
				MethodInfo invoke = t.GetMethod("Invoke");
				var args = invoke.GetParameters().Select(a => Expression.Parameter(a.ParameterType)).ToArray();
				return Expression.Lambda(t, Expression.Default(invoke.ReturnType), args).Compile();
			}
			if (t.IsArray)
				return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null)
				return Activator.CreateInstance(t);
			return null;
		}
	}
}
