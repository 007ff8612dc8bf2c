/// <summary>
/// Ids into the string table. Several members share a value, such as NOTIFY_LOGIN_TEXT with
/// NOTIFY_LOGIN_SOULZSERVER, and INAPP_PROCESS_FAIL with INAPP_INIT_FAIL, so they show the same
/// text.
/// </summary>
public enum eStringID
{
    // 스텟
    HORNOR = 1000000014,
    DEFENSE = 1000000015,
    ATTACK = 1000000016,
    AGILITY = 1000000017,
    INTELLIGENCE = 1000000018,
	Legend = 1000000025,


    SoulItem = 1000015113,
	  // 메뉴 이름
    MenuShop = 1100001206,        // "상 점"
    MenuTrain = 1100001207,        // "병영훈련"
    MenuCraft = 1100001208,        // "무기제작"
					    
    MenuTemple = 1100001205,        // "나의 사원"

	// 유니온
	UNION_Eastern = 1000000101,	        // "학병연합군"		
	UNION_Western = 1000000102,	        // "전차군단"			
	UNION_Olympus = 1000000103,	        // "올림포스"			
	UNION_Fantasy = 1000000104,	        // "이세계"			
	UNION_Dark = 1000000105,          // "저주받은 자들"	

	// 초기화
	ASK_RESET_MARKET = 1000000213,	        // "%n1 %n2 남아 있습니다. 상점을 바로 초기화 하시겠습니까?"
	ASK_RESET_TEMPLE = 1000000214,	        // "%n1 %n2 남아 있습니다. 사원을 즉시 초기화 하시겠습니까?"
	ASK_RESET_ARENA = 1000000215,		// "%n1 %n2 남아 있습니다. 즉시 초기화 하시겠습니까?"

			// 훈련 슬롯.	
	TRAIN_SLOT_OPEN_MSG = 1200002001,	// 훈련슬롯 오픈 확인 메세지	
	CRAFT_SLOT_OPEN_MSG = 1200002002,	// 제작슬롯 오픈 확인 메세지	
				// 시간
	HOUR = 1000000044,		// "시간"
	MIN = 1000000045,		// "분"
	SEC = 1000000046,		// "초"
	DAY = 1000000047,		// "일"

	/// <summary>
	/// %n1% is the placeholder that takes the level number.
	/// </summary>
	Level_Arg0 = 1100000210,	        // "Lv. %n1%"

	NETWORK_UNSTABLE = 1200000003,
	NET_NEWLOGIN = 1200000009, //"새로운 디바이스에서 로그인
    UPGRADE_SKILL_SUCCESS_MSG = 1200001019,    //스킬 개조에 성공했습니다
    UPGRADE_ITEM_SUCCESS_MSG = 1200001020,     //장비 개조에 성공했습니다
    CHECK_UPDATED_INFO = 1200001021, // 갱신된 정보를 확인하는 중 입니다
    READING_DATA_FOR_GAME = 1200001022, // 게임을 진행하기 위한 데이터를 읽는 중 입니다
    CONNECT_TO_SOULZ_SERVER = 1200001023, // 솔즈 서버에 접속중입니다
    SUCCESS_LOGOUT = 1200001025, //"성공적으로 로그아웃 했습니다."
    SUCCESS_REGISTER = 1200001026, //"성공적으로 등록했습니다."
    SUCCESS_WITHDRAW = 1200001027, //"성공적으로 철회했습니다."
    SUCCESS_UPDATE_DECK = 1200001028, //"성공적으로 덱을 업데이트 했습니다."
    SUCCESS_DELETE_DECK = 1200001029, //"성공적으로 덱을 삭제했습니다."
    GAIN_SOUL_STONE = 1200001024, // 소울 스톤을 획득했습니다.
    WANT_TO_LOGOUT = 1200001030, // 로그아웃 하시겠습니까?
    COMMING_SOON = 1200001031, // 더욱 훌륭한 모습으로 준비가 완료되면 돌아옵니다. 기다려 주세요
    CAN_NOT_PROCEED_YET = 1200001032, // 아직 진행할 수 없습니다
    WANT_GUESTUSER_TO_HIVEUSER = 1200001033,
    CHANGED_HIVE_USER = 1200001034,
    NOTIFY_LOGIN_TEXT = 1200001035, //소울즈 로그인중...
    NOTIFY_LOGIN_SOULZSERVER = 1200001035,
    NOTIFY_LOGIN_REQ_HIVEUSERINFO = 1200001037,
    NOTIFY_USED_SOUL_TIME = 1200001038, // 성공적으로 소울 타임을 사용했습니다
    NOT_REPLYED_FROM_SERVER = 1200001039, //The server is not responding.
    CHEATED = 1200001040, //Cheating detected.
    EXIT_FORCE_TUTORIAL = 1200001041, //튜토리얼 진행을 중단하시겠습니까?
    ESCAPE_TUTORIAL = 1200001042, //남은 튜토리얼을 생략하시겠습니까? 현재 튜토리얼은 바로 수령할 수 있으며, 진행하지 않은 튜토리얼은 다른 곳에서 확인할 수 있습니다.
    TRY_BATTLE_RECONNECT = 1200001043, // 지난 전장으로 다시 돌아가고자 합니다.
    HIVE_INIT = 1200001045, // 하이브 서버를 초기화 하고 있습니다.
    HIVE_INIT_ERROR = 1200001044, // 하이브 서버 초기화 실패
    NEED_ASSETBUNDLE_PATCH_DOWNLOAD = 1200001046, // 오브젝트 파일을 받아야 합니다.
	
