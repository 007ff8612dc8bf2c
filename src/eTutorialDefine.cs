/// <summary>
/// Kind of tutorial. Values start at 1, so a default 0 matches no member.
/// </summary>
public enum eTutorialType
{
	Challenge = 1,
	Lobby = 2,
}

/// <summary>
/// Step ids. DeckManagerGuide and DeckEditor share 1601, so casting 1601 back gives one name for
/// both and a switch cannot list both as separate cases.
/// </summary>
public enum eTutorialID : int
{
	LobbyNickname = 1001,
	LobbyGuideQuest = 2201,
	LobbyTrain = 5001,
	DeckManagerGuide = 1601,  
	TempleBuy = 4001,
	/// <summary>
	/// This id lies far outside the four-digit range of the other steps. Don't reuse its value.
	/// </summary>
	Muligun = 30008001,
	DeckEditor = 1601,
	ActivateHero = 1701,
	TierUp = 2601,
	EquipmentLevelUp = 2701,
}

/// <summary>
/// Each member is a single bit, so completed steps combine with | into one long and are tested with
/// &amp;. For example, INT_1 | INT_3 = 2 + 8 = 10.
/// </summary>
[System.FlagsAttribute]
public enum eTutorialSaveFlag : long
{
	/// <summary>
	/// The shifts use 1L so bits 31 and above stay positive in a long. 1 &lt;&lt; 31 as an int
	/// would be negative, and 1 &lt;&lt; 32 as an int wraps back to 1.
	/// </summary>
	INT_1		= (1L << 1),	//UI흐림, 닉네임 입력 중 기본 능력치 선택까지만 할 수 있음
	INT_2		= (1L << 2),	//UI흐림, 닉네임 입력 중 기본 능력치를 선택 완료 함. 최종 확인 모달 끄고 바로 다음 튜토리얼 시작. 
	INT_3		= (1L << 3),	//UI흐림, 닉네임 입력 완료
	INT_1001	= (1L << 4),	//UI흐림, 챌린지 시작후 말풍선 & 퀘스트 진행도 완료
	INT_2001	= (1L << 5),	//UI흐림, 덱관리가 열림
	INT_2002	= (1L << 6),	//UI흐림, 카드 관리에서 착용 설명 시작. 
	INT_3001	= (1L << 7),	//UI흐림, 덱 관리 닫힘, 퀘스트 강조 시작
	INT_4001	= (1L << 8),	//UI흐림, 상점 구매 튜토리얼

