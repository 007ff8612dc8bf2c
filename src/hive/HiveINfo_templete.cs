/*
 * Declares enumerations in the hive namespace for server zones, tracking providers, offerwall
 * states, and promotion types, events, badge targets and custom views.
 */
using Newtonsoft.Json;
using hive;

namespace hive
{
	public enum ZoneType
	{
		SANDBOX,
		TEST,
		REAL,
	}

	public enum TrackingType
	{
		PARTYTRACK,
		ADJUST,
		TUNE,
	}

	public enum OfferwallState
	{
		ENABLED,
		DISABLED,
		UNKNOWN,
		/// <summary>
		/// With no explicit values, this member is 3. Inserting or reordering members changes their
		/// integer values, which Json.NET writes for enums by default.
		/// </summary>
		REWARD_ENABLED
	}

	public enum PromotionType
	{
		BANNER,
		NEWS,
		NOTICE,
	}

	public enum PromotionEventType
	{
		OPEN,
		CLOSE,
		EXIT,
		REWARD,
	}

	public enum PromotionBadgeTarget
	{
		NEWS,
		NOTICE,
		CUSTOMVIEW,
		CUSTOMBOARD,
	}

	public enum PromotionCustomType
	{
		VIEW,
		BOARD,
		SPOT,
		DIRECT,
	}
}
