// Stands in for the platform SDK (hive): its settings, kept in memory (nothing reads them back here).
namespace hive
{
	public class Configuration
	{
		static string s_appId;
		static ZoneType s_zone;
		static string s_serverId;
		static bool s_useLog;
		static string s_gameLanguage;
		static bool s_usePush;
		static string s_company;

		public static void setAppId(string appId) { s_appId = appId; }
		public static void setZone(ZoneType zone) { s_zone = zone; }
		public static void setServerId(string serverId) { s_serverId = serverId; }
		public static void setUseLog(bool useLog) { s_useLog = useLog; }
		public static void setGameLanguage(string gameLanguage) { s_gameLanguage = gameLanguage; }
		public static void setUsePush(bool usePush) { s_usePush = usePush; }
		public static void setCompany(string company) { s_company = company; }
	}
}