	/// <summary>
	/// Bit 9 is not assigned to any member. A new step can take a free bit but must not move an
	/// existing one, or saved masks would be read as the wrong steps.
	/// </summary>
	INT_5001	= (1L << 10),	//UI흐림, 훈련슬롯 설명 1번 슬롯 강조
	INT_5002	= (1L << 11),	//UI흐림, 각 훈련슬롯에 대한 설명(첫 훈련중 슬롯 강조)
	INT_5003	= (1L << 12),	//UI흐림, 세번째 훈련중 슬롯의 훈련 빠른 완료 소울 버튼 강조 후 클릭 마크
	INT_5004	= (1L << 13),	//UI흐림, 훈련 결과팝업 종료의 강조 후 클릭마크 
	INT_5010	= (1L << 14),	//UI흐림, 세번째 훈련 슬롯의 조각 강조  버프는 자동으로, 조각은 강화상태가 아니면 버프 안 걸림 설명. 
	INT_5020	= (1L << 15),	//UI흐림, 슬롯을 열려면 하위 슬롯이 열려있어야한다는 설명
	INT_6001	= (1L << 16),	//UI흐림, 기사단 가입 시작 - 버튼 한개만 클릭 가능
	INT_6010	= (1L << 17),	//UI흐림, 설명 끝난 후 클린 생성 버튼 강조
	INT_6020	= (1L << 18),	//UI흐림, 신규 기사단 설명 끝. 전투로넘어가며 마석 지급됨
	/// <summary>
	/// Bit 19 is not assigned to any member.
	/// </summary>
	INT_7001	= (1L << 20),	//UI흐림, 기사단 창 설명
	INT_8001	= (1L << 21),	//UI흐림, 아레나 첫 진입. 
	INT_9001	= (1L << 22),	//UI흐림, 랭킹확인.
	INT_1101	= (1L << 23),	//UI흐림, 제작 오픈 강조
	INT_1102	= (1L << 24),	//UI흐림, 3번째 제작 슬롯 오픈 강조. 특정 조건 달성시 오픈되는 슬롯
	INT_1201	= (1L << 25),	//UI흐림, 영웅 도감 강조, 재료개화 할 수 있는것 표식
	INT_1301	= (1L << 26),	//UI흐림, 이벤트 확인
	INT_1401	= (1L << 27),	//UI흐림, 친구 버튼 강조
	INT_1501	= (1L << 28),	//UI흐림, 수동 튜토 종료시 도전모드 이동 UI강조
	INT_1502	= (1L << 29),	//UI흐림, 수동 튜토 종료시 일반모드 이동 UI강조
	INT_1601	= (1L << 30),	//UI흐림, 일반 모드 출전로비 설명. 스킬 획득 설명. 스킬셋 설명
	/// <summary>
	/// 1L &lt;&lt; 31 = 2147483648. This value does not fit in an int, so the mask must stay a
	/// long.
	/// </summary>
	INT_1701	= (1L << 31),	//UI흐림, 도감에서 영웅 활성 설명
	INT_1801	= (1L << 32),	//UI흐림, 수동 튜토 종료시 퀘스트 강조
	INT_1901	= (1L << 33),	//UI흐림, 고용내용을 설명하기 위한 UI강조
	INT_2101	= (1L << 34),	//UI흐림, 훈련 카드 설명
	INT_2201	= (1L << 35),	//UI흐림, 퀘스트 마지막 튜토.
	INT_2301	= (1L << 36),	//UI흐림, 일반 모드 준비 대기 튜토
	INT_2401	= (1L << 37),	//UI흐림, 새로 우측 패널 가리기.
	INT_2402	= (1L << 38),	//UI흐림, 새 매치 발견 표시
	INT_2403	= (1L << 39),	//UI흐림, 출전로비 이동 하시겠습니까? 혼잡도 있을 때만 나옴.

	INT_10201	= (1L << 40),	//UI흐림, 전투. Hud 보이게 하기
	INT_10202	= (1L << 41),	//UI흐림, 전투. 턴 넘기기, 화면 전환 완료 이후 cam_01_block_start_&_setting1 에서 실행
	INT_10203	= (1L << 42),	//UI흐림, 전투. 내 차례
	INT_10204	= (1L << 43),	//UI흐림, 전투. 마법사 카드 위치 설명, 마법사 카드 키글로우 on 이후 cam_01_block_complete&move 에서 실행
	INT_10205	= (1L << 44),	//UI흐림, 전투. 삼각형 설명, 에너지 클리어 직후 cam_01_block_move&2_focus_start_&_setting1 에서 실행
	INT_10101	= (1L << 45),	//UI흐림, 전투. 이동가능 위치, 삼각형 설명이 취소선 on 이후 cam_01_block_move&2_focus_complete 에서 실행
	INT_10102	= (1L << 46),	//UI흐림, 전투. 소환(/이동경로)가능 위치 설명, 카드 키글로우, 배틀라인 off 이후 cam_02_block_move&3_start_&_setting2 에서 실행
	INT_10103	= (1L << 47),	//UI흐림, 전투. 병력의 종류 설명, 기사 카드 키글로우 on, 배치 영역 클리어 이후 cam_02_block_move&3_start_&_setting2 에서 실행
	INT_10104	= (1L << 48),	//UI흐림, 전투. 병력의 종류 설명 2, 유닛부대 카드 키글로우 on, 이전 설명 취소선 on 이후 cam_02_block_complete&move 에서 실행
	INT_2501	= (1L << 49),	//UI흐림, 전투. 영웅끼리 대결, 유닛부대 카드 키글로우 off, 기사 카드 기존으로
	INT_2601	= (1L << 50),	//UI흐림, 전투. 진형 튜토리얼
	INT_2701	= (1L << 51),	//UI흐림, 전투. 킵 튜토리얼
	INT_10105	= (1L << 52),	//UI흐림, 전투. 배치 페이즈 설명
	/// <summary>
	/// Bit 53 is the highest in use. A long has room for bits up to 62 before the sign bit.
	/// </summary>
	INT_10106	= (1L << 53),	//UI흐림, 전투. 전쟁 페이즈 설명
}

