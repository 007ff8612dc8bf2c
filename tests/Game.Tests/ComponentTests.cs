using UnityEngine;
using Xunit;

// The engine stand-in and the tables are process-wide state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Components outside SoulzMain's reach, run by the engine stand-in's frame loop.
	public class ComponentTests
	{
		[Fact]
		public void AutoDisableTurnsItsObjectOffAfterItsLifeTime()
		{
			EngineLoop.Reset();
			var go = new GameObject("fx");
			var c = go.AddComponent<AutoDisable>();
			c.lifeTime = 1.0f;

			EngineLoop.Run(4, 0.2f);
			Assert.True(go.activeSelf);
			EngineLoop.Run(2, 0.2f);
			Assert.False(go.activeSelf);

			// Re-enabling restarts the countdown.
			go.SetActive(true);
			EngineLoop.Run(3, 0.2f);
			Assert.True(go.activeSelf);
		}
	}
}
