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
		}
	}
}