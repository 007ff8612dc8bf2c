// Stands in for the platform SDK (hive): its native bridge. There is no native side: calls answer an empty success object.
using System.Collections.Generic;
using hive;

public class HIVEUnityPlugin
{
	static bool s_initialized;
	static int s_nextHandlerId;
	static readonly Dictionary<int, object> s_handlers = new Dictionary<int, object>();
	static object s_engagementHandler;

	public static void InitPlugin()
	{
		s_initialized = true;
	}

	/// <summary>The call's parameters: class, method and the id of the kept handler (-1 when none).</summary>
	public static JSONObject createParam(string className, string methodName, object handler)
	{
		int handlerId = -1;
		if (handler != null)
		{
			lock (s_handlers)
			{
				handlerId = s_nextHandlerId++;
				s_handlers[handlerId] = handler;
			}
		}

		JSONObject param = new JSONObject();
		param.AddField("class", className);
		param.AddField("method", methodName);
		param.AddField("handler", handlerId);
		return param;
	}

	/// <summary>Answers {"resultAPI":{"errorCode":0,"errorMessage":"SUCCESS"}}; a setEngagementHandler call keeps its handler.</summary>
	public static JSONObject callNative(JSONObject param)
	{
		string method = null;
		int handlerId = -1;
		if (param != null)
		{
			param.GetField(ref method, "method");
			param.GetField(ref handlerId, "handler");
		}

		if ("setEngagementHandler".Equals(method))
		{
			lock (s_handlers)
			{
				object handler;
				s_handlers.TryGetValue(handlerId, out handler);
				s_engagementHandler = handler;
			}
		}

		JSONObject resultAPI = new JSONObject();
		resultAPI.AddField("errorCode", (int)ResultAPI.ErrorCode.SUCCESS);
		resultAPI.AddField("errorMessage", "SUCCESS");
		JSONObject res = new JSONObject();
		res.AddField("resultAPI", resultAPI);
		return res;
	}

	public static object getEngagementHandler()
	{
		return s_engagementHandler;
	}
}
