using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	// Helpers of the clan, quest and mail tests.
	public static class ClanSupport
	{
		public static uint LoginAs(this World world, string userId)
		{
			Assert.True(world.Login(userId), "login " + userId);
			return Net.user_uid;
		}

		// Runs frames until no lobby request but the held auth/Alive is waiting for its answer (a request sent
		// while the same one is still waiting is dropped by Net.Send).
		public static void Settle(this World world)
		{
			var field = typeof(Net).GetField("m_webPacketList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			var pending = (List<string>)field.GetValue(Net.Instance);
			Assert.True(world.RunUntil(() => pending.TrueForAll(url => url.EndsWith("auth/Alive"))), "requests still waiting");
		}
	}
}
