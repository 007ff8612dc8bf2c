using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Helpers of the deck, hero and shop tests.
	public static class TdeckSupport
	{
		// The rows an error answer needs (Net.OnErrorHandler reads the server message table, row 9999 for unknown codes).
		public static Dictionary<Type, object[]> ErrorRows(Dictionary<Type, object[]> rows = null)
		{
			rows = rows ?? new Dictionary<Type, object[]>();
			rows[typeof(TBL.ServerStringTable.ServerMessage)] = TlobbySupport.ServerMessages();
			return rows;
		}

		// The server error popup Net.OnErrorHandler shows (the children its InitOnce finds).
		public static void ErrorPopup()
		{
			World.Prefab<UIPopUp_ServerError>(("OK/BT_Ok_button/btn_Area", typeof(UISoulzButton)), ("OK/BT_Ok_button/Title_text", typeof(UnityEngine.UI.Text)),
				("YesNo/No_Button/btn_Area", typeof(UISoulzButton)), ("YesNo/No_Button/Title_text", typeof(UnityEngine.UI.Text)),
				("YesNo/Yes_Button/btn_Area", typeof(UISoulzButton)), ("YesNo/Yes_Button/Title_text", typeof(UnityEngine.UI.Text)),
				("Info_Hero_DeckManager_comp/Question_text", typeof(UnityEngine.UI.Text)));
		}

		// Logs in once to make the account, lets the test set its server state (user, lobby) and logs in again so the
		// client loads it, as a returning player's login does.
		public static void LoginWith(this World world, string userId, Action<GameServer.Lobby.LobbyUser> setUp)
		{
			Assert.True(world.Login(userId));
			var lobby = world.Servers.Lobby;
			lock (lobby.Sync)
				setUp(lobby.User(Net.user_uid));
			Assert.True(world.Login(userId));
		}
	}
}
