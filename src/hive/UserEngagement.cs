/*
 * Wraps the hive plugin's native engagement calls. Requests are built as JSON by
 * HIVEUnityPlugin.createParam and sent with callNative. Replies to the handler registration come
 * back through executeEngine. There, the handler is fetched from getEngagementHandler, the reply's
 * event type string is mapped to an EngagementEventType, and the handler is invoked with the
 * result, the type and the reply's param object.
 */
using System;
namespace hive
{
    public class UserEngagement
    {
        /// <summary>
        /// This is the callback shape for engagement replies: a result, an event type and the
        /// reply's param object.
        /// </summary>
        public delegate void onEngagement(ResultAPI result, EngagementEventType engagementEventType, JSONObject param);

        /// <summary>
        /// Sends isReady and wraps the resultAPI field of the reply that callNative returns.
        /// </summary>
        public static ResultAPI setEngagementReady(bool isReady)
        {
            JSONObject param = HIVEUnityPlugin.createParam("UserEngagement", "setEngagementReady", null);
            param.AddField("isReady", isReady);
            JSONObject res = HIVEUnityPlugin.callNative(param);
            ResultAPI result = new ResultAPI(res.GetField("resultAPI"));
            return result;
        }

        /// <summary>
        /// The listener goes to createParam itself, not into a JSON field. No result is returned.
        /// </summary>
        public static void setEngagementListener(UserEngagement.onEngagement listener)
        {
            JSONObject param = HIVEUnityPlugin.createParam("UserEngagement", "setEngagementHandler", listener);
            HIVEUnityPlugin.callNative(param);
        }

        /// <summary>
        /// Only replies whose method is setEngagementHandler are handled, and any other method
        /// returns without action.
        /// </summary>
        public static void executeEngine(JSONObject resJsonObject)
        {
            string method = null;
            resJsonObject.GetField(ref method, "method");

            int handler = -1;
            resJsonObject.GetField(ref handler, "handler");

            if ("setEngagementHandler".Equals(method))
            {
                System.Object listener = HIVEUnityPlugin.getEngagementHandler();
                // When no handler is registered, the reply is dropped.
                if (listener == null)
                    return;

                string engagementEventTypeStr = string.Empty;
                resJsonObject.GetField(ref engagementEventTypeStr, "engagementEventType");

                // The type is matched exactly against seven names. Any other string, including
                // lowercase start, stays EVENT.
                EngagementEventType engagementEventType = EngagementEventType.EVENT;
                if (engagementEventTypeStr.Equals("START"))
                {
                    engagementEventType = EngagementEventType.START;
                }
                else if (engagementEventTypeStr.Equals("END"))
                {
                    engagementEventType = EngagementEventType.END;
                }
                else if (engagementEventTypeStr.Equals("COUPON"))
                {
                    engagementEventType = EngagementEventType.COUPON;
                }
                else if (engagementEventTypeStr.Equals("IAP_UPDATED"))
                {
                    engagementEventType = EngagementEventType.IAP_UPDATED;
                }
                else if (engagementEventTypeStr.Equals("REMOTE_PUSH"))
                {
                    engagementEventType = EngagementEventType.REMOTE_PUSH;
                }
                else if (engagementEventTypeStr.Equals("LOCAL_PUSH"))
                {
                    engagementEventType = EngagementEventType.LOCAL_PUSH;
                }
                else if (engagementEventTypeStr.Equals("AUTH_LOGIN"))
                {
                    engagementEventType = EngagementEventType.AUTH_LOGIN;
                }

                // The stored handler is cast to onEngagement, so it must have been registered as
                // that delegate type.
                JSONObject param = resJsonObject.GetField("param");
                ResultAPI resultAPI = new ResultAPI(resJsonObject.GetField("resultAPI"));
                ((UserEngagement.onEngagement)listener).Invoke(resultAPI, engagementEventType, param);
                return;
            }
        }
    }
}
