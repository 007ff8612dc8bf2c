/*
 * Holds account identity data and the result of auth initialization. Each class can be filled
 * directly from constructor arguments or from a JSON object whose keys match the field names. The
 * JSON constructors read keys one by one into the fields and return early on a null or empty
 * object, leaving every field at its default. Each class also has a toString method that renders
 * its fields as a single line ending in a newline, for logging.
 */
namespace hive
{
	public class Account
	{
        public string vid;
		public string uid;
		public string did;
        public string accessToken;

        public Account()
        {
        }

        public Account(string vid, string uid, string did, string accessToken)
        {
            this.vid = vid;
            this.uid = uid;
            this.did = did;
            this.accessToken = accessToken;
        }
        
        /// <summary>
        /// Reads vid, uid, did and accessToken by key into the fields by reference. A null or
        /// zero-count object skips all reads, so the string fields stay null.
        /// </summary>
        public Account(JSONObject jsonParam)
        {
            if (jsonParam == null || jsonParam.Count <= 0)
            {
                return;
            }
            jsonParam.GetField(ref this.vid, "vid");
            jsonParam.GetField(ref this.uid, "uid");
            jsonParam.GetField(ref this.did, "did");
            jsonParam.GetField(ref this.accessToken, "accessToken");
        }

        /// <summary>
        /// Named in lowercase, so it is a separate method rather than an override of
        /// object.ToString. Appending a null field adds nothing, so a missing vid gives "Account {
        /// vid = , uid = ..." rather than failing.
        /// </summary>
        public string toString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            builder.Append("Account { vid = ");
            builder.Append(vid);
            builder.Append(", uid = ");
            builder.Append(uid);
            builder.Append(", did = ");
            builder.Append(did);
            builder.Append(", accessToken = ");
            builder.Append(accessToken);
            builder.Append(" }\n");

            return builder.ToString();
        }
    }


    public class AuthInitResult
    {
        public bool isAuthorized;
        public LoginType loginType;
        public string did;
        public bool isPGSLogin;
        public string playerName;
        public string playerId;

        public AuthInitResult() { }

        public AuthInitResult(bool isAuthorized, LoginType loginType, string did, bool isPGSLogin, string playerName, string playerId)
        {
            this.isAuthorized = isAuthorized;
            this.loginType = loginType;
            this.did = did;
            this.isPGSLogin = isPGSLogin;
            this.playerName = playerName;
            this.playerId = playerId;
        }

        /// <summary>
        /// Unlike the other fields, loginType arrives as a string and is mapped to the enum below.
        /// </summary>
        public AuthInitResult(JSONObject resJsonParam)
        {
            if (resJsonParam == null || resJsonParam.Count <= 0)
            {
                return;
            }

            resJsonParam.GetField(ref isAuthorized, "isAuthorized");

            // Starts empty so that, if the key is not read, the chain below falls through to
            // GUEST.
            string lt = string.Empty;
            resJsonParam.GetField(ref lt, "loginType");

            // Matching is case-insensitive because both sides are compared in upper case: "auto"
            // and "Auto" both give AUTO, while any unlisted value gives GUEST.
            if ("ACCOUNT".Equals(lt.ToUpper()))
            {
                this.loginType = LoginType.ACCOUNT;
            }
            else if ("AUTO".Equals(lt.ToUpper()))
            {
                this.loginType = LoginType.AUTO;
            }
            else if ("SELECT".Equals(lt.ToUpper()))
            {
                this.loginType = LoginType.SELECT;
            }
            else
            {
                this.loginType = LoginType.GUEST;
            }

            resJsonParam.GetField(ref did, "did");

            resJsonParam.GetField(ref isPGSLogin, "isPGSLogin");
            resJsonParam.GetField(ref playerName, "playerName");
            resJsonParam.GetField(ref playerId, "playerId");
        }

        /// <summary>
        /// The bools are appended in their default formatting ("True" or "False") and the enum by
        /// its name.
        /// </summary>
        public string toString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            builder.Append("AuthInitResult {");
            builder.Append("isAuthorized = ");
            builder.Append(isAuthorized);
            builder.Append(", loginType = ");
            builder.Append(loginType.ToString());
            builder.Append(", did = ");
            builder.Append(did);
            builder.Append(", isPGSLogin = ");
            builder.Append(isPGSLogin);
            builder.Append(", playerName = ");
            builder.Append(playerName);
            builder.Append(", playerId = ");
            builder.Append(playerId);
            builder.Append(" }\n");

            return builder.ToString();
        }
    }
}
