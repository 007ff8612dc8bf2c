// Stands in for the platform SDK (hive): analytics. Trackers are switched in memory and events go nowhere.
using System.Collections.Generic;

namespace hive
{
	public class Analytics
	{
		static readonly Dictionary<TrackingType, bool> s_trackers = new Dictionary<TrackingType, bool>();

		public static void setEnableTracker(TrackingType trackingType, bool isEnable)
		{
			s_trackers[trackingType] = isEnable;
		}

		public static void sendEvent(string eventName)
		{
		}
	}
}
