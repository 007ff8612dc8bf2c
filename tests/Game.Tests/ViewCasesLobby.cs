using System;
using System.Collections.Generic;
namespace Game.Tests
{
	// How the lobby and arena panels open where the plain lobby doesn't fit: the play mode choice and the friend's
	// battle question open as their callers open them, the arena pick reads its define row.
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
			// The bottom panel's other currency: a pick from its list is shown, Medal too; the list's background keeps it.
			cases["UILobbyBottomPanel"] = new Case
			{
				Open = world =>
				{
					lock (world.Servers.Lobby.Sync)
					{
						world.Servers.Lobby.User(Net.user_uid).Set("soul_medal", 7);
						world.Servers.Lobby.User(Net.user_uid).Items[4005] = 30;
					}
					Xunit.Assert.True(world.Login());
					var panel = Shown<UILobbyBottomPanel>();
					var shown = panel.transform.Find("SoulMedal/SoulMedal_num").GetComponent<UnityEngine.UI.Text>();
					LobbySupport.Press(panel, "SoulMedal/btn_Area");
					LobbySupport.Press(panel, "Etc_List/Essence/btn_Area");
					Xunit.Assert.Equal("30", shown.text);
					LobbySupport.Press(panel, "SoulMedal/btn_Area");
					LobbySupport.Press(panel, "Etc_List/SoulMedal/btn_Area");
					Xunit.Assert.Equal("7", shown.text);
					LobbySupport.Press(panel, "SoulMedal/btn_Area");
					LobbySupport.Press(panel, "Etc_List/btn_Area");
					Xunit.Assert.Equal("7", shown.text);
				},
			};
		}
	}
}