/// <summary>
/// Component kinds in a tutorial step. None = 0 is the default.
/// </summary>
public enum eTutorialComponentID : int
{
	None			= 0,
	Guide			= 2,
	NpcTip_101		= 101,
	NpcTip_102		= 102,
	SysTip			= 201,
	ImageGuide		= 202, 
	TutorialStart	= 203,
	TutorialChapter = 204,
	SmallTips		= 205,
}

/// <summary>
/// Places where a tutorial may start. None = 0 means no place is set.
/// </summary>
public enum eTutorialActivateLocation : int
{
	None = 0,
	Lobby = 1,	//클라이언트 로비 입구
	LobbyChallenge_SingleMode = 2,
	LobbyChallenge_BattleMode = 3,
	LobbyDeckPanel_OpenTypeBattle = 4,
	LobbyDeckPanel_OpenTypeDeck = 5,
	LobbyDeckPanel_DeckEditClick = 6,
	LobbyHeroCollection = 7,
	LobbyQuestPanel = 8,
	LobbyCraftPanel = 9,
	LobbyCraftPanelCraftOpenSuccess = 10,
	LobbyArenaPanel = 11,
	LobbyArenaDeckPanel = 12,
	LobbyTrainPanel = 13,
	LobbyTrainPanelTrainResult = 14,
	LobbyMarketPanel = 15,
	LobbyTemplePanel = 16,
	LobbyStartModeSelect = 17,
	LobbyClanPanel = 18,
	LobbyClanPanelFound = 19,
	LobbyClanPanelJoin = 20,
	LobbyFriendPanel_AddFriend = 21,
	LobbyRankPannel = 22,
	LobbyTrainResultTierUp = 23,
	LobbyEquipmentLevelUp = 24,
	LobbyEventPanel_GuideMission = 25,
}
/// <summary>
/// TutorialEnd is -1, below every check kind, so it cannot clash with them.
/// </summary>
public enum eTutorialSkipType : int
{
	TutorialEnd = -1,
	Check_SkipTimer = 0,
	Check_ClickTooltip = 1,
	Check_Command = 2,
	OnTouch = Check_ClickTooltip,	// a tooltip click plays the next clip
}

/// <summary>
/// How an image guide is shown. None = 0 shows nothing.
/// </summary>
public enum eTutorialImgGuideType : int
{
	None				= 0,
	Image				= 1,
	CreatePrefab_UI		= 2,
	CreatePrefab_World	= 3,
	ChapterUI	= 4,
}

