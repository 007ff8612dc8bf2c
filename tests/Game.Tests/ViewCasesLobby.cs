using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;
namespace Game.Tests
{
	// How the lobby and arena panels open where the plain lobby doesn't fit: the play mode choice and the friend's
	// battle question open as their callers open them, the arena pick reads its define row, and all open once the
	// lobby's start-up is over.
	public partial class ViewTests
	{
		static partial void LobbyCases(Dictionary<string, Case> cases)
		{
			cases["UIPopUp_PlayModeSelect"] = new Case
			{
				Open = world => UIPopUp_PlayModeSelect.ShwoUIHelper(mode => { }),
			};
			cases["UIPopUp_AskPanel_FreeBattle"] = new Case
			{
				Open = world => UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_FreeBattle>(new Net.GetAliveAck { friend_uid = new OtherPlayer(world, "bob", "Bob").Uid, friend_nick = "Bob" }),
			};
			cases["UIPopUp_PickCardsNew"] = new Case
			{
				Rows = { { typeof(TBL.ClientTable.DefineArena), new object[] { new TBL.ClientTable.DefineArena { ID = 1 } } } },
			};
			cases["UILoadingPanel"] = new Case
			{
				Open = world => UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec),
			};
			AfterLobbyStart(cases, "UILobbyBottomPanel", "UILobbyZoneMenu", "UIQMenuPanel", "UILobbyTutorialPanelN", "UITutorialEnd",
				"UIPopUp_UserLV_Up", "UIPopUp_ContentOpen", "UIPopUp_MenuInfo", "UIPopup_NotifyReconnect", "UILoginPanel", "UILoadingPanel",
				"UISceneLoadingPanel", "UIPopUp_NotifyPatch", "UIPopUp_NetworkUnstable", "UIPopUp_ServerError", "UIPopUp_AskPanel_General",
				"UIArenaPanelNew", "UIChallengePanel", "UIPopUp_ArenaEnterGuide", "UIPopUp_ArenaModeSelect", "UIPopUp_PlayModeSelect",
				"UIPopUp_AskPanel_Battle", "UIPopUp_AskPanel_FreeBattle", "UIPopUp_PickCardsNew");
		}

		// The player opens these once the lobby's start-up is over: its requests answered and its event popup up (the
		// popup hides a panel opened before it, and each answered request hides the loading indicator).
		static void AfterLobbyStart(Dictionary<string, Case> cases, params string[] panels)
		{
			foreach (string panel in panels)
			{
				Case how;
				if (!cases.TryGetValue(panel, out how))
					cases[panel] = how = new Case();
				Action<World> open = how.Open;
				Func<World, object[]> arguments = how.Arguments;
				how.Open = world =>
				{
					LobbyQuiet(world);
					if (open != null)
						open(world);
					else
						Open(typeof(UIBase).Assembly.GetType(panel), arguments != null ? arguments(world) : null);
				};
			}
		}

		// Runs frames until no lobby request but the held auth/Alive has been waiting for 30 frames in a row.
		static void LobbyQuiet(World world)
		{
			var pending = (List<string>)typeof(Net).GetField("m_webPacketList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Net.Instance);
			int quiet = 0;
			Assert.True(world.RunUntil(() => (quiet = pending.TrueForAll(url => url.EndsWith("auth/Alive")) ? quiet + 1 : 0) >= 30), "lobby requests still waiting");
		}
	}
}