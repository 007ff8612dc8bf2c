// Stands in for the platform SDK (hive): promotion views, badges, offerwall and review. Nothing is shown:
// each view answers success and CLOSE, badges are an empty list and the offerwall is disabled.
using System.Collections.Generic;
using System.Text;

namespace hive
{
	public class Promotion
	{
		public delegate void onPromotionView(ResultAPI result, PromotionEventType promotionEventType, OfferwallReward offerwallReward);
		public delegate void onPromotionBadgeInfo(ResultAPI result, List<PromotionBadgeInfo> badgeInfoList);

		public static void showPromotion(PromotionType promotionType, bool isForced, onPromotionView listener)
		{
			Closed(listener);
		}

		public static void showCustomContents(PromotionCustomType customType, string contentsKey, onPromotionView listener)
		{
			Closed(listener);
		}

		public static void showOfferwall(onPromotionView listener)
		{
			Closed(listener);
		}

		public static void showReview(onPromotionView listener)
		{
			Closed(listener);
		}

		public static void getBadgeInfo(onPromotionBadgeInfo listener)
		{
			Callback.Post(() => listener(Callback.Success(), new List<PromotionBadgeInfo>()));
		}

		public static OfferwallState getOfferwallState()
		{
			return OfferwallState.DISABLED;
		}

		static void Closed(onPromotionView listener)
		{
			Callback.Post(() => listener(Callback.Success(), PromotionEventType.CLOSE, null));
		}
	}

	public class PromotionBadgeInfo
	{
		public PromotionBadgeTarget target;
		public string badgeType;

		public string toString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append("PromotionBadgeInfo { target = ");
			builder.Append(target.ToString());
			builder.Append(", badgeType = ");
			builder.Append(badgeType);
			builder.Append(" }\n");
			return builder.ToString();
		}
	}

	/// <summary>The reward of an offerwall view; the callers read none of it.</summary>
	public class OfferwallReward
	{
	}

	/// <summary>An invitation campaign: its text, progress (count of limit) and reward items (item id to count).</summary>
	public class AppInvitationCampaign
	{
		public string title;
		public string description;
		public JSONObject item;
		public int count;
		public int limit;
	}
}