// 튜토리얼 스크립트 커맨드..
public enum eTutorialScriptCommand : int
{
	/// <summary>
	/// The members after None have implicit values counting up from 1. Inserting a member in the
	/// middle shifts every later value.
	/// </summary>
	None = 0,
	UITutorialMulligan,
	UIBattleVictory,
	ConnectSingle,
	PlayBattleWinEffect,
	InitBattleCameraTransform,
	ShowBattleHud,
	ShowUI,
	UILobbyBottomPanel_RegularQuest_Expand,	//Lobby.LobbyBottomPanel.RegularQuest.Expand();
	ManagedRefresh,	//Lobby.LobbyBottomPanel.ManagedRefresh();
	/// <summary>
	/// The positions are read from the component's UserTag as a comma list, for example
	/// pos1,pos2,pos3.
	/// </summary>
	HeroListRelocation, //컴포넌트에 있는 값으로 UIHeroListModal의 위치를 재조정한다. Value = UserTag = pos1,pos2,pos3
	/// <summary>
	/// The tab is chosen by a union string id read from UserTag.
	/// </summary>
	HeroListChangeTab, //컴포넌트에 있는 값으로 UIHeroListColloection의 탭 버튼을 강제클릭한다 Value = UserTag = UnionStringId
	ManagedRefresh_Enable,
	WaitSaveTutorialStep,
	Relocation_ItemSelect,
	BattlenetController_DeSelect,
}

public enum eTutorialNpcTooltipType : int
{
	None = 0,
	Default,
	Win,
	Lose,
}

/// <summary>
/// none = 0 also keeps any ON/OFF state that is already forced.
/// </summary>
public enum eTutorialTouchCommand : int
{
	none			= 0,		//작동 안 하거나, 작동 끝남 또는 계속 작동함. (계속 작동하고 있는 경우는 계속 강제 ON/OFF 유지)
	hand				= 1,		//손 아이콘 강제 ON
	tile				= 2,		//타일 클릭 링크 됨.
	button				= 3,		//일반 버튼
	/// <summary>
	/// The button still fires even while button blocks and WebManager RPC events would normally
	/// stop it.
	/// </summary>
	button_IgnoreActiveBlock_IgnoreWebEvent	= 4,	//버튼 블락 무시, WebManager의 RPC 이벤트 무시
}

public enum eTutorialTooltipType : int
{
	None = 0,
	SystemTooltip = 1,
	NpcTooltip = 2,
	SmallTip = 3,
}

/// <summary>
/// Corner where a tooltip is anchored. None = 0 means no corner.
/// </summary>
public enum eTutorialTooltipDir : int
{
	None = 0,
	BottomLeft = 1,
	TopLeft = 2,
	BottomRight = 3,
	TopRight = 4,
}

/// <summary>
/// Values start at 1, so a default 0 matches no position.
/// </summary>
public enum eTutorialResPos : int
{
	Top = 1,
	Center = 2,
	Bottom = 3,
}

/// <summary>
/// Implicit values count up from 0, with BuyAll = 0. Adding a member shifts every later value.
/// </summary>
public enum eTutBtnID_Arg2 : int
{
	BuyAll = 0,   
	BuyOne,
	BuyFree,
	DetailBuyFree,
	GotoQuest,
	Reward,
	Ready,
	OpenSlot,
 
	// 활성화.. 
	HeroActivate,
	// 친구 추가..
	AddFriendButton,
}

/// <summary>
/// Implicit values count up from 0, in declaration order. Insert new ids only at the end, or every
/// later id changes.
/// </summary>
public enum eTutBtnID_Arg0 : int
{
	// 하단, 퀘스트 펼치기..
	UILobbyBottomPanel_GuideQuestButton,
	// 퀘스트 선택
	UIQuestGrid,
	// 팝업내 확인.. ( 교범 퀘스트 획득 후 )
	UIPopUpAward_Ok,
	//시작하월드
	UILobbyZoneMenu_TutorialStartButton,	
	//난이도 선택..
	UIChallenge_Cell,  
	UIChallengePanel_Award_StartButton,
	UIPopup_CardInfo_HeroSlot_Skill_0, 
	UIPopup_CardInfo_HeroSlot_Skill_1, 
	UIPopup_CardInfo_HeroSlot_Skill_2,  
	UIPopup_CardInfo_HeroSlot_Item,
	UIPopup_CardInfo_HeroTrainStart,
	UIPopup_CardInfo_HeroSubTab_Item,
 
