using System;

namespace NLib
{
	/// <summary>
	/// The project's log helper: each level prints through the engine's Debug log. Files that use
	/// another name for it (CLog, LOG, D, Debuger, UnityLog, ZalranexDebug, Log) alias that name here.
	/// </summary>
	public static class Log
	{
		public static void Trace(string msg)
		{
			UnityEngine.Debug.Log(msg);
		}

		public static void Warning(string msg)
		{
			UnityEngine.Debug.LogWarning(msg);
		}

		public static void Error(string msg)
		{
			UnityEngine.Debug.LogError(msg);
		}

		public static void Error(Exception e)
		{
			UnityEngine.Debug.LogError(e.ToString());
		}

		public static void FatalError(string msg)
		{
			UnityEngine.Debug.LogError("[FATAL] " + msg);
		}
	}
}
