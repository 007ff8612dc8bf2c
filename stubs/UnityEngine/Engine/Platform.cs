// Stands in for the engine (Unity): the device — Screen, SleepTimeout, SystemInfo (read from this machine; no GPU: a null graphics device), TouchScreenKeyboard,
// Network.player, Social (no platform service here: never signed in), AndroidJavaClass (no Java here: calls do nothing but on the local-notification plug-in's class) and Profiling.Profiler (counters from the GC).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class Screen
	{
		// A 1280x720 window until SetResolution (or a test) changes it.
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool fullScreen { get; set; }
		public static float dpi { get; set; } = 96f;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum GraphicsDeviceType { Null = 4 }

	public static class SystemInfo
	{
		static string s_DeviceId;

		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

		// Stable for this machine and user, as the engine's is.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceId == null)
				{
					byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
					s_DeviceId = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
				}
				return s_DeviceId;
			}
		}

		public static bool supportsGyroscope { get { return false; } }

		// No GPU is used: the engine's values for its null graphics device.
		public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "Unity Technologies"; } }
		public static int graphicsDeviceID { get { return 0; } }
		public static int graphicsDeviceVendorID { get { return 0; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 50; } }
		public static bool graphicsMultiThreaded { get { return false; } }
		public static bool graphicsUVStartsAtTop { get { return false; } }
	}

	public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7 }

	// No on-screen keyboard: an opened keyboard keeps its text and stays open until a test sets done (or active false).
	public sealed class TouchScreenKeyboard
	{
		public enum Status { Visible, Done, Canceled, LostFocus }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public Status status { get { return done ? Status.Done : active ? Status.Visible : Status.LostFocus; } }
		public TouchScreenKeyboardType type { get; private set; }
		public static TouchScreenKeyboard current { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			current = new TouchScreenKeyboard { text = text ?? "", active = true, type = keyboardType };
			return current;
		}
	}

	public struct NetworkPlayer
	{
		// The first IPv4 address of this machine (loopback when it has none).
		public string ipAddress
		{
			get
			{
				try
				{
					foreach (var a in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
						if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) return a.ToString();
				}
				catch (Exception) { }
				return "127.0.0.1";
			}
		}
	}

	public static class Network
	{
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
	}

	public static class Social
	{
		static ISocialPlatform s_Active;
		public static ISocialPlatform Active { get { return s_Active ?? (s_Active = new LocalSocialPlatform()); } set { s_Active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}

	// No Java runtime here: a class is only its name and static calls do nothing, but on the local-notification
	// plug-in's class, whose stand-in (stubs/Plugins) keeps what is scheduled.
	public class AndroidJavaObject : IDisposable
	{
		readonly string m_ClassName;
		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
		public void CallStatic(string methodName, params object[] args)
		{
			if (m_ClassName == Assets.SimpleAndroidNotifications.Controller.ClassName) Assets.SimpleAndroidNotifications.Controller.CallStatic(methodName, args);
		}
		public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
		void Authenticate(Action<bool, string> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	// The engine's platform when no service is present: sign-in fails, nothing is reported.
	public class LocalSocialPlatform : ISocialPlatform
	{
		sealed class User : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public string id { get { return "0"; } }
			public string userName { get { return ""; } }
			public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
			public void Authenticate(Action<bool, string> callback) { if (callback != null) callback(false, "No social platform is available"); }
		}

		readonly User m_User = new User();
		public ILocalUser localUser { get { return m_User; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void ShowAchievementsUI() { }
	}
}

namespace UnityEngine.Profiling
{
	// Memory counters taken from the .NET garbage collector.
	public static class Profiler
	{
		public static long usedHeapSizeLong { get { return GC.GetTotalMemory(false); } }
		public static long GetTotalAllocatedMemoryLong() { return GC.GetTotalMemory(false); }
		public static long GetMonoHeapSizeLong() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static long GetMonoUsedSizeLong() { return GC.GetTotalMemory(false); }
		// No native memory per object here.
		public static long GetRuntimeMemorySizeLong(UnityEngine.Object o) { return 0; }
	}
}
