using Xunit;

namespace Game.Tests
{
	// Boot and login: the program starts from SoulzMain, asks the lobby server for its address and logs in.
	public class LoginTests
	{
		[Fact]
		public void BootThenLoginAsAGuestFillsTheUserData()
		{
			using (var world = World.Start())
			{
				Assert.NotNull(SoulzMain.Instance);
				Assert.True(world.Login());
				Assert.Equal(world.Servers.Url, Net.Instance.lobbyServerUrl);
				Assert.True(SoulzData.mainData.t_user.user_uid > 0);
				Assert.Equal(SoulzData.mainData.t_user.user_uid, Net.user_uid);
			}
		}
	}
}
