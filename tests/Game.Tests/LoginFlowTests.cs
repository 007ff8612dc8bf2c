using Xunit;

namespace Game.Tests
{
	// The login scene's flow (LoginController): the login panel's touch-to-start signs in the platform's guest
	// (NewHiveManager, the hive stand-in), logs in to the lobby server with it (Net.LoginWithHive) and moves on to
	// the lobby (SoulzMain.OnSoulzServerLoginSuccess); the restart to the title; Net's error handling.
	public class LoginFlowTests
	{
		[Fact]
		public void TouchToStartLogsInThePlatformsGuestAndGoesToTheLobby()
		{
			using (var world = World.Start())
			{
				UILoginPanel panel = world.Title();
				world.TouchToStart(panel);
				Assert.False(string.IsNullOrEmpty(SoulzData.hiveData.vid));
				uint uid = Net.user_uid;
				lock (world.Servers.Lobby.Sync)
					Assert.Equal(SoulzData.hiveData.vid, world.Servers.Lobby.User(uid).Vid);
				Assert.Equal(1, PlayerPrefsManager.GetGuestLoginCount());

				Assert.Equal(eAliveState.AliveNormal, AliveManager.Instance.GetState());

				// Back to the title: the session ends there, and the same guest comes back to the same account.
				panel = world.Title();
				Assert.Equal(eAliveState.ExpiredSession, AliveManager.Instance.GetState());
				world.TouchToStart(panel);
				Assert.Equal(uid, Net.user_uid);
				Assert.Equal(eAliveState.AliveNormal, AliveManager.Instance.GetState());
				Assert.Equal(2, PlayerPrefsManager.GetGuestLoginCount());
			}
		}

		[Fact]
		public void AnExpiredSessionAfterAPlatformLoginLogsInAgainWithThePlatformsAccount()
		{
			using (var world = World.Start(TdeckSupport.ErrorRows()))
			{
				UILoginPanel panel = world.Title();
				world.TouchToStart(panel);
				uint uid = Net.user_uid;
				string first = Net.login_hash;
				var me = world.Servers.Lobby.User(uid);
				lock (world.Servers.Lobby.Sync)
					me.LoginHash = "expired";

				Net.Instance.AddDeck("d", "");
				Assert.True(world.RunUntil(() => Net.login_hash != first));
				Assert.Equal(uid, Net.user_uid);
				lock (world.Servers.Lobby.Sync)
					Assert.Equal(me.LoginHash, Net.login_hash);
			}
		}
	}
}
