/// <summary>
/// Enums for quests, rewards, notification badges, popup answers and where a user currently is.
/// </summary>
public enum eQuestCategory : int
{
	None = 0,
	Battle = 1,
	Growth = 2,
	Ready = 3,
	Social = 4,
	Currency = 5,
	/// <summary>
	/// All is 99, outside the 1 to 5 range of the real categories.
	/// </summary>
	All = 99,
}

public enum eQuestType : int
{
	Guide = 1,
	Daily_Fixed = 2,
	Daily_Random = 3,
	Archieve = 4,
	Event = 5,
	Archieve_Daily = 6,
	Archieve_Weekly = 7,
}

public enum eRewardType : int
{
	SkillAndItem = 1,
    HeroSoul = 2,
}

public enum eNotifyType : int
{
	None			= 0,
	ItemShop		= 1,
	Friend			= 2,
	HeroCollection	= 3,
	Clan			= 4,
	Temple			= 5,
	Mail			= 6,
	CurrentMission	= 7,
	Event			= 8,
	AchieveQuest	= 9,
	Craft			= 10,
	Train			= 11,
	HiveNewsOrNotice= 12,
	Arena			= 13,
	challenge		= 14,
	Inven			= 15,
}

public enum ePopUpAskResult : int
{
	Cancel = 0,
	BuyTime = 1,
	BuyUseSoulTime = 2, //홈에서의 무료 소울타임.
	BuyStone = 3,
	OK = 4,
	Yes = 5, //   항복에서의 예 아니오 선택.
}

public enum eUserState : int
{
    /// <summary>
    /// None of these values is set explicitly, so they count up from 0: off_line is 0 and single is
    /// 4.
    /// </summary>
    off_line,
	lobby,
	arena,
	battle,
	single,
}
