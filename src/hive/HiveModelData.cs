/*
 * Plain data models convert between the hive server's JSON and typed C# objects, and each has a
 * toString that builds a readable dump with StringBuilder. Incoming types (ProfileHive,
 * ProfileFacebook, ProfileGooglePlay, SocialBadge, RemotePush) take a JSONObject in their
 * constructor. Outgoing types (FacebookMessage, FacebookPostContents, MessageContent, RemotePush,
 * SocialBadge) build one with toJson or TOJSON. ResultAPI carries the outcome of an API call and
 * maps any integer code that is not a member of ErrorCode to UNKNOWN. The types share no state,
 * and each call works only on the instance it is made on.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace hive
{
    // 사용자 기본 정보
    public class ProfileHive
    {
        public string vid;
        public string uid;
        public string identifier;
        public string userName;
        public string facebookId;
        public string googleplusId;
        public string profileImageUrl;
        public string country;
        public string comment;
        public bool cached;
        public bool testAccount;
        public string email;
        public string birthday;
        public string gender;
        public bool gameFriend;
        public string assnet;
        public HiveRelationRoute relationRoute;

        public ProfileHive()
        {
        }

        /// <summary>
        /// Each field is filled from the JSON key of the same name. relationRoute has no matching
        /// GetField call and is left as it is.
        /// </summary>
        public ProfileHive(JSONObject resJsonParam)
        {
            // 서버로부터 받아온 JSON 객체 확인
            if (resJsonParam == null || resJsonParam.Count <= 0)
            {
                // A null or empty object returns here before any read, so every field keeps its
                // default: null strings and false flags.
                return;
            }

            resJsonParam.GetField(ref this.vid, "vid");
            resJsonParam.GetField(ref this.uid, "uid");
            resJsonParam.GetField(ref this.identifier, "identifier");
            resJsonParam.GetField(ref this.userName, "userName");
            resJsonParam.GetField(ref this.facebookId, "facebookId");
            resJsonParam.GetField(ref this.googleplusId, "googleplusId");
            resJsonParam.GetField(ref this.profileImageUrl, "profileImageUrl");
            resJsonParam.GetField(ref this.country, "country");
            resJsonParam.GetField(ref this.comment, "comment");
            // The bool flags cached, testAccount and gameFriend use the bool overload of GetField,
            // and the other fields use the string overload.
            resJsonParam.GetField(ref this.cached, "cached");
            resJsonParam.GetField(ref this.testAccount, "testAccount");
            resJsonParam.GetField(ref this.email, "email");
            resJsonParam.GetField(ref this.birthday, "birthday");
            resJsonParam.GetField(ref this.gender, "gender");
            resJsonParam.GetField(ref this.gameFriend, "gameFriend");
            resJsonParam.GetField(ref this.assnet, "assnet");
        }

        /// <summary>
        /// Builds a single line of " name = value" pairs ending in a newline. A null string field
        /// is appended as nothing, and a bool is appended as True or False.
        /// </summary>
        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("ProfileHive {");
            strBuilder.Append(" vid = ");
            strBuilder.Append(this.vid);
            strBuilder.Append(", uid = ");
            strBuilder.Append(this.uid);
            strBuilder.Append(", identifier = ");
            strBuilder.Append(this.identifier);
            strBuilder.Append(", userName = ");
            strBuilder.Append(this.userName);
            strBuilder.Append(", facebookId = ");
            strBuilder.Append(this.facebookId);
            strBuilder.Append(", googleplusId = ");
            strBuilder.Append(this.googleplusId);
            strBuilder.Append(", profileImageUrl = ");
            strBuilder.Append(this.profileImageUrl);
            strBuilder.Append(", country = ");
            strBuilder.Append(this.country);
            strBuilder.Append(", comment = ");
            strBuilder.Append(this.comment);
            strBuilder.Append(", cached = ");
            strBuilder.Append(this.cached);
            strBuilder.Append(", testAccount = ");
            strBuilder.Append(this.testAccount);
            strBuilder.Append(", email = ");
            strBuilder.Append(this.email);
            strBuilder.Append(", birthday = ");
            strBuilder.Append(this.birthday);
            strBuilder.Append(", gender = ");
            strBuilder.Append(this.gender);
            strBuilder.Append(", gameFriend = ");
            strBuilder.Append(this.gameFriend);
            strBuilder.Append(", assnet = ");
            strBuilder.Append(this.assnet);
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }

    // 푸시(슬로우) 설정
    public class RemotePush
    {
        /// <summary>
        /// Both flags travel under their own names in both directions, so TOJSON and the JSON
        /// constructor use the same keys.
        /// </summary>
        public bool isAgreeNotice;
        public bool isAgreeNight;

        public RemotePush() { }

        /// <summary>
        /// Sets both flags directly, for a settings object the caller builds before converting it
        /// with TOJSON.
        /// </summary>
        public RemotePush(bool isAgreeNotice, bool isAgreeNight)
        {
            this.isAgreeNotice = isAgreeNotice;
            this.isAgreeNight = isAgreeNight;
        }

        /// <summary>
        /// A null or empty object leaves both flags false, which the parameterless constructor also
        /// produces.
        /// </summary>
        public RemotePush(JSONObject resJsonParam)
        {
            // 서버로부터 받아온 JSON 객체 확인
            if (resJsonParam == null || resJsonParam.Count <= 0)
            {
                return;
            }

            resJsonParam.GetField(ref this.isAgreeNotice, "isAgreeNotice");
            resJsonParam.GetField(ref this.isAgreeNight, "isAgreeNight");
        }

        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("RemotePush {");
            strBuilder.Append("isAgreeNotice = ");
            strBuilder.Append(this.isAgreeNotice);
            strBuilder.Append(", isAgreeNight = ");
            strBuilder.Append(this.isAgreeNight);
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }

        /// <summary>
        /// Writes exactly the two keys that the JSON constructor reads, so passing the output back
        /// through RemotePush(JSONObject) gives the same two flag values.
        /// </summary>
        public JSONObject TOJSON()
        {
            JSONObject json = new JSONObject();

            json.AddField("isAgreeNotice", this.isAgreeNotice);
            json.AddField("isAgreeNight", this.isAgreeNight);

            return json;
        }
    }

    //API 결과 구조
    public class ResultAPI
    {
        // 결과 코드 : result
        public enum ErrorCode
        {
            // API 호출의 결과가 성공인 경우
            SUCCESS = 0,

            // 구매한 아이템을 소모할 수 없어 지급이 실패하였다.
            NOT_OWNED = 10,

            // 아이템 지급 실패.. 나중에 다시 시도 해 주세요.
            ITEM_DELIVERY_DELAYED = 11,

            // 회원 존재 안함.. 우선 허브 유저로 로그인 후 가입 처리 해야 합니다.
            AUTHORIZED = 20,

            // API 호출시 파라메터가 null이거나 누락된 경우
            INVALID_PARAM = -1,

            // API가 지원하지 않는 경우
            NOT_SUPPORTED = -2,

            // 이미 진행중이거나 결과가 반환된 후에 다시 호출한 경우
            // ex)로그인시 요청을 2번 보낸 경우
            IN_PROGRESS = -3,

            // API호출에 대한 응답이 일정한 시간동안 수신되지 않은 경우
            // ex)홈서버가 응답을 보내지 않는 경우
            TIMEOUT = -4,

            // API로 전송한 Data를 네트워크로 전송할 수 없는 경우(미연결)
            NETWORK = -5,

            // 사용자에 의한 취소
            CANCELED = -6,

            // 초기화 필요
            NEED_INITIALIZE = -7,

            // 응답에 실패한 경우
            RESPONSE_FAIL = -8,

            // session 정보가 손상된 경우
            INVALID_SESSION = -9,

            // 호환성 문제로 복구가 필요한 경우 (ex.회원 DB 정보와 불일치 등)
            NEED_RESTORE = -10,

            //현재 사용자가 다른 유저로 플레이 한 이력이 있는지.
            CONFLICT_PLAYER = -11,

            BLACKLIST = -12,

            // 개발자 실수
            DEVELOPER_ERROR = -13,

            //프로모션 코드가 중복될경우
            DUPLICATED_PROMOTION_CODE = -14,

            UNKNOWN = -99
        }

        /// <summary>
        /// A new ResultAPI() leaves this at 0, which is SUCCESS. Together with the "SUCCESS"
        /// message default, the parameterless instance therefore reports isSuccess true.
        /// </summary>
        public ErrorCode errorCode;
        /// <summary>
        /// This initial value lasts only when no constructor replaces it. The two code-and-message
        /// constructors assign errorMessage even when the argument passed is null.
        /// </summary>
        public string errorMessage = "SUCCESS";
        /// <summary>
        /// This is filled only by the JSON constructor. The other constructors leave it at 0, which
        /// toString treats as absent.
        /// </summary>
        public long latencyMs;

        public ResultAPI() {}

        /// <summary>
        /// Used when the code arrives as a raw int. For example, -4 is declared and becomes
        /// TIMEOUT, while 5 is not declared and becomes UNKNOWN.
        /// </summary>
        public ResultAPI(int errorCode, string errorMessage)
        {
            // Enum.IsDefined with an int checks for an exact declared value, so the gaps between
            // codes fail this test, for example 1 to 9, 12 to 19 and -15 to -98.
            if (Enum.IsDefined(typeof(ErrorCode), errorCode))
            {
                this.errorCode = (ResultAPI.ErrorCode)errorCode;
            }else
            {
                this.errorCode = ResultAPI.ErrorCode.UNKNOWN;
            }
            this.errorMessage = errorMessage;
        }
        
        /// <summary>
        /// No range check is made here, so a value cast to ErrorCode by the caller is stored as
        /// given.
        /// </summary>
        public ResultAPI(ErrorCode errorCode, string errorMessage)
		{
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }

        /// <summary>
        /// This constructor has no null or empty guard, unlike the others in this file, so
        /// resJsonParam must not be null.
        /// </summary>
        public ResultAPI(JSONObject resJsonParam)
        {
            // 서버로부터 받아온 JSON 객체 확인
            int errorCode = 0;
            // errorCode starts at 0 (SUCCESS), so a value that GetField leaves unset here maps to
            // SUCCESS.
            resJsonParam.GetField(ref errorCode, "errorCode");

            // This applies the same rule as the int constructor: undeclared numbers fall back to
            // UNKNOWN instead of being cast blindly.
            if(Enum.IsDefined(typeof(ErrorCode), errorCode)){
                this.errorCode = (ErrorCode)errorCode;
            }else{
                this.errorCode = ResultAPI.ErrorCode.UNKNOWN;
            }

            // If GetField does not assign errorMessage, it keeps the "SUCCESS" field default even
            // when the code is a failure.
            resJsonParam.GetField(ref this.errorMessage, "errorMessage");
            resJsonParam.GetField(ref this.latencyMs, "latencyMs");
        }

        /// <summary>
        /// Only SUCCESS (0) counts as success, so the positive codes NOT_OWNED (10),
        /// ITEM_DELIVERY_DELAYED (11) and AUTHORIZED (20) are failures here too.
        /// </summary>
        public bool isSuccess()
        {
            return this.errorCode == ErrorCode.SUCCESS;
        }

        /// <summary>
        /// The code is appended by its enum name, for example "ResultAPI { code = TIMEOUT, msg =
        /// ... }".
        /// </summary>
        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("ResultAPI { code = ");
            strBuilder.Append(this.errorCode);
            strBuilder.Append(", msg = ");
            strBuilder.Append(this.errorMessage);

            // Latency is shown only when it is nonzero, so results built without JSON never print
            // it.
            if(this.latencyMs != 0)
            {
                strBuilder.Append(", latencyMs = ");
                strBuilder.Append(this.latencyMs);
            }

            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }

    /// <summary>
    /// This holds a Facebook profile. It can be filled field by field through the eight-argument
    /// constructor or read from JSON with the keys named like its fields.
    /// </summary>
    public class ProfileFacebook
    {
        public string uid;
        public string email;
        public string gender;
        public string language;
        public string country;
        public string username;
        public string bio;
        public string profileImageUrl;

        public ProfileFacebook()
        {
        }

        /// <summary>
        /// Arguments are taken in declaration order with no checks, so any of them may be null.
        /// </summary>
        public ProfileFacebook(string uid, string email, string gender, string language, string country, string username, string bio, string profileImageUrl)
        {
            this.uid = uid;
            this.email = email;
            this.gender = gender;
            this.language = language;
            this.country = country;
            this.username = username;
            this.bio = bio;
            this.profileImageUrl = profileImageUrl;
        }

        /// <summary>
        /// A null or empty object returns before any read, leaving every string null.
        /// </summary>
        public ProfileFacebook(JSONObject resJsonParam)
        {
            // 서버로부터 받아온 JSON 객체 확인
            if (resJsonParam == null || resJsonParam.Count <= 0)
            {
                return;
            }

            resJsonParam.GetField(ref this.uid, "uid");
            resJsonParam.GetField(ref this.email, "email");
            resJsonParam.GetField(ref this.gender, "gender");
            resJsonParam.GetField(ref this.language, "language");
            resJsonParam.GetField(ref this.country, "country");
            resJsonParam.GetField(ref this.username, "username");
            resJsonParam.GetField(ref this.bio, "bio");
            resJsonParam.GetField(ref this.profileImageUrl, "profileImageUrl");
        }

        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("ProfileFacebook {");
            strBuilder.Append("uid = ");
            strBuilder.Append(this.uid);
            strBuilder.Append(", email = ");
            strBuilder.Append(this.email);
            strBuilder.Append(", gender = ");
            strBuilder.Append(this.gender);
            strBuilder.Append(", language = ");
            strBuilder.Append(this.language);
            strBuilder.Append(", country = ");
            strBuilder.Append(this.country);
            strBuilder.Append(", username = ");
            strBuilder.Append(this.username);
            strBuilder.Append(", bio = ");
            strBuilder.Append(this.bio);
            strBuilder.Append(", profileImageUrl = ");
            strBuilder.Append(this.profileImageUrl);
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }

    /// <summary>
    /// This is an outgoing request. It is only ever turned into JSON and never read from it.
    /// </summary>
    public class FacebookMessage
    {
        public List<string> recipients;
        public string dialogTitle;
        public string message;
        public string data;

        public FacebookMessage()
        {
        }

        public FacebookMessage(List<string> recipients, string dialogTitle, string message, string data)
        {
            this.recipients = recipients;
            this.dialogTitle = dialogTitle;
            this.message = message;
            this.data = data;
        }

        /// <summary>
        /// recipients must be non-null, because the foreach would throw on a null list. An empty
        /// list still produces a "recipients" entry with nothing in it.
        /// </summary>
        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();
            JSONObject jsonRecipients = new JSONObject();
            // Recipients go into a separate JSONObject in list order, which is then nested under
            // the "recipients" key.
            foreach (string recipient in this.recipients)
            {
                jsonRecipients.Add(recipient);
            }
            json.AddField("recipients", jsonRecipients);
            json.AddField("dialogTitle", this.dialogTitle);
            json.AddField("message", this.message);
            json.AddField("data", this.data);

            return json;
        }

        /// <summary>
        /// Unlike toJson, this method tolerates a null recipients list, since appending null adds
        /// nothing.
        /// </summary>
        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("FacebookMessage { recipients = ");
            // Appending a List<string> uses its default object ToString, which gives the type name
            // rather than the recipient values.
            strBuilder.Append(this.recipients);
            strBuilder.Append(", dialogTitle = ");
            strBuilder.Append(this.dialogTitle);
            strBuilder.Append(", message = ");
            strBuilder.Append(this.message);
            strBuilder.Append(", data = ");
            strBuilder.Append(this.data);
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }

    /// <summary>
    /// This is outgoing only: the four strings are copied into JSON by toJson, and nothing in it
    /// reads JSON back.
    /// </summary>
    public class FacebookPostContents
    {
        public string title;
        public string contentDescription;
        public string contentURL;
        public string imageURL;

        public FacebookPostContents()
        {
        }

        public FacebookPostContents(string title, string contentDescription, string contentURL, string imageURL)
        {
            this.title = title;
            this.contentDescription = contentDescription;
            this.contentURL = contentURL;
            this.imageURL = imageURL;
        }

        /// <summary>
        /// The keys match the field names exactly, and null fields are still passed to AddField.
        /// </summary>
        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();

            json.AddField("title", this.title);
            json.AddField("contentDescription", this.contentDescription);
            json.AddField("contentURL", this.contentURL);
            json.AddField("imageURL", this.imageURL);

            return json;
        }

        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("FacebookPostContents { title = ");
            strBuilder.Append(this.title);
            strBuilder.Append(", contentDescription = ");
            strBuilder.Append(this.contentDescription);
            strBuilder.Append(", contentURL = ");
            strBuilder.Append(this.contentURL);
            strBuilder.Append(", imageURL = ");
            strBuilder.Append(this.imageURL);
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }

    /// <summary>
    /// This is filled from the two JSON keys playerId and playerName, or set directly through the
    /// two-argument constructor.
    /// </summary>
    public class ProfileGooglePlay
    {
        public string playerId;
        public string playerName;

        public ProfileGooglePlay()
        {
        }

        public ProfileGooglePlay(string playerId, string playerName)
        {
            this.playerId = playerId;
            this.playerName = playerName;
        }

        /// <summary>
        /// A null or empty object leaves playerId and playerName null.
        /// </summary>
        public ProfileGooglePlay(JSONObject resJsonParam)
        {
            // 서버로부터 받아온 JSON 객체 확인
            if (resJsonParam == null || resJsonParam.Count <= 0)
            {
                return;
            }

            resJsonParam.GetField(ref this.playerId, "playerId");
            resJsonParam.GetField(ref this.playerName, "playerName");
        }

        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();

            // The dump is labelled ProfileGoogle rather than with the class name.
            strBuilder.Append("ProfileGoogle {");
            strBuilder.Append("playerId = ");
            strBuilder.Append(this.playerId);
            strBuilder.Append(", playerName = ");
            strBuilder.Append(this.playerName);
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }

    // Message
    public class MessageContent
    {
        public string vid; // 유저 vid (수신인)
        public string uid; // 유저 uid (수신인)
        public string message; // 쪽지 본문
        public string imageUrl; // 이미지 URL
        public string thumbnailUrl; // 썸네일 URL
        /// <summary>
        /// This flag is passed through toJson under the key "usePush" and is used nowhere else in
        /// this file.
        /// </summary>
        public bool usePush;

        public MessageContent() { }

        public MessageContent(string vid, string uid, string message, string imageUrl, string thumbnailUrl, bool usePush)
        {
            this.vid = vid;
            this.uid = uid;
            this.message = message;
            this.imageUrl = imageUrl;
            this.thumbnailUrl = thumbnailUrl;
            this.usePush = usePush;
        }

        /// <summary>
        /// This writes all six fields under keys that match their names, with usePush as a bool and
        /// the others as strings.
        /// </summary>
        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();

            json.AddField("vid", this.vid);
            json.AddField("uid", this.uid);
            json.AddField("message", this.message);
            json.AddField("imageUrl", this.imageUrl);
            json.AddField("thumbnailUrl", this.thumbnailUrl);
            json.AddField("usePush", this.usePush);

            return json;
        }

        /// <summary>
        /// The braces of the toJson output end up nested inside the outer "MessageContent {" and "
        /// }" text.
        /// </summary>
        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("MessageContent {");
            strBuilder.Append(toJson().ToString());
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }

    // Message 인박스
    public class SocialBadge
    {
        // 뱃지 개수
        public int messageCount;

        public SocialBadge() { }

        /// <summary>
        /// A null or empty object leaves messageCount at 0.
        /// </summary>
        public SocialBadge(JSONObject resJsonParam)
        {
            // 서버로부터 받아온 JSON 객체 확인
            if (resJsonParam == null || resJsonParam.Count <= 0)
            {
                return;
            }

            resJsonParam.GetField(ref this.messageCount, "messageCount");
        }

        /// <summary>
        /// This writes the same "messageCount" key that the JSON constructor reads, so a count of 3
        /// comes back as 3 when passed through SocialBadge(JSONObject).
        /// </summary>
        public JSONObject toJson()
        {
            JSONObject json = new JSONObject();

            json.AddField("messageCount", this.messageCount);

            return json;
        }

        /// <summary>
        /// Like MessageContent, this reuses the toJson output, so the dump shows a nested JSON
        /// object inside "SocialBadge {".
        /// </summary>
        public string toString()
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("SocialBadge {");
            strBuilder.Append(toJson().ToString());
            strBuilder.Append(" }\n");

            return strBuilder.ToString();
        }
    }
}
