/*
 * Defines the vocabulary shared by the client and its server calls, nested inside the partial Net
 * MonoBehaviour. It holds enums for join, friend, clan and rank states, and request paths built by
 * joining a "game/" or "auth/" prefix to a command name. It also holds plain data classes used as
 * request bodies (most derive from ReqBase) and reply bodies (most derive from AckBase). Two
 * classes carry behaviour. CardData has a sort comparer and a shallow copy, and UserData works out
 * a user's online state from battle_mode and alive_time measured against server time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Net : MonoBehaviour
{
	/// <summary>
	/// Values are implicit and start at zero, so None is what an unset field of this type holds.
	/// </summary>
	public enum eJoinStatus
	{
		None, JoinPending, Inviteing
	}

	/// <summary>
	/// Values are numbered implicitly from zero in declaration order, so inserting or reordering a
	/// member changes the number of every member after it.
	/// </summary>
	public enum ServerName
	{
		syvolin_multi, // 상용 
		torsaria,
		steam, // 로컬
		landatia,
		syvolin_nas, // 상용
		staging, // 스테이징
		master, // 마스터
		ios_qa, // IOS QA
	}
	
	/// <summary>
	/// Holds only constants, so the values are read as Net.StoreName.Google or Net.StoreName.Apple
	/// without creating an instance.
	/// </summary>
	public struct StoreName
	{
		public const string Google = "google";
		public const string Apple = "apple";
	}

	/// <summary>
	/// Codes are plain int constants rather than an enum, so they compare directly against int
	/// values without a cast.
	/// </summary>
	public static class ErrorCode
	{
		public const int NONE = 0;
		public const int SHOP_RESET_DATE_ERROR = 1;	// value not known
	}

	/// <summary>
	/// Values are explicit and not contiguous: 3 is skipped, and NONE and REFUSE are negative.
	/// Casting an int outside this set gives an unnamed value, not an error. UserData.status uses
	/// the same number, -2, as its unset default.
	/// </summary>
	public enum FriendRelationship
	{
		NONE = -2,
		REFUSE = -1,
		INVITE_YOU = 0,
		FRIEND = 1,
		DELETE = 2,
		INVITE_ME = 4
	}
	/// <summary>
	/// Numbering starts at 1, giving BANISHED 1, APPROVE 2, REFUSE_MEMBER 3, CHANGE_ROLE 4 and
	/// INVITE 5. Zero therefore has no name, and default(CLAN_CHANGE_INFO_TYPE) is an unnamed
	/// value.
	/// </summary>
	public enum CLAN_CHANGE_INFO_TYPE
	{
		BANISHED = 1,
		APPROVE,
		REFUSE_MEMBER,
		CHANGE_ROLE,
		INVITE,
	}

	/// <summary>
	/// Numbering runs from None 0 to OnReplay 6, so Max is 7, the count of the states declared
	/// before it.
	/// </summary>
	public enum FriendState
	{
		None = 0,
		OnLine,
		Offline,
		FriendRequestCancel,
		InBattle,
		InObserve,
		OnReplay,
		Max,
	}

	/// <summary>
	/// Only two values exist: -1 for none and 0 for the mmr ranking.
	/// </summary>
	public enum RankName
    {
		none = -1,		
		Rank_mmr = 0,
	}

	/// <summary>
	/// Each path is a compile-time constant made by concatenating a prefix and a suffix. The suffix
	/// casing varies (ping, Login, upgradeSkill), and the strings are case-sensitive, so a value
	/// cannot be inferred from its identifier and must be kept exactly as written.
	/// </summary>
	public struct NetPacketType
	{
		public const string Game = "game/";
		public const string Auth = "auth/";
		/// <summary>
		/// Worked value: Game + "ping" gives "game/ping".
		/// </summary>
		public const string Ping = Game + "ping";
		public const string SysMsg = Game + "sysmsg";
		public const string Login = Game + "Login";
		public const string SelectInfo = Game + "selectInfo";
		public const string LoginWithHive = Game + "LoginWithHive";
		public const string GetLastCID = Auth + "GetLastCID";
		public const string GetLastTranID = Auth + "GetLastTranID";

		public const string Logout = Auth + "Logout";
		public const string Register = Game + "Register";
		public const string Withdraw = Auth + "Withdraw";

		public const string GetCards = Auth + "GetCards";
		public const string GetDecks = Auth + "GetDecks";

		public const string UpdateDeck = Auth + "UpdateDeck";
		public const string UpdateShop = Auth + "UpdateShop";
		public const string DelDeck = Auth + "DelDeck";
		public const string ReqBattle = Auth + "ReqBattle";
		public const string BuyShopItem = Auth + "BuyShopItem";
		public const string upgradeSkill = Auth + "upgradeSkill";
		public const string upgradeItem = Auth + "upgradeItem";
		public const string changeNick = Auth + "changeNick";
		public const string changeEmoticon = Auth + "changeEmoticon";
		public const string CraftLevelUp = Auth + "CraftLevelUp";
		public const string CraftStart = Auth + "CraftStart";
		public const string CraftEnd = Auth + "CraftEnd";
		public const string ActivateHero = Auth + "ActivateHero";
		public const string InitArena = Auth + "InitArena";
		public const string SelectArenaCard = Auth + "SelectArenaCard";
		public const string SelectArenaPickMode = Auth + "SelectArenaPickMode";
		public const string BuySoulShop = Auth + "BuySoulShop";
		public const string OpenSoulShop = Auth + "OpenSoulShop";
		public const string GetLimitedItems = Auth + "GetLimitedItems";
		public const string PreCheckSoulShop = Auth + "PreCheckSoulShop";
		public const string Alive = Auth + "Alive";
		public const string UseSoulTime = Auth + "UseSoulTime"; 
		public const string AddDeck = Auth + "AddDeck";
		public const string ReqCraftStart = Auth + "ReqCraftStart";
		public const string ReqCraftEnd = Auth + "ReqCraftEnd";
		public const string ReqCraftOpen = Auth + "ReqCraftOpen";
		public const string ReqTrainOpen = Auth + "ReqTrainOpen";
		public const string ReqTrainStart = Auth + "ReqTrainStart";
		public const string ReqTrainEnd = Auth + "ReqTrainEnd";
		public const string ReqTierUp = Auth + "ReqTierUp";
		public const string ReqTierUpByAllTrain = Auth + "ReqTierUpByAllTrain";
		
		public const string ActivateSoulItem = Auth + "activateSoulItem";

		public const string ReplayRandomList = Auth + "replayRandomList";		
		public const string ReplayFreeBattleList = Auth + "replayFreeBattleList";
		public const string ReplayList = Auth + "replayList";
		public const string FriendReplayList = Auth + "friendReplayList";
		public const string ClanReplayList = Auth + "clanReplayList";
				

		/// <summary>
		/// Mail commands add a sub-segment, so MailReward is "auth/mailbox/reward".
		/// </summary>
		public const string MailReward = Auth + "mailbox/reward";
		public const string MailRewardAll = Auth + "mailbox/rewardAll";
		public const string MailList = Auth + "mailbox/getList";

		public const string GetUserInfosByUserGrade = Auth + "GetUserInfosByUserGrade";

		public const string useItem = Auth + "useItem";

		public const string UpdateQuestReq = Auth + "UpdateQuestReq";
		public const string RewardQuestReq = Auth + "RewardQuestReq";
		public const string RemoveQuestReq = Auth + "RemoveQuestReq";
		public const string AchieveRewardsReq = Auth + "achieveRewards";
		public const string BattleRewardsReq = Auth + "battleRewards";
		public const string ResetQuestReq = Auth + "ResetQuestReq";

		public const string GetRankList = Auth + "GetRankList";
		public const string GetRank = Auth + "GetRank";
		public const string GetRankTotalBackup = Auth + "GetRankTotalBackup";
		public const string GetRankTotal = Auth + "GetRankTotal";


		//추가
		public const string FindUser = Auth + "FindUser";
		public const string AddFriend = Auth + "AddFriend";
		public const string RequestFriendList = Auth + "RequestFriendList";
		public const string GetFriendList = Auth + "GetFriendList";
		public const string RefuseFriend = Auth + "RefuseFriend";
		public const string AcceptFriend = Auth + "AcceptFriend";
		public const string CancelFriend = Auth + "CancelFriend";
		public const string DeleteFriend = Auth + "DeleteFriend";
		public const string FreeBattle = Auth + "FreeBattle";
		public const string FreeBattleAck = Auth + "FreeBattleAck";
		public const string RefuseFreeBattle = Auth + "RefuseFreeBattle";
		public const string SelectDeckFreeBattle = Auth + "SelectDeckFreeBattle";
		public const string CancelFreeBattle = Auth + "CancelFreeBattle";		
		public const string GetRandomSoulStone = Auth + "GetRandomSoulStone";
		public const string GetFreeBox = Auth + "GetFreeBox";

		public const string GetUserInfo = Auth + "GetUserInfo";

		//클랜
		public const string ClanCreate = Auth + "clan/create";
		public const string ClanLeave = Auth + "clan/leave";
		public const string ClanJoin = Auth + "clan/join";
		public const string ClanInfo = Auth + "clan/info";
		public const string ClanEdit = Auth + "clan/edit";
		public const string ClanFind = Auth + "clan/find";
		public const string ClanRecommend = Auth + "clan/recommend";
		public const string ClanRankingList = Auth + "clan/rankingList";
		public const string ClanResetBasic = Auth + "clan/resetBasic";
		public const string ClanResetRequest = Auth + "clan/resetRequest";
		public const string ClanMember = Auth + "clan/member";
		public const string ClanChangeRole = Auth + "clan/changeRole";
		public const string ClanKick = Auth + "clan/kick";
		public const string ClanBoard = Auth + "clan/board";
		public const string ClanWrite = Auth + "clan/write";
		public const string ClanGetCards = Auth + "clan/getCards";
		public const string ClanCardDonation = Auth + "clan/cardDonation";
		/// <summary>
		/// This value has no slash after clan: it is "auth/clanChangeInfo", not a path under
		/// "auth/clan/".
		/// </summary>
		public const string ClanChangeInfo = Auth + "clanChangeInfo";
		public const string ClanPreMember = Auth + "clan/preMember";
		public const string ClanAcceptMember = Auth + "clan/acceptMember";
		public const string ClanRefuseMember = Auth + "clan/refuseMember";
		public const string ClanCancelPreMember = Auth + "clan/cancelPreMember";
		public const string ClanInvite = Auth + "clan/invite";
		public const string ClanCancelInvite = Auth + "clan/cancelInvite";
		public const string ClanAcceptInvite = Auth + "clan/acceptInvite";
		public const string ClanRefuseInvite = Auth + "clan/refuseInvite";

		/// <summary>
		/// The Cheat paths share the Auth prefix like the ordinary commands, and nothing in these
		/// constants separates them from the others.
		/// </summary>
		public const string CheatClearChallenge = Auth + "CheatClearChallenge";
		public const string CheatEndTrain = Auth + "CheatEndTrain";
		public const string CheatChangeTrain = Auth + "CheatChangeTrain";
		public const string CheatChangeBase = Auth + "CheatChangeBase";
		public const string CheatChangeSkill = Auth + "CheatChangeSkill";		
		public const string CheatChangeSkillLevel	= Auth + "CheatChangeSkillLevel";
        public const string CheatClearQuest = Auth + "CheatClearQuest";
        public const string CheatResetDailyQuest = Auth + "CheatResetDailyQuest";

		public const string ChangeSkill = Auth + "ChangeSkill";
		
		public const string RechargeSoulTime = Auth + "RechargeSoulTime";

		public const string SaveTutorialStep = Auth + "SaveTutorialStep";
		public const string ClearSingle = Auth + "clearSingle";
		public const string ClearBattleTutorial = Auth + "clearBattleTutorial";
		public const string SelectInitDeck = Auth + "selectInitDeck";
		public const string GiveUpLastBattle = Auth + "GiveUpLastBattle";

		public const string EventRewardLevel = Auth + "eventRewardLevel";

		public const string GmsSystemMsg = Auth + "gmsSystemMsg";		
		public const string AttendanceData = Auth + "attendanceData";
		public const string EventReturnReward = Auth + "eventReturnReward";		
		public const string GetReturnReward = Auth + "getReturnReward";
		public const string EventHottimeList = Auth + "eventHottimeList";
		public const string SelectUnionBuff = Auth + "selectUnionBuff";
		public const string UnionBuffLevelup = Auth + "unionBuffLevelup";
	}
	#region BaseProtocol

	#region request
	
	/// <summary>
	/// Reply that names the ranking it belongs to and lists ranking positions paired with user ids.
	/// </summary>
	public class GetRankTotalBackupAck : AckBase
	{
		public string rank_name;
		public List<GetRankTotalBackupData> backup_list;
	}

	public class GetRankTotalBackupData
    {
		public int ranking;
		public uint user_uid;
    }

	public class ChangeSkillReq : ReqBase
	{
		public ulong card_uid; // in
		public int skill_index; // 1~3
		public int skill_tid; // 2101030101
		public int use_medal; // in : out
	}

    /// <summary>
    /// Repeats card_uid, skill_index and skill_tid from ChangeSkillReq and adds the fields marked
    /// out.
    /// </summary>
    public class ChangeSkillAck : AckBase
	{
		public ulong card_uid; // in
		public int skill_index; // 1~3
		public int skill_tid; // 2101030101
		public int skill_level; // out
		public int use_count; // out
		public int old_skill_tid; // out
		public int gain_count; // out
		public int soul_medal; // out
	}

	/// <summary>
	/// Adds no fields to ReqBase.
	/// </summary>
	public class RechargeSoulTimeReq : ReqBase
	{

	}
    public class RechargeSoulTimeAck : AckBase
	{
		public int use_soul_stone;
		public int soul_stone;
		public int soul_time_base;
		public int soul_time_extra;
	}
	public class ClearChallengeSingleReq : ReqBase
	{
		public int single_tutorial_tid;
		public int play_time_sec;
		public int win_type;
	}
	/// <summary>
	/// Rewards come as three fixed slots rather than a list: card0 to card2 and award0_count to
	/// award2_count.
	/// </summary>
	public class ClearChallengeSingleAck : AckBase
	{
		public Dictionary<int, QuestData> update_quest;
		public List<SpecialItemData> new_special_items;

		public int soul_gold;
		public int soul_stone;
		public CardData card0;
		public CardData card1;
		public CardData card2;
		public int award0_count;
		public int award1_count;
		public int award2_count;

		public int add_exp;
		public int exp;
		
		public int single_tutorial_tid;
		public string tutorial_step;
	}
	/// <summary>
	/// Mirrors ClearChallengeSingleReq, with battle_tutorial_tid in place of single_tutorial_tid.
	/// </summary>
	public class ClearChallengeBattleReq : ReqBase
	{
		public int battle_tutorial_tid;
		public int play_time_sec;
		public int win_type;
	}
	/// <summary>
	/// Same reward layout as ClearChallengeSingleAck, with battle_tutorial_tid in place of
	/// single_tutorial_tid.
	/// </summary>
	public class ClearChallengeBattleAck : AckBase
	{
		public Dictionary<int, QuestData> update_quest;
		public List<SpecialItemData> new_special_items;
		public int soul_gold;
		public int soul_stone;
		public CardData card0;
		public CardData card1;
		public CardData card2;
		public int award0_count;
		public int award1_count;
		public int award2_count;
		public int add_exp;
		public int exp;

		public int battle_tutorial_tid;
		public string tutorial_step;

	}
	public class SelectInitDeckReq : ReqBase
	{
		public int select_deck;
	}
	/// <summary>
	/// decks is keyed by a ulong id, while add_cards is an unkeyed list.
	/// </summary>
	public class SelectInitDeckAck : AckBase
	{
		public List<CardData> add_cards;
		public Dictionary<ulong, DeckData> decks;
		public string tutorial_step;
	}

	/// <summary>
	/// Most int fields default to 0. The fields set just below are the exceptions, so a newly
	/// constructed card differs from all-zero data in those fields.
	/// </summary>
	[Serializable]
	public class CardData : ReqBase
	{
		public int gid;
		public UInt64 uid;
		public UInt64 origin_uid;
		public int tid;

		public int skill1_level;
		public int skill2_level;
		public int skill3_level;
		public int item_level;
		public int soul_item;
		public int piece_cnt;
		public int tier;
		public int training_cnt;
		public int base_id;
		public int use_cnt;

		public int moveTurn;
		public int attackTurn;

		public int soldier_tid;

		/// <summary>
		/// seq_num, the three skill tids, x, z and soldierCount start at -1, and team starts at 1,
		/// whenever a CardData is constructed.
		/// </summary>
		public int seq_num = -1;
		public int skill1_tid = -1;
		public int skill2_tid = -1;
		public int skill3_tid = -1;
		public int x = -1;
		public int z = -1;
		public int soldierCount = -1;
		public int team = 1;
				
		/// <summary>
		/// Starts as an empty list, so buffs is non-null right after construction. ShallowCopy
		/// shares this same list with the copy.
		/// </summary>
		public List<BattleNet.Buff> buffs = new List<BattleNet.Buff>();

		// Sort Function
		public static int Sorter(CardData _a, CardData _b)
		{
			// Comparison for List.Sort, ordering cards by gid (highest first), then category
			// (lowest first), then tie-breakers that depend on the category. Example: gid 2
			// against gid 5 returns 1, so the gid 5 card is placed first.
			if (_a.gid < _b.gid)
				return 1;
			else if (_a.gid > _b.gid)
				return -1;
			else
			{
				// Categories compare by their underlying enum values, so the declaration order of
				// CardCategory decides which category sorts ahead.
				CardCategory category_a = DefineValue.GetCardCategory(_a.tid);
				CardCategory category_b = DefineValue.GetCardCategory(_b.tid);
				if (category_a > category_b)
					return 1;
				else if (category_a < category_b)
					return -1;
				else
				{
					if (category_a == CardCategory.Hero)
					{
						// Table rows are read only when both cards are heroes of the same gid. The
						// result depends on both tids having a row in this map.
						TBL.DataTable.Card cardRowA = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[_a.tid];
						TBL.DataTable.Card cardRowB = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[_b.tid];
						if (cardRowA.HeroCategory > cardRowB.HeroCategory)
							return -1;
						else if (cardRowA.HeroCategory < cardRowB.HeroCategory)
							return 1;
						else
						{
							// Heroes with equal HeroCategory (higher sorts first) fall back to
							// training_cnt, highest first. Example: training_cnt 3 against 1
							// returns -1, so the first card comes first.
							if (_a.training_cnt > _b.training_cnt)
								return -1;
							else if (_a.training_cnt < _b.training_cnt)
								return 1;
							else
							{
								if (_a.tid > _b.tid)
									return -1;
								else if (_a.tid < _b.tid)
									return 1;
								else
									return 0;
							}
						}
					}
					else if (category_a == CardCategory.Magic)
					{
						// Magic cards order by tid alone, highest first. Equal tids return 0, and
						// List.Sort is not stable, so such cards may end up in either order.
						if (_a.tid > _b.tid)
							return -1;
						else if (_a.tid < _b.tid)
							return 1;
						else
							return 0;
					}
					else
					{
						// All other categories use the same rule as Magic: tid, highest first.
						if (_a.tid > _b.tid)
							return -1;
						else if (_a.tid < _b.tid)
							return 1;
						else
							return 0;
					}
				}
			}
		}

		// Shallow copy 
		public CardData ShallowCopy()
		{
			// MemberwiseClone copies every value field but shares reference fields. The copy and
			// the original therefore use the same buffs list, and adding a buff to one shows in
			// both.
			return (CardData)this.MemberwiseClone();
		}

	}

	[Serializable]
	public class ItemData
	{
		public int tid;
		public int cnt;
	}

	public class Emoticon
	{
		public int tid;
		public int slot1;
		public int slot2;
		public int slot3;
		public int slot4;
		public int slot5;
		public int slot6;
	}


	[Serializable]
	public class ShopData
	{
		public int tid;
		public int max_cnt;
		public int buy_cnt;
		public int card_tier;
	}

	[Serializable]
	public class QuestData
	{
		public int tid;
		public int type;
		public int cnt;
	}

	[Serializable]
	public class RankData
	{
		public int rank;
		public uint user_uid;
		public string nick_name;
		public int user_grade;
		public int ladder_grade;
		public int score;
	}

	/// <summary>
	/// Besides data, carries status helpers: GetState and IsOnline read battle_mode and alive_time,
	/// and HasStatusCode reads status.
	/// </summary>
	[Serializable]
	public class UserData
	{
		public string nick;
		public string tag;
		public uint user_uid;
		public int user_grade;
		public int exp;
		public int alive_time;
		public int last_login_at;

		[UnityEngine.SerializeField]
		public string battle_mode;
		public string battle_room_name;
		public int battle_team;
		public string clan_name;
		public int clan_uid;
		public int clan_role;
		public int clan_flag;

		public int mmr;
		public int mmr_max;
		public int select_emoticon;

		/// <summary>
		/// -2 is the unset marker that HasStatusCode tests for.
		/// </summary>
		public int status = -2;

		/// <summary>
		/// 유저의 접속상태 확인
		/// </summary>
		public eUserState GetState()
		{
			/// battle_mode 가 room_name_id에서 변경됨
			/// room_name_id = "lobby", "arena", "battle", "single"

			/// off_line
			if (IsOnline() == false)
				return eUserState.off_line;
			/// lobby
			if (string.Compare(battle_mode, "lobby", true) == 0)
				return eUserState.lobby;
			/// arena
			if (string.Compare(battle_mode, "arena", true) == 0)
				return eUserState.arena;
			/// battle 
			if (string.Compare(battle_mode, "battle", true) == 0)
				return eUserState.battle;
			/// single
			if (string.Compare(battle_mode, "single", true) == 0)
				return eUserState.single;

			// Reached when the user is online but battle_mode matches none of the four names. The
			// matching ignores case, so "Lobby" gives lobby, while "replay" falls through to
			// off_line.
			return eUserState.off_line;
		}

		/// <summary>
		/// 유저의 온라인 여부 확인
		/// </summary>
		/// <returns> true = online, false = off_line </returns>
		public bool IsOnline()
		{
			// A null or empty battle_mode means offline even when alive_time is recent. Otherwise
			// the user is online only while server time minus alive_time is strictly below
			// AliveTerm. Example: ServerTimeSeconds 1000 and alive_time 950 give 50, which is
			// online only if AliveTerm exceeds 50.
			if (string.IsNullOrEmpty(battle_mode))
				return false;
			if (SoulzData.ServerTimeSeconds - alive_time < TableUtil.Define.AliveTerm)
				return true;
			return false;
		}

		/// <summary>
		/// 유저를 듀얼에 초대할 수 있는 지에 대한 여부
		/// </summary>
		public bool CanInviteDual()
		{
			// Only the lobby state allows a dual invite. Any other state, or being offline,
			// returns false.
			if (IsOnline() == false)
				return false;
			var state = GetState();
			if ( state == eUserState.lobby)
				return true;

			return false;
		}

		/// <summary>
		/// 유저의 관전여부 선택여부 확인
		/// </summary>
		public bool CanObserving()
		{
			// Observing is allowed only while the user is in the arena or battle state.
			if (IsOnline() == false)
				return false;
			var state = GetState();
			if (state == eUserState.arena || state == eUserState.battle)
				return true;

			return false;
		}

        public bool HasStatusCode()
		{
			// True for every status except -2, including other negative values such as -1.
			return ! ( status == -2 );
		}

		public void SetData(UserData ud)
		{
			// Copies only a subset of fields. tag, user_uid, last_login_at and select_emoticon
			// keep their current values. A null ud throws NullReferenceException on this first
			// access.
			this.status = ud.status;
			this.nick = ud.nick;
			this.user_grade = ud.user_grade;
			this.exp = ud.exp;
			this.alive_time = ud.alive_time;
			this.battle_mode = ud.battle_mode;
			this.battle_room_name = ud.battle_room_name;
			this.battle_team = ud.battle_team;
			this.clan_name = ud.clan_name;
			this.clan_uid = ud.clan_uid;
			this.clan_role = ud.clan_role;
			this.clan_flag = ud.clan_flag;
			this.mmr = ud.mmr;
			this.mmr_max = ud.mmr_max;
		}
	}

	/// <summary>
	/// title and expire_time default to string.Empty, so they are non-null even when never
	/// assigned.
	/// </summary>
	[Serializable]
	public class MailData
    {
		public long mail_id;
		public int user_uid;
		
		public int mail_tid;
		public int mail_sub_type;
		public int item_tid;
		public int item_count;
		public string args;

		public string title = string.Empty;
		public string expire_time = string.Empty;		
    }

	//
	// 유저정보, 덱정보, 카드 정보 세 종류가 합쳐진 형태
	//
	[Serializable]
	public class FindUserInfo : UserData
	{
		public int hero_activate_count = 0;
		public int train_count = 0;
		public int craft_count = 0;

		public int season_battle_count;
		public int season_battle_win_count;
		public int battle_game_count;
		public int battle_win_count;
		public int arena_game_count;
		public int arena_win_count;
		public int arena_ticket_win;
		public int winning_streak;
		public int winning_streak_max;
		public int ladder_grade;

		public List<CardData> cards;
	}


	public class GetUserInfoReq : ReqBase
	{
		/// <summary>
		/// Same unsigned 32-bit type as UserData.user_uid, so a user id can be passed without
		/// conversion.
		/// </summary>
		public UInt32 friend_uid;
	}
	[Serializable]
	public class GetUserInfoAck : AckBase
	{
		public FindUserInfo user_info;
	}
	public class CheatAck : AckBase
	{
		public int challenge_id;
	}
	public class ClanResetAck : AckBase
	{
		public int clan_ticket_reset_time;
		public int clan_ticket;
		public int clan_donation_cnt;
		public int clan_card_reset_time;
		public int clan_card_donation;
	}
	/// <summary>
	/// Unlike most requests here, this one does not derive from ReqBase. local_time_offset_min is a
	/// count of minutes.
	/// </summary>
	public class LoginWithHiveReq
	{
		public string vid;
		public string uid;
		public string sessionkey;
		public string nick;
		public string login_type;
		public string email;
		public string device_model;
		public string device_name;
		public string os_version;
		public string market_name;
		public string version;
		public string language;
		public string did;
		public string country;
		public Int32 local_time_offset_min;
	}


	public class UseSoulTimeReq : ReqBase
	{
		public int use_type;
	}

	public class MailReq : ReqBase
	{		
		public long mail_id;		
	}

	/// <summary>
	/// Mails are keyed by int. The refresh flag travels alongside the dictionary in the same reply.
	/// </summary>
	public class MailAck : AckBase
	{
		public Dictionary<int, MailData> mails;
		public bool refresh;
	}

	public class RewardData
    {
		public int reward_type;
		public int tid;		
		public int reward_count;
		public int cnt;
		public int extra;
		public CardData card_info;
		/// <summary>
		/// Declaring the five-argument constructor removes the implicit parameterless one, so this
		/// empty constructor keeps new RewardData() available.
		/// </summary>
		public RewardData()
        {

        }
		/// <summary>
		/// extra is not a parameter here and stays 0 after this constructor.
		/// </summary>
		public RewardData(int _reward_type, int _tid, int _reward_count, int _cnt, CardData _card_info)
        {
			this.reward_type = _reward_type;
			this.tid = _tid;
			this.reward_count = _reward_count;
			this.cnt = _cnt;
			this.card_info = _card_info;
        }
    }

	/// <summary>
	/// Adds mail_id, so each reward can be tied back to the mail it came from.
	/// </summary>
	public class MailRewardData : RewardData
    {
		public long mail_id;
		
	}

	public class MailRewardAck : AckBase
    {
		public MailRewardData reward;
    }
	/// <summary>
	/// Carries a list of rewards, where MailRewardAck carries a single one.
	/// </summary>
	public class MailRewardAllAck : AckBase
    {
		public List<MailRewardData> rewards;
    }

	public class UseSoulTimeAck : AckBase
	{
		public int use_soul_time;
		public int result_reset_time;
		public int soul_time_base;
		public int soul_time_extra;
	}

	public class SelectInfoReq : ReqBase
	{		
		public string vid1;
		public string vid2;
	}

	/// <summary>
	/// Fields ending in 1 and 2 form two parallel sets of nick, grade and currencies, matching the
	/// vid1 and vid2 pair in SelectInfoReq.
	/// </summary>
	public class SelectInfoAck : AckBase
	{
		public int force_vid;

		public string user_nick1;
		public int user_grade1;
		public int soul_gold1;
		public int soul_stone1;

		public string user_nick2;
		public int user_grade2;
		public int soul_gold2;
		public int soul_stone2;
	}
	public class SaveTutorialStepReq : ReqBase
	{
		public string tutorial_step;

	}
	public class SaveTutorialStepAck : AckBase
	{
		public string tutorial_step;

	}
	public class GetLastCidReq : ReqBase
	{
		
	}
	public class GetLastCidAck : AckBase
	{
		/// <summary>
		/// Defaults to string.Empty, so last_cid is non-null when the reply omits it.
		/// </summary>
		public string last_cid = string.Empty;
		
	}
	
	public class GetLastTranIDAck : AckBase
	{
		/// <summary>
		/// Defaults to string.Empty, so iap_tran_id is non-null when the reply omits it.
		/// </summary>
		public string iap_tran_id = string.Empty;

	}

	/// <summary>
	/// Derives from nothing here, unlike the other Ack classes, and holds only an ip and a country
	/// string.
	/// </summary>
	public class GetHiveCountryAck
	{
		public string ip;
		public string country;

	}

	#endregion
	#endregion
	#region MainArena
	/// <summary>
	/// Callback shape: the upgrade reply plus the skill index and the skill tid and level from
	/// before the upgrade, so a handler can compare old and new values.
	/// </summary>
	public delegate void UpgradeSkill_Delegate(upgradeSkillAck _ack, int _skill_index, int _prevSkillTid, int _prevSkillLevel);

	#endregion
}

#region FriendPanel

/// <summary>
/// Declared outside Net as a top-level class. Its fields are a subset of UserData's: uid, nick, tag
/// and grade.
/// </summary>
public class RecommandFriendDataBattle
{
	public uint user_uid;
	public string nick;
	public string tag;
	public int user_grade;
}
#endregion
