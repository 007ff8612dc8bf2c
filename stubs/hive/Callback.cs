// Stands in for the platform SDK (hive): delivers the SDK's answers on the engine's frame loop, as the native side would.
using System;

namespace hive
{
	internal static class Callback
	{
		public static void Post(Action action)
		{
			UnityEngine.EngineLoop.Post(action);
		}

		public static ResultAPI Success()
		{
			return new ResultAPI(ResultAPI.ErrorCode.SUCCESS, "SUCCESS");
		}
	}
}
