// Stands in for the platform SDK (hive): its log helper, written to the engine's log.
namespace hive
{
	public class Logger
	{
		public static void log(string msg)
		{
			UnityEngine.Debug.Log(msg);
		}
	}
}
