// Stands in for the platform SDK (hive): the engagement event kinds that UserEngagement (src/hive) reports.
namespace hive
{
	public enum EngagementEventType
	{
		EVENT,
		START,
		END,
		COUPON,
		IAP_UPDATED,
		REMOTE_PUSH,
		LOCAL_PUSH,
		AUTH_LOGIN,
	}
}
