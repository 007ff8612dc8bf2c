using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;
namespace Game.Tests
{
	// How the lobby and arena panels open where the plain lobby doesn't fit: the play mode choice and the friend's
	// battle question open as their callers open them, the arena pick reads its define row, the loading indicator
	// shows once the lobby's start-up requests are answered (each answered request hides it).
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
				Open = world =>
				{
					LobbyQuiet(world);
					UILoadingPanel.ShowUIHelper(eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec);
				},
			};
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