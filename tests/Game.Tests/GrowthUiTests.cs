using System;
using Xunit;

namespace Game.Tests
{
	// The training, temple and craft panels' logic, on bare panels (their prefabs are never written).
	public class GrowthUiTests
	{
		[Fact]
		public void AnExpiredTempleItemRefreshesTheShopOnlyAsAFreeReset()
		{
			using (var world = World.Start())
			{
				Assert.True(world.Login());
				// The temple's reset timer still runs: a refresh then has to be paid, which an expired item must not do.
				int resetTime = SoulzData.ServerTimeSeconds + 100;
				SoulzData.mainData.t_user_shop.reset_time4 = resetTime;
				new UnityEngine.GameObject("temple").AddComponent<UITemplePanel_new>().OnErrorExpiredItem();
				Assert.False(world.RunUntil(() => SoulzData.mainData.t_user_shop.reset_time4 != resetTime, 1f));
			}
		}
	}
}
