// Stands in for the engine (Unity): Debug, Logger, ILogger and LogType. Messages go to the console and to
// Application.logMessageReceived, as in a player build.
using System;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		LogType filterLogType { get; set; }
		bool IsLogTypeAllowed(LogType logType);
		void Log(LogType logType, object message);
		void Log(LogType logType, object message, Object context);
		void Log(object message);
		void Log(string tag, object message);
		void LogWarning(string tag, object message);
		void LogError(string tag, object message);
		void LogFormat(LogType logType, string format, params object[] args);
		void LogException(Exception exception);
	}

	// Writes to the console and raises Application.logMessageReceived.
	internal sealed class ConsoleLogHandler : ILogHandler
	{
		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			string msg = args == null || args.Length == 0 ? format : string.Format(format, args);
			Write(logType, msg, "");
		}
		public void LogException(Exception exception, Object context)
		{
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		}
		internal static void Write(LogType type, string msg, string stack)
		{
			string line = type == LogType.Log ? msg : "[" + type + "] " + msg;
			lock (typeof(ConsoleLogHandler))
			{
				if (type == LogType.Log) Console.Out.WriteLine(line);
				else Console.Error.WriteLine(type == LogType.Exception && stack.Length > 0 ? line + "\n" + stack : line);
			}
			Application.RaiseLog(msg, stack, type);
		}
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler) { this.logHandler = logHandler; logEnabled = true; filterLogType = LogType.Log; }
		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; }
		public LogType filterLogType { get; set; }
		public bool IsLogTypeAllowed(LogType logType)
		{
			if (!logEnabled) return false;
			if (logType == LogType.Exception) return true;
			if (filterLogType == LogType.Exception) return false;
			return logType <= filterLogType;
		}
		static string Text(object message) => message == null ? "Null" : message.ToString();
		public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Text(message)); }
		public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Text(message)); }
		public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, Text(message)); }
		public void Log(object message) => Log(LogType.Log, message);
		public void Log(string tag, object message) => Log(LogType.Log, tag, message);
		public void LogWarning(string tag, object message) => Log(LogType.Warning, tag, message);
		public void LogError(string tag, object message) => Log(LogType.Error, tag, message);
		public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
		public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
		public void LogException(Exception exception) => LogException(exception, null);
		public void LogException(Exception exception, Object context) { if (logEnabled) logHandler.LogException(exception, context); }
	}

	public static class Debug
	{
		public static ILogger unityLogger { get; } = new Logger(new ConsoleLogHandler());
		[Obsolete] public static ILogger logger => unityLogger;
		/// <summary>
		/// Always false here, while Unity returns true in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;
		public static bool developerConsoleVisible { get; set; }

		public static void Log(object message) => unityLogger.Log(LogType.Log, message);
		public static void Log(object message, Object context) => unityLogger.Log(LogType.Log, message, context);
		public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, format, args);
		public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => unityLogger.Log(LogType.Warning, message, context);
		public static void LogWarningFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Warning, format, args);
		public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
		public static void LogError(object message, Object context) => unityLogger.Log(LogType.Error, message, context);
		public static void LogErrorFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Error, format, args);
		/// <summary>
		/// The context is dropped in this stub, while Unity passes it with the message.
		/// </summary>
		public static void LogErrorFormat(Object context, string format, params object[] args) => unityLogger.LogFormat(LogType.Error, format, args);
		public static void LogException(Exception exception) => unityLogger.LogException(exception);
		/// <summary>
		/// The context is dropped in this stub, while Unity passes it on to the logger with the
		/// exception.
		/// </summary>
		public static void LogException(Exception exception, Object context) => unityLogger.LogException(exception);
		public static void LogAssertion(object message) => unityLogger.Log(LogType.Assert, message);
		public static void Assert(bool condition) { if (!condition) unityLogger.Log(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
		public static void Assert(bool condition, string message) { if (!condition) unityLogger.Log(LogType.Assert, message); }
		public static void Assert(bool condition, object message, Object context) { if (!condition) unityLogger.Log(LogType.Assert, message, context); }
		/// <summary>
		/// These draw nothing in this stub; in Unity the lines appear in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		/// <summary>
		/// Does nothing in this stub, while Unity pauses the Editor.
		/// </summary>
		public static void Break() { }
		/// <summary>
		/// Does nothing in this stub, while Unity clears the development console of a player build.
		/// </summary>
		public static void ClearDeveloperConsole() { }
	}
}