	// 슬롯 리스트에서 해당 언맥 탭 활성화.. ( 스위스, 특수카드.. )
	UIPopup_HeroList_Tap_Olympus,	//올림푸스
	UIPopup_HeroList_Tap_Western,	//전차
	UIPopup_HeroList_Tap_Eastern,	//학병
	UIPopup_HeroList_Tap_Fantasy,	//어나더
	UIPopup_HeroList_Tap_Dark,	//던전 디펜스
	UIPopup_HeroList_Collection_Cell,
	UIPopup_HeroList_Train_Cell,
	UIDeckPanel_Battle_Rank,		//전투 버튼
	UIDeckPanel_Deck_Editor,		//카드 버튼
	UIDeckPanel_DeckChangeButton,

	//덱 설정창.. 툴팁
	UIDeckEditor_DeckTab_Hero ,
	UIDeckEditor_DeckTab_Magic,
	UIDeckEditor_DeckTab_Unit ,

	// 카드 선택... 리스트
	UIDeckEditor_CellViewDeck,
	UIDeckEditor_CellViewCard,
  
	//수정 완료 선택..
	UIDeckEditor_UIDeck_ExchangeSelected_InsertButton,
 
	//덱 설정창.. 저장버튼..
	UIDeckEditor_SaveButton,

	// 제작툴팁
	UICraftPanel_Slot,

	// 훈련툴팁
	UITrainPanel_Slot_0_Ready,
	UITrainPanel_Slot_0_DuringTraining,
	UITrainResult_OK,

	// 훈련 나가기.
	UITrainPanel_Exit,
 
	//시장
	UIMarketPanel_MarketSelect_Grid,
	UIMarketPanel_Grid,

	//레벨전.................
	UIArenaPanel_DeckBuild,
	UIArenaDeckPanel_Start,
								   
	// 아이템 선택..개조 범위
	UIPopUp_ItemSelect_Cell,
	UIPopUp_ItemSelect_SelectedItemInfo,
								   
	// 아이템 개조.
	UIPopUp_ItemInfo_Upgrade,
 
	//구매창.. 구매버튼
	UIPopup_AskPanel_General_BuyButtonStone,
	UIPopup_AskPanel_General_BuyButtonTime,
	UIPopup_AskPanel_General_Ok,

	//도전 선택 팝업
	UIZoneMenu_Challenge,

	//사원..
	UITemplePanel_Exit,	// 나가기 버튼..	
	UITemplePanel_Slot ,	// 사원 슬롯(일반)
	UITemplePanel_Slot_Hiden, //사원.... 히어징 

	//신규 닉네임 입력..이후, 저사양, 추천 세팅..., 설명 
	UIPopUp_AskPanel_Nick_KeepButton,

	//기사단.. 가입 설명..
	UIClanPanel_ClanBoard_MessageButton,
	UIClanPanel_Tab_ClanInfo,
	UIClanPanel_Tab_ClanInfo_MembersButton,
	UIClanPanel_Tab_ClanBattle,
	UIClanPanel_Tab_ClanCard,
	UIClanPanel_ClanCard_Cell,
	UIPopUp_ClanMemberList_Cell,
	UIPopUp_ClanMemberList_CloseButton,

	//유저 정보 창
	UIPopUp_UserInfoNew_CloseButton, //닫기..

	//친구창.
	UIFriendPanel_Tab_AddFriend,
	UIFriendPanel_Tab_AddFriend_Cell,

	//랭킹 버튼
	UIRankPanel_Tab,

	//퀘스트
	UIPopUp_GuideQuest_GuideCell, //교범 획득 후.. 연결 보상 클릭

	//훈련 결과 팝업에서의 승급 UI
	UIPopUp_TrainResult_TierUp, 	

	//Battle Hud
	BattleHud_EndTurn,	//전투 턴 넘기기 버튼
	BattleHud_ResourceNum,	//전투 자원 수

	//Mulligun
	UITutorialMulligan_Slot,
	UITutorialMulligan_Confirm,
}