	CHECKING_FAIL_UPDATE_INFO = 1200001549,	//갱신된 정보를 확인하지 못하였습니다.

	INVITE_FRIEND_MSG = 1000013389,	//내 친구 초대하기...								
	ASK_INVITE_FRIEND_MSG = 1000013390,	//%n2님이 %n1님에게 보낸 친구 추가 요청을 수락하시겠습니까?							
	SUCCESS_INVITE_FRIEND = 1000013391,	//친구를 성공적으로 초대했습니다.								
				
	SAVED_INVITE_QR = 1200001542,	//갤러리에 QR코드가 저장되었습니다.								
	SAVED_INVITE_LINK = 1200001543,	//클립보드에 링크가 저장되었습니다.								
	HIVE_SNS_FRIENDS_FAIL = 1200001558, // HIVE_SNS_FRIENDS_FAIL
	HIVE_FRIEND_INVITE_SUCCESS = 1200001570, //소셜 친구 초대 성공
	HIVE_FRIEND_INVITE_FAIL = 1200001571,	//HIVE 친구 초대 실패

	NOT_ACTIVATED_CARD = 1200001545,	//아직 활성화 하지 않은 영웅입니다.								
	NOT_ENOUGH_PIECES = 1200001546,	//해당 영웅 활성화에 필요한 조각이 부족합니다.								
	ALREADY_MAX_LEVEL = 1200001547,	//이미 최대 단계의 영웅입니다. 확인 해주세요.								
	NOT_ENOUGH_CARD_TIER = 1200001548,	//승급에 필요한 영웅 카드 4회 소지를 충족하지 못하였습니다.								
	NOT_ENOUGH_ESSENCE = 1200001576,	//본질 조각이 충분하지 않습니다.								
	NOT_ENOUGH_USER_GRADE = 1000017103,	// 최대 훈련 가능한지 플레이어 레벨이 되지 않습니다.
	ALREADY_TRAINING = 1200001554,	//이미 훈련이 진행중인 슬롯입니다.								
	SORT_HERO_TIER = 1100000010,	//정렬		
	SORT_HERO_PICES = 1100000012,	//정렬		
	SORT_HERO_CLASS = 1100000011,	//정렬		
	NEED_CLIENT_EXE_PATCH = 1200001559,	//클라이언트 패치가 필요합니다.								
				
	OK = 1000000108,	//확인							
	YES = 1000000106, //예
	NO = 1000000107, //아니오

	RETRY_REQUEST = 1200001017,	//요청을 재시도 하시겠습니까?								
				
	APP_RESTART = 1200001562,	//정상적인 로그인이 되지 않았습니다								

	ACCOUNT_HIVE_GUEST = 1200003322,	//게스트 계정입니다.

	/// <summary>
	/// The sample shows the grouping used for a value such as 1234.
	/// </summary>
	CURRENCY_FORMAT = 1000015088,	//"1,234"

	THERE_IS_NO_CHANGABLE_SKILL = 1200003013,	//교체 가능한 스킬이 없습니다.
	LOGIN_FAIL = 1200000008,

	INAPP_TRY_RESTORE = 1200003012,
	INAPP_RESTORE_FAIL = 1200003009,
	INAPP_PROCESS_FAIL = 1200003010,
	INAPP_INIT_FAIL = 1200003010,
	INAPP_CHECK_YOUR_INAPP_SETTING = 1200001586,	//구입할 수 있는 아이템이 없습니다. In-App Purchase 활성화 여부 및 iTunes 계정 정보를 확인해 주세요.

	// ids not known: 0 gives an empty string
	CHECK_NETWORK_STATUS = 0,
	CONGRATULATIONS2 = 0,
	GOOD_PLAY = 0,
	IOS_DEVICE = 0,
	NEW_SKILL = 0,
	NEW_TIER = 0,
	NOTIFY_GIT_VERSION_DISCONTINUE = 0,
	STR_CHAPTER = 0,
	TRAIN_NOT_ENOUGH_USER_GRADE = 0,
	TR_WARNING_TUTORIAL_QUIT = 0,
	TutorialQuitGuide = 0,

	// 하이드용
	HACK_NOT_WORK_IN_EDITOR = 2000000000,
	HACK_NOT_EXIST_BATTLEROOM_AND_GOTOLOBBY = 2000000001,
}

/// <summary>
/// Which table an id is looked up in.
/// </summary>
public enum eStringTableType
{
	None = 0,
	StringTable = 1,
	Guide = 2,
}
