// Stands in for the engine (Unity): Application. An Android player (the phone the game is made for; not the editor) whose folders live under
// the run folder (EngineLoop.RootFolder). OpenURL records the address; Quit records the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
	}

	public enum SystemLanguage
	{
		English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Spanish = 34,
		ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static readonly List<string> s_OpenedUrls = new List<string>();

		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;
		public static event Action quitting;

		static string Folder(string name)
		{
			string path = Path.Combine(EngineLoop.RootFolder, name);
			Directory.CreateDirectory(path);
			return path.Replace('\\', '/');
		}
		public static string dataPath => Folder("Data");
		public static string persistentDataPath => Folder("persistent");
		public static string temporaryCachePath => Folder("cache");
		public static string streamingAssetsPath => Folder("StreamingAssets");

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isMobilePlatform => true;
		public static bool isConsolePlatform => false;
		public static bool isPlaying => true;
		public static bool isFocused => true;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version => "1.0";
		public static string identifier => "local.game";
		public static string productName => "Game";
		public static string companyName => "Local";
		public static string unityVersion => "2019.4.0f1";
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				switch (c.TwoLetterISOLanguageName)
				{
					case "en": return SystemLanguage.English;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "it": return SystemLanguage.Italian;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "es": return SystemLanguage.Spanish;
					case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		// The addresses passed to OpenURL, in order (nothing is opened).
		public static IReadOnlyList<string> OpenedUrls => s_OpenedUrls;
		public static bool QuitRequested { get; private set; }

		public static void OpenURL(string url)
		{
			s_OpenedUrls.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}
		public static void Quit() => Quit(0);
		public static void Quit(int exitCode)
		{
			if (QuitRequested) return;
			QuitRequested = true;
			EngineLoop.SendToAll("OnApplicationQuit");
			quitting?.Invoke();
			PlayerPrefs.Save();
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			Call(logMessageReceivedThreaded, condition, stackTrace, type);
			// As in the engine, logMessageReceived runs on the main thread: logs from other threads reach it through the frame loop.
			if (EngineLoop.MainThreadId == -1 || EngineLoop.MainThreadId == Environment.CurrentManagedThreadId)
				Call(logMessageReceived, condition, stackTrace, type);
			else
				EngineLoop.Post(() => Call(logMessageReceived, condition, stackTrace, type));
		}
		// As in the engine, a handler that throws does not reach the code that logged, nor the other handlers.
		static void Call(LogCallback handlers, string condition, string stackTrace, LogType type)
		{
			if (handlers == null) return;
			foreach (LogCallback handler in handlers.GetInvocationList())
				try { handler(condition, stackTrace, type); } catch (Exception) { }
		}
		// A new process: no log handlers either.
		internal static void ResetState()
		{
			s_OpenedUrls.Clear();
			QuitRequested = false;
			logMessageReceived = null;
			logMessageReceivedThreaded = null;
		}
	}
}
