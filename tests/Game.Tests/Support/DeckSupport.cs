using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// Helpers of the deck, hero and shop tests.
	public static class DeckSupport
	{
		// The rows an error answer needs (Net.OnErrorHandler reads the server message table, row 9999 for unknown codes).
		public static Dictionary<Type, object[]> ErrorRows(Dictionary<Type, object[]> rows = null)
		{
			rows = rows ?? new Dictionary<Type, object[]>();
			rows[typeof(TBL.ServerStringTable.ServerMessage)] = LobbySupport.ServerMessages();
			return rows;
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
