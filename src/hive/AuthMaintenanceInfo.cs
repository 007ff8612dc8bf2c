/*
 * Carries an auth maintenance notice read from a JSON object by key: a title, message and button
 * text, an action, a URL and a remaining time. The action arrives as a string and is mapped to an
 * enum, with DONE as the fallback. toString renders all fields on one line for logging.
 */
namespace hive
{
	public class AuthMaintenanceInfo
	{
        public string title;
        public string message;
        public string button;
        public AuthMaintenanceActionType action;
        public string url;
        public int remainingTime;

        /// <summary>
        /// Sets action to DONE. The JSON constructor does not chain to this one, so on a null or
        /// empty object it returns with action at the enum's default value instead.
        /// </summary>
        public AuthMaintenanceInfo()
        {
            this.action = AuthMaintenanceActionType.DONE;
        }

        public AuthMaintenanceInfo(JSONObject jsonParam)
        {
            if (jsonParam == null || jsonParam.Count <= 0)
            {
                return;
            }

            jsonParam.GetField(ref this.title, "title");
            jsonParam.GetField(ref this.message, "message");
            jsonParam.GetField(ref this.button, "button");

            string act = string.Empty;
            jsonParam.GetField(ref act, "action");
            // Matching is case-sensitive, unlike the login type mapping in AuthInitResult:
            // "OPEN_URL" gives OPEN_URL, but "open_url" falls through to DONE, as does any
            // unlisted value.
            if ("OPEN_URL".Equals(act))
            {
                this.action = AuthMaintenanceActionType.OPEN_URL;
            }
            else if ("EXIT".Equals(act))
            {
                this.action = AuthMaintenanceActionType.EXIT;
            }
            else
            {
                this.action = AuthMaintenanceActionType.DONE;
            }

            jsonParam.GetField(ref this.url, "url");

            jsonParam.GetField(ref this.remainingTime, "remainingTime");
        }

        /// <summary>
        /// Like Account.toString, a lowercase helper rather than an override, with remainingTime
        /// appended in decimal form.
        /// </summary>
        public string toString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            builder.Append("AuthMaintenanceInfo {");
            builder.Append("title = ");
            builder.Append(title);
            builder.Append(", message = ");
            builder.Append(message);
            builder.Append(", button = ");
            builder.Append(button);
            builder.Append(", action = ");
            builder.Append(action.ToString());
            builder.Append(", url = ");
            builder.Append(url);
            builder.Append(", remainingTime = ");
            builder.Append(remainingTime);
            builder.Append(" }\n");

            return builder.ToString();
        }
        
    }
}
