/*
 * Defines the request and response shapes that the lobby client exchanges with its server, all
 * nested inside Net. Request types mostly derive from ReqBase, whose constructor stamps each
 * instance with the current static Net.user_uid and login_hash. ToJson turns a request into the
 * text that gets sent. Response types derive from AckBase, which carries an error code, a message
 * and two login-redirect flags next to each packet's own payload. A few request constructors also
 * snapshot live client state from SoulzData, so the moment a request is built decides what it
 * reports. A handful of helpers add small computations: member presence for clan members, and the
 * age of a replay.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BestHTTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public partial class Net : MonoBehaviour
{
    #region Clan
    public partial class ClanMemberData
    {
        //------------------------------
        public bool IsOnline()
        {
            // The local user is reported online no matter what battle_mode or alive_time hold, so
            // the player's own entry never shows as offline.
            if (SoulzData.mainData.t_user.user_uid == user_uid)
                return true;

            // A null or empty battle_mode counts as offline before the heartbeat age is looked at.
            // A member with a very recent alive_time but no battle_mode is therefore still
            // offline.
            if (string.IsNullOrEmpty(battle_mode))
                return false;

            // Online only when the gap is strictly below AliveTerm, with both values in the same
            // units. For example, if AliveTerm were 60 and alive_time 1000, a server time of 1059
            // gives 59 and counts as online, while 1060 gives 60 and falls through to false.
            if (SoulzData.ServerTimeSeconds - alive_time < TableUtil.Define.AliveTerm)
                return true;

            return false;
        }

        /// <summary>
        /// MemberwiseClone copies each field's value, so a reference-typed field in the copy points
        /// to the same object as in the original. The as-cast cannot yield null, because the clone
        /// keeps the source's runtime type.
        /// </summary>
        public ClanMemberData ShallowCopy()
        {
            return this.MemberwiseClone() as ClanMemberData;
        }
    }

    public class ChangeRoleAck : AckBase
    {
        /// <summary>
        /// Starts as an empty list, so if a deserializer leaves the field unset, readers iterate
        /// over nothing instead of hitting null.
        /// </summary>
        public List<ChangeRoleData> change_list = new List<ChangeRoleData>();
    }

    public class ChangeRoleData
    {
        /// <summary>
        /// Identifies the member whose role changed; ChangeRoleReq names that member with
        /// target_uid and sends the same is_role_up flag.
        /// </summary>
        public uint user_uid;
        public bool is_role_up;
        public int role;
        public int role_string_id;
        public string nick;
    }

    /// <summary>
    /// Has the same shape as ClanWriteAck: a list of posts plus one separate notice. Unlike the
    /// list, notice has no initializer and stays null when not supplied.
    /// </summary>
    public class ClanBoardAck : AckBase
    {
        public List<ClanBoardData> board = new List<ClanBoardData>();
        public ClanBoardData notice;
    }

    public class ClanWriteAck : AckBase
    {
        /// <summary>
        /// Identical in layout to ClanBoardAck, so code that reads one can read the other field for
        /// field.
        /// </summary>
        public List<ClanBoardData> board = new List<ClanBoardData>();
        public ClanBoardData notice;
    }

    public class ClanBoardData
    {
        public uint board_id;
        public uint user_uid;
        public string nick;
        public int msg_type;
        public string msg;
        public int tid;
        public int donated_cnt;
        public string args;
        /// <summary>
        /// Stored as an int, whereas Replay.created_at is a date string that GetCreateTime parses;
        /// the two timestamps need different handling.
        /// </summary>
        public int created_at;
    }

    public class ClanGetCardsAck : AckBase
    {
        public List<ClanCard> cards = new List<ClanCard>();
    }

    public class CardDonationAck : AckBase
    {
        /// <summary>
        /// Each value here has a same-named field on User (clan_card_reset_time,
        /// clan_card_donation, soul_gold, soul_time_base, soul_time_extra).
        /// </summary>
        public int clan_card_reset_time;
        public int clan_card_donation;
        public int soul_gold;
        public int soul_time_base;
        public int soul_time_extra;

        // 마스터 카드 훈련 정보 추가        
        public int add_exp;       // 누적된 훈련 경험치
    }

    public class ClanCard
    {
        public int seq_num;
        /// <summary>
        /// A ulong, the same type as CardDonationReq.serial, which is what a donation request sends
        /// to pick a card.
        /// </summary>
        public ulong serial;
        public int tid;
        public int base_id;
        public int skill1_tid;
        public int skill2_tid;
        public int skill3_tid;
        public int exp;
        public int reset_cnt;
        public int next_reset_time;
    }
    #endregion

    #region RandomSoulStone
    public class RandomSoulStoneAck : AckBase
    {
        /// <summary>
        /// add_soul_stone is kept apart from soul_stone, so the response can report both the amount
        /// gained and a resulting balance.
        /// </summary>
        public int add_soul_stone;
        public int soul_stone;
        public int soul_stone_gen_time;
    }
    #endregion

    #region FreeBox
    public class FreeBoxAck : AckBase
    {
        public ItemData result_item;
        /// <summary>
        /// Matches the same-named fields on User.
        /// </summary>
        public int last_get_free_box_time;
        public int free_box_get_count;
    }
    #endregion

    #region battle_rewards
    public class BattleRewardsAck : AckBase
    {
        public ItemData result_item;
    	/// <summary>
    	/// Shares its name with User.daily_battle_win_reward.
    	/// </summary>
    	public int daily_battle_win_reward;
    }
    #endregion

    #region login
    public class AckBase
    {
        /// <summary>
        /// Defaults to -1 rather than 0, so a response that never sets ERRORCODE reads as -1 and
        /// cannot be mistaken for a zero code.
        /// </summary>
        public int ERRORCODE = -1;
        public string ERRORMSG = string.Empty;

        /// <summary>
        /// Both flags default to false and stay that way unless the response sets them.
        /// </summary>
        public bool need_relogin = false;
        public bool goto_login = false;
    }

    /// <summary>
    /// The base for most request packets. LoginReq, SysMsgReq and RegisterReq do not derive from
    /// it, so they carry no user_uid or login_hash and have no ToJson.
    /// </summary>
    public class ReqBase
    {
        public uint user_uid;
        public string login_hash = string.Empty;

        /// <summary>
        /// Runs before any derived constructor and copies the static Net.user_uid and login_hash at
        /// that moment. A request built before login, or kept and reused after a re-login, carries
        /// the values captured at construction, not the current ones.
        /// </summary>
        public ReqBase()
        {
            user_uid = Net.user_uid;
            login_hash = Net.login_hash;
        }

        /// <summary>
        /// Serializes the instance as it stands when called, so field changes made after
        /// construction are reflected in the output.
        /// </summary>
        public string ToJson()
        {
            return SoulzJson.ToJson(this);
        }
    }

    /// <summary>
    /// Sends credentials and device details without any session fields; LoginAck supplies the
    /// login_hash that later requests copy.
    /// </summary>
    public class LoginReq
    {
        public string userid;
        public string passwd;
        public string device_model;
        public string device_name;
        public string os_version;
        public string market_name;
        public string version;
        public string language;
        /// <summary>
        /// A whole-minute offset; User.local_time_offset_min has the same name and type.
        /// </summary>
        public int local_time_offset_min;
    }

    [Serializable]
    public class SysMsgAck : AckBase
    {
        /// <summary>
        /// Every member is a string, version values included, so any comparison between server_ver,
        /// min_app_ver and an app version has to parse them first.
        /// </summary>
        public string serverName;
        public string lobbyServerUrl;
        public string battleServerUrl;
        public string review_url;
        public string update_url;
        public string server_ver;
        public string min_app_ver;
        public string asset_bundle_ver;
        public string server_id;
    }

    [Serializable]
    public class User
    {
        /// <summary>
        /// The account snapshot that LoginAck delivers. Many of its counters share names with
        /// fields in later responses, such as soul_gold, soul_stone, soul_time_base, exp and
        /// clan_card_reset_time.
        /// </summary>
        public uint user_uid;
        public string id;
        /// <summary>
        /// nick, tag and last_cid start as empty strings rather than null; the other strings, such
        /// as country and clan_name, stay null unless set.
        /// </summary>
        public string nick = string.Empty;
        public int nick_change_cnt;
        public string tag = string.Empty;
        public string country;
        public int account_type;
        public int soul_gold;
        public int soul_stone;
        public int soul_medal;
        public int soul_time_base;
        public int soul_time_extra;
        public int soul_stone_gen_time;
        public int last_get_free_box_time;
        public int free_box_get_count;
        public string last_cid = string.Empty;
        public int single_tutorial_tid;
        public int hero_activate_count;
        public int user_grade;
        public int ladder_grade;
        public int mmr;
        public int shop_buy_count;
        public int train_count;
        public int daily_quest_reset_time;
        public int daily_quest_count;
        public int daily_battle_win_count;
        public int daily_battle_win_reward;         // 승리 보상 최고 등급 업 횟수
        public int battle_game_count;
        public int battle_win_count;
        public int winning_streak;
        public int arena_select_group;
        public int arena_reset_time;
        public int arena_ticket;
        public int arena_ticket_win;
        public int arena_game_count;
        public int arena_win_count;
        public int arena_pick_type;
        public int watch_ticket;
        public int watch_count;
        public int clan_uid;
        public int pre_clan_uid;
        public int invite_clan_uid;
        public string clan_name;
        public int clan_role;
        public int clan_ticket_reset_time;
        public int clan_ticket;
        public int clan_donation_cnt;
        public int clan_card_reset_time;
        public int clan_card_donation;
        public int exp;
        public int select_emoticon;
        public string tutorial_step;
        public int event_reward_level;
        public int attendance_count;
        public int return_reward_value;
        public int local_time_offset_min;
        public string daily_reset_date;
        public string weekly_reset_date;
        public int attendance_reward;
        /// <summary>
        /// These two date strings also appear in useItemAck and BuySoulShopAck.
        /// </summary>
        public string term2week_ticket_date1;
        public string term2week_ticket_date2;
        public int selected_union_buff;

        // 종족 대결 용 변수
        public int west_lv;
        public int east_lv;
        public int olympus_lv;
        public int fantasy_lv;
        public int dark_lv;
    }

    [Serializable]
    public class Craft
    {
        public int item_tid1;
        public int item_tid2;
        public int item_tid3;
        public int end_time1;
        public int end_time2;
        public int end_time3;
    }

    [Serializable]
    public class Train
    {
        public int state1;
        public int state2;
        public int state3;
        public ulong card_uid1;
        public int end_time1;
        public ulong card_uid2;
        public int end_time2;
        public ulong card_uid3;
        public int end_time3;
    }

    [Serializable]
    public class UserShop
    {
        /// <summary>
        /// Four reset times, matching the four shop_item dictionaries that UpdateShopAck returns.
        /// </summary>
        public int reset_time1;
        public int reset_time2;
        public int reset_time3;
        public int reset_time4;
    }

    [Serializable]
    public class LoginAck : AckBase
    {
        /// <summary>
        /// A double, while nearly every other time value in these packets is an int or long.
        /// </summary>
        public double server_time;
        public string login_hash = string.Empty;
        /// <summary>
        /// Every section is created up front, so when a response leaves a section out, readers get
        /// an empty object or collection instead of null.
        /// </summary>
        public User t_user = new User();
        public Craft t_craft = new Craft();
        public Train t_train = new Train();
        public UserShop t_user_shop = new UserShop();
        /// <summary>
        /// Cards and decks are keyed by their ulong uid, while quests, items and emoticons use int
        /// keys.
        /// </summary>
        public Dictionary<ulong, Net.CardData> t_card = new Dictionary<ulong, CardData>();
        public Dictionary<ulong, Net.DeckData> t_deck = new Dictionary<ulong, DeckData>();
        public Dictionary<int, Net.QuestData> t_quest = new Dictionary<int, QuestData>();
        /// <summary>
        /// A two-level map with int keys at both levels: an outer int key picks an inner dictionary
        /// of ShopData.
        /// </summary>
        public Dictionary<int, Dictionary<int, Net.ShopData>> t_shop = new Dictionary<int, Dictionary<int, ShopData>>();
        public Dictionary<int, ItemData> t_item = new Dictionary<int, ItemData>();
        public Dictionary<int, Emoticon> t_emoticon = new Dictionary<int, Emoticon>();
        public string iap_tran_id = string.Empty;
    }

    public class ReqBattleAck : AckBase
    {
        public int ladder_grade;
        public int mmr;
    }
    #endregion

    #region GetUserInfosByUserGrade
    public class GetUserInfosByUserGradeAck : AckBase
    {
        /// <summary>
        /// Has no initializer, so unlike FindUserAck.find_user_list it is null when not supplied.
        /// </summary>
        public List<FindUserData> user_infos;
    }
    #endregion

    #region Deck
    [Serializable]
    public class DeckData : ReqBase
    {
        public int type;
        public ulong uid;
        public string name = string.Empty;
        /// <summary>
        /// The deck's cards travel as one string, not as a list; ArenaCardAck.deck and
        /// AddDeckReq.cards are strings in the same way.
        /// </summary>
        public string cards;
    }
    #endregion

    #region Gms
    public class gmsSystemMsgReq : ReqBase
    {
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string msg_type = string.Empty;
    }
    public class AttendanceAck : AckBase
    {
        public Attendance attendance;
    }

    public class Attendance
    {
        public int rid;
        public string purpose = string.Empty;
        /// <summary>
        /// Start and end are doubles, the same as Hottime, gmsNotice and ReturnReward.
        /// </summary>
        public double start_date;
        public double end_date;        
        /// <summary>
        /// Has no initializer, so it stays null when the response omits it.
        /// </summary>
        public List<ItemData> contents;
    }
    public class ReturnItemData
    {
        //refund_criteria
        public int refund_criteria;
        // 보상 id
        public int reward_id;
        /// <summary>
        /// refund_criteria is the value that GetReturnRewardReq sends back to claim this entry.
        /// </summary>
        public int refund_count;
    }
    #region return_reward
    public class GetReturnRewardReq : ReqBase
    {
        //refund_criteria
        public int refund_criteria;
    }
    public class GetReturnRewardAck : AckBase
    {
        // return_reward
        public int return_reward_value;
        /// <summary>
        /// return_reward_value shares its name with the field on User.
        /// </summary>
        public RewardData reward;
    }
    public class ReturnRewardAck : AckBase
    {
        public int return_reward_value;
        public ReturnReward return_reward;
    }
    public class ReturnReward
    {
        public int rid;
        public string refund_event_name = string.Empty;
        public string purpose = string.Empty;

        public int total_use;
        public double start_date;
        public double end_date;
        /// <summary>
        /// Has no initializer and is null when absent.
        /// </summary>
        public List<ReturnItemData> refund_list;
    }
    #endregion

    #region HotTime
    public class HottimeAck : AckBase
    {
        /// <summary>
        /// Has no initializer and is null when absent, so callers check it before iterating.
        /// </summary>
        public List<Hottime> hottime_list;
    }

    public class Hottime
    {
        public int rid;
        public string msg = string.Empty;
        public double start_date;
        public double end_date;

        public int hottime_effect;
        public int application_figures;
        public int repeat_settings;

        /// <summary>
        /// Stays null when not supplied.
        /// </summary>
        public List<int> day_list;
    }
    #endregion HotTime

    #region gmsNotice
    public class gmsNotice
    {
        public int rid;
        public string msg = string.Empty;
        public double start_date;
        public double end_date;
        /// <summary>
        /// show_cycle and lastShowTime are used together. lastShowTime is a local DateTime rather
        /// than a server value and starts at default(DateTime), which is DateTime.MinValue, until
        /// assigned.
        /// </summary>
        public int show_cycle;
        public DateTime lastShowTime;
    }
    #endregion

    #region gmsUnionBuff
    public class UnionBuffDonation
    {
        public ulong card_uid;      // 희습시킬 카드의 uid
        /// <summary>
        /// A count of items, paired with the card named by card_uid.
        /// </summary>
        public int count;           // 희습시킬 재료 아이템 수량
    }
    public class UnionBuffSelectReq : ReqBase
    {
        /// <summary>
        /// Shares its name with User.selected_union_buff.
        /// </summary>
        public int selected_union_buff;
    }

    public class UnionBuffSelectAck : AckBase
    {
        public int selected_union_buff;
    }

    public class UnionBuffReq : ReqBase
    {
        public int hero_category;
        public int next_level;
        /// <summary>
        /// Has no initializer, so a request built without filling it carries a null donations list.
        /// </summary>
        public List<UnionBuffDonation> donations;
    }

    public class UnionBuffAck : AckBase
    {
        public int hero_category;
        public int level;
        /// <summary>
        /// The response reports hero_category and level, where the request sent hero_category and
        /// next_level.
        /// </summary>
        public ItemData essence_item;
    }
    #endregion

    #region gmsViewerCount
    public class AliveReq : ReqBase
    {
        /// <summary>
        /// The three string fields start empty rather than null, so a request that never sets them
        /// still has values for them.
        /// </summary>
        public int battle_team;
        public string version = string.Empty;
        public string battle_mode = string.Empty;
        public string battle_room_name = string.Empty;
    }
    #endregion

    #region getAlive
    public class GetAliveAck : AckBase
    {
        public double server_time;
        [SerializeField]
        public int alive_period = 20000; //ms
        public ulong friend_uid;
        public string friend_nick = string.Empty;
        public string friend_room_name = string.Empty;

        /// <summary>
        /// reset_types and notice_obj have no initializer and are null unless supplied.
        /// </summary>
        public List<string> reset_types;
        public gmsNotice notice_obj;

        public string msg_type = string.Empty;
    }
    #endregion
    #endregion

    #region Replay
    public class Replay
    {
        public int battle_mode;
        public int win_team;
        public string version;
        /// <summary>
        /// Both sides of the match are stored as flat numbered fields (suffix 1 and 2) rather than
        /// as two objects; win_team tells which side won.
        /// </summary>
        public int user_uid1;
        public string nick1;
        public int user_grade1;
        public int ladder_grade1;
        public string clan_name1;
        public int user_uid2;
        public string nick2;
        public int user_grade2;
        public int ladder_grade2;
        public string clan_name2;
        public string created_at;
        public string url1;
        public string url2;
        public string room_id = string.Empty;

        /// <summary>
        /// Returns how many seconds have passed since created_at, measured against the device's UTC
        /// clock, not the server's. created_at is parsed with the current culture. With
        /// AdjustToUniversal, a string that carries an offset is converted to UTC, and a string
        /// with no zone is used as written, so it is taken as UTC. For example, a created_at 90
        /// seconds before DateTime.UtcNow returns 90. A timestamp later than the device clock gives
        /// a negative value. An unparseable string makes DateTime.Parse throw a FormatException.
        /// </summary>
        public double GetCreateTime()
        {
            var BattleEndTimeUTC = DateTime.Parse(created_at, null, DateTimeStyles.AdjustToUniversal);
            var currentUTCTime = DateTime.UtcNow;
            var diffTotalSeconds = currentUTCTime.Subtract(BattleEndTimeUTC).TotalSeconds;
            return diffTotalSeconds;
        }
    }
    #endregion

    #region ReplayList
    public class ReplayListReq : ReqBase
    {
        /// <summary>
        /// The two bounds describe a ladder-grade range for the replays requested.
        /// </summary>
        public int ladder_grade_min;
        public int ladder_grade_max;
    }

    public class ReplayListAck : AckBase
    {
        /// <summary>
        /// Has no initializer and is null when absent.
        /// </summary>
        public List<Replay> replay_list;
    }
    #endregion

    #region ChangeNick
    public class ChangeNickReq : ReqBase
    {
        /// <summary>
        /// new_nick starts empty rather than null.
        /// </summary>
        public bool is_keep;
        public string new_nick = string.Empty;
    }
    #endregion

    #region ChangeEmoticon
    public class ChangeEmoticonReq : ReqBase
    {
        public int select_emoticon;
    }
    #endregion

    #region FindUser
    public class FindUserReq : ReqBase
    {
        public string nick = string.Empty;
    }

    public class FindUserAck : AckBase
    {
        /// <summary>
        /// Starts empty, so a missing list iterates as zero results.
        /// </summary>
        public List<FindUserData> find_user_list = new List<FindUserData>();
    }

    public class FindUserData
    {
        /// <summary>
        /// The same type is reused for GetUserInfosByUserGradeAck.user_infos.
        /// </summary>
        public string nick;
        public string tag;
        public uint user_uid;
        public int user_grade;
    }
    #endregion

    #region ChangeNickAck
    public class ChangeNickAck : AckBase
    {
        public string nick;
        public int nick_change_cnt;
        /// <summary>
        /// The response returns soul_medal together with nick and nick_change_cnt.
        /// </summary>
        public int soul_medal;
    }
    #endregion

    #region ChangeEmoticonAck
    public class ChangeEmoticonAck : AckBase
    {
        public int select_emoticon;
    }
    #endregion

    #region FriendBaseAck
    public class FriendBaseAck : AckBase
    {
        public UserData user_data;
    }
    #endregion

    #region FriendReq
    public class FriendReq : ReqBase
    {
        /// <summary>
        /// vid and room_name start empty rather than null.
        /// </summary>
        public ulong friend_uid;
        public string vid = string.Empty;
        public string room_name = string.Empty;
    }
    #endregion

    #region ClanCreateReq
    public class ClanCreateReq : ReqBase
    {
        /// <summary>
        /// clan_name and description are left null unless set.
        /// </summary>
        public string clan_name;
        public int join_type;
        public int req_point;
        public int flag;
        public int lang_code;
        public string description;
    }
    #endregion

    #region ClanJoinReq
    public class ClanJoinReq : ReqBase
    {
        public int clan_uid;
    }
    #endregion

    #region ClanInfoReq
    public class ClanInfoReq : ReqBase
    {
        public int clan_uid;
    }
    #endregion

    #region ClanEditReq
    public class ClanEditReq : ReqBase
    {
        /// <summary>
        /// Sends a whole ClanInfoData object rather than separate fields; it is null unless
        /// assigned.
        /// </summary>
        public ClanInfoData clan;
    }
    #endregion

    #region ClanSearchReq
    public class ClanSearchReq : ReqBase
    {
        public string find_clan_name;
    }
    #endregion

    #region ClanMemberReq
    public class ClanMemberReq : ReqBase
    {
        public int clan_uid;
    }
    #endregion

    #region ChangeRoleReq
    public class ChangeRoleReq : ReqBase
    {
        /// <summary>
        /// target_uid here and in ClanKickReq is a uint, matching ChangeRoleData.user_uid.
        /// </summary>
        public uint target_uid;
        public bool is_role_up;
    }
    #endregion

    #region ClanAcceptMemberReq
    public class ClanAcceptMemberReq : ReqBase
    {
        public uint member_uid;
    }
    #endregion

    #region ClanInviteReq
    public class ClanInviteReq : ReqBase
    {
        public uint member_uid;
    }
    #endregion

    #region ClanAcceptInviteReq
    public class ClanAcceptInviteReq : ReqBase
    {
        public int clan_uid;
    }
    #endregion

    #region ClanRefuseInviteReq
    public class ClanRefuseInviteReq : ReqBase
    {
        public int clan_uid;
    }
    #endregion

    #region ClanKickReq
    public class ClanKickReq : ReqBase
    {
        public uint target_uid;
        /// <summary>
        /// Sends the target's nick next to its uid.
        /// </summary>
        public string target_nick;
    }
    #endregion

    #region ChangeBoardReq
    public class ChangeBoardReq : ReqBase
    {
        public uint board_id;
    }
    #endregion

    #region ChangeWriteReq
    public class ChangeWriteReq : ReqBase
    {
        /// <summary>
        /// board_id, msg_type and msg match the same fields on ClanBoardData.
        /// </summary>
        public uint board_id;
        public int msg_type;
        public string msg;
    }
    #endregion

    #region ClanGetCardsReq
    public class ClanGetCardsReq : ReqBase
    {
        public int clan_uid;
    }
    #endregion

    #region CardDonationReq

    public class CardDonationReq : ReqBase
    {
        public ulong serial;
        /// <summary>
        /// Has no initializer, so it is null unless filled. Each CardDonationData names a
        /// donation_id, tid and cnt.
        /// </summary>
        public List<CardDonationData> donations;
    }

    public class CardDonationData
    {
        public int donation_id;
        public int tid;
        public int cnt;
    }
    #endregion

    #region CancelFreeBattleReq
    public class CancelFreeBattleReq : ReqBase
    {
        public ulong friend_uid;
    }
    #endregion

    #region CheatLobby
    public class CheatLobby : ReqBase
    {
        /// <summary>
        /// Holds many independent parameters; any field that is not set stays at its default of 0.
        /// </summary>
        public ulong card_uid;
        public int challenge_id;
        public int altar_index;
        public int tier;
        public int training_cnt;
        public int skill_index;
        public int skill_tid;
        public int skill_level;
        public int base_id;
    }
    #endregion

    #region GetRequestFriendListAck
    public class GetRequestFriendListAck : AckBase
    {
        /// <summary>
        /// Starts empty so that an omitted list reads as no entries.
        /// </summary>
        public List<UserData> request_list = new List<UserData>();
    }
    #endregion

    #region GetFriendListAck
    public class GetFriendListAck : AckBase
    {
        /// <summary>
        /// Starts empty so that an omitted list reads as no entries.
        /// </summary>
        public List<UserData> friend_list = new List<UserData>();
    }
    #endregion

    #region QuestAck
    public class QuestAck : AckBase
    {
        public List<UserData> friend_list = new List<UserData>();
        /// <summary>
        /// UpdateQuest and new_special_items have no initializer and stay null when absent, unlike
        /// friend_list.
        /// </summary>
        public Dictionary<int, QuestData> UpdateQuest;

        public List<SpecialItemData> new_special_items;
    }
    #endregion

    #region SysMsg
    public class SysMsgReq
    {
        /// <summary>
        /// Does not derive from ReqBase and carries no session fields.
        /// </summary>
        public string version;
        public string server_name;
        public string os;
        public string hive_did;
    }
    #endregion

    #region RegisterReq
    public class RegisterReq
    {
        /// <summary>
        /// Does not derive from ReqBase, so it holds only the two credential strings.
        /// </summary>
        public string userid;
        public string passwd;
    }
    #endregion

    #region WithdrawReq
    public class WithdrawReq : ReqBase
    {
        /// <summary>
        /// Unlike RegisterReq, it derives from ReqBase and so also carries user_uid and login_hash;
        /// vid and uid start empty.
        /// </summary>
        public string userid;
        public string passwd;
        public int account_type;
        public string vid = string.Empty;
        public string uid = string.Empty;
    }
    #endregion

    #region BattleReq
    public class BattleReq : ReqBase
    {
        /// <summary>
        /// clan_battle is an int rather than a bool.
        /// </summary>
        public ulong deck_uid;
        public string battle_mode;
        public int clan_battle;
    }
    #endregion

    #region AddDeckReq
    public class AddDeckReq : ReqBase
    {
        /// <summary>
        /// deck_uid has the same type as the DeckData.uid returned in AddDeckAck.deck.
        /// </summary>
        public ulong deck_uid;
        public string name;
        public string cards;
        public string battle_mode;
    }

    public class AddDeckAck : AckBase
    {
        public DeckData deck;
    }
    #endregion

    #region upgradeItem
    public class upgradeItemReq : ReqBase
    {
        /// <summary>
        /// Identifies the card by its ulong uid, the key type of LoginAck.t_card.
        /// </summary>
        public ulong card_uid;
    }

    public class upgradeItemAck : AckBase
    {
        public int soul_gold;
        /// <summary>
        /// Has the same layout as upgradeSkillAck: the gold balance, the changed card and two item
        /// records.
        /// </summary>
        public CardData changed_card;
        public ItemData change_item;
        public ItemData essence_item;
    }
    #endregion

    #region useItem
    public class useItemReq : ReqBase
    {
        public int tid;
        public ulong card_uid;
        /// <summary>
        /// tid, card_uid and base_id travel together; the response echoes card_uid and base_id.
        /// </summary>
        public int base_id;
    }

    public class useItemAck : AckBase
    {
        public int emoticon_gold_get;
        public int emoticon_medal_get;
        public int slot_index;
        public Emoticon emoticon;
        public int add_soul_time;
        public int soul_time_base;
        public int soul_time_extra;
        public ulong card_uid;
        public int base_id;
        public string term2week_ticket_date1;
        public string term2week_ticket_date2;
        /// <summary>
        /// rewards and updated_card are null when absent.
        /// </summary>
        public List<RewardData> rewards;
        public CardData updated_card;
    }
    #endregion

    #region upgradeSkill
    public class upgradeSkillReq : ReqBase
    {
        public ulong card_uid;
        /// <summary>
        /// skill_index selects which skill of the card to upgrade.
        /// </summary>
        public int skill_index;
    }

    public class upgradeSkillAck : AckBase
    {
        public int soul_gold;
        public CardData changed_card;
        public ItemData change_item;
        public ItemData essence_item;
    }
    #endregion

    #region BuyShopItem
    public class BuyShopItemReq : ReqBase
    {
        public int shop_index;
        public int market_id;
        public int buy_count;
        public int buy_tier; //hero_category

        public string tutorial_step;
        public bool is_hottime; // gms

        /// <summary>
        /// Runs after ReqBase's constructor and reads SoulzData.mainData.t_user, so it should only
        /// be constructed once that user data is populated.
        /// </summary>
        public BuyShopItemReq()
        {
            tutorial_step = SoulzData.mainData.t_user.tutorial_step;
            // is_hottime is true only when more than 0 seconds remain; 0 or a negative remainder
            // gives false. The value is captured at construction, so a request built just before
            // the hot time ends still sends true.
            is_hottime = SoulzData.remainSecHotTime(DefineValue.HotTime.TEMPLE_ALL_BUY_RATE) > 0;
        }
    }

    public class BuyShopItemAck : AckBase
    {
        /// <summary>
        /// The response echoes market_id together with the resulting currency values and the
        /// purchased records.
        /// </summary>
        public int market_id; //hero_category
        public int soul_gold;
        public int soul_stone;
        public int soul_medal;
        public ItemData piece_items;
        public ShopData shop_buy_item;
        public CardData hero_info;
        public int shop_buy_count;

        public int add_exp;
    }
    #endregion

    #region UpdateShop
    public class UpdateShopReq : ReqBase
    {
        public int market_id; //hero_category
        public int use_soul_stone;
        /// <summary>
        /// The stone and time amounts are both sent with the market_id they apply to.
        /// </summary>
        public int use_soul_time;
    }

    public class UpdateShopAck : AckBase
    {
        public int market_id; //hero_category
        public int soul_stone;
        public int shop_reset_time;

        /// <summary>
        /// The four dictionaries come back separately and are null when absent.
        /// </summary>
        public Dictionary<int, ShopData> shop_item1;
        public Dictionary<int, ShopData> shop_item2;
        public Dictionary<int, ShopData> shop_item3;
        public Dictionary<int, ShopData> shop_item4;
        public int soul_time_base;
        public int soul_time_extra;
    }
    #endregion

    #region Crafts
    public class CraftOpenReq : ReqBase
    {
        /// <summary>
        /// craft_index picks which slot the open, start and end calls apply to.
        /// </summary>
        public int craft_index;
    }

    public class CraftOpenAck : AckBase
    {
        public int craft_index;
        public int soul_stone;
    }

    public class CraftStartReq : ReqBase
    {
        public int craft_index;
        public int item_tid;
        public int craft_count;
    }

    public class CraftStartAck : AckBase
    {
        public int craft_index;
        public int craft_item_tid;
        /// <summary>
        /// Reports the item that was consumed and its count, apart from the crafted item.
        /// </summary>
        public int craft_dec_item_tid;
        public int craft_dec_item_count;
        public int soul_gold;
        public int soul_medal;
        public int craft_end_time;
    }

    public class CraftEndReq : ReqBase
    {
        public int craft_index;
        public int use_soul_stone;
        /// <summary>
        /// use_soul_stone and use_soul_time are sent together, the same pattern found in
        /// UpdateShopReq, TrainReq and InitArenaReq.
        /// </summary>
        public int use_soul_time;
    }

    public class CraftEndAck : AckBase
    {
        public int craft_index;
        public int soul_stone;
        public int soul_gold;
        public int soul_time_base;
        public int soul_time_extra;

        public int craft_count;
        public int craft_add_item_tid;
        /// <summary>
        /// craft_count is returned together with the added item's tid and count.
        /// </summary>
        public int craft_add_item_count;
    }
    #endregion

    #region Train
    public class TrainOpenReq : ReqBase
    {
        /// <summary>
        /// altar_index picks which altar the call acts on.
        /// </summary>
        public int altar_index;
    }

    public class TrainOpenAck : AckBase
    {
        public int train_altar_index;
        public int train_state;
        public int soul_stone;
    }

    public class TrainLevelupAck : AckBase
    {
        public int soul_stone;
        /// <summary>
        /// Marked Obsolete, which leaves soul_stone as the only other field here.
        /// </summary>
        [Obsolete]public int train_level;
    }

    public class TrainReq : ReqBase
    {
        public ulong card_uid;
        public int altar_index;
        public int use_soul_stone;
        public int use_soul_time;
        public string tutorial_step;
        public bool is_hottime; // gms
        
        /// <summary>
        /// Follows the same pattern as BuyShopItemReq: it captures the tutorial step and checks
        /// whether the TRAIN_COST hot time has more than 0 seconds left at construction, and it
        /// needs SoulzData.mainData.t_user to be populated.
        /// </summary>
        public TrainReq()
        {
            tutorial_step = SoulzData.mainData.t_user.tutorial_step;
            is_hottime = SoulzData.remainSecHotTime(DefineValue.HotTime.TRAIN_COST) > 0;
        }
    }

    public class TrainStartAck : AckBase
    {
        public int train_altar_index;
        public ulong train_altar_uid;
        public int train_altar_time;
        public int train_state;
        public int piece_cnt;
    }

    public class TrainEndAck : AckBase
    {
        public int train_altar_index;
        public int train_state;
        
        public ulong card_uid;

        /// <summary>
        /// get_item is null when the response omits it.
        /// </summary>
        public ItemData get_item;
        public int soul_stone;
        public int card_training_cnt; //
        public int user_train_count;

        public int exp;		        // 누적된 훈련 경험치
        public int add_exp;         // 추가된 경험치. 최초 훈련 시 0 전송
        public int soul_time_extra = 0;
        /// <summary>
        /// Evaluates to -1, while soul_time_extra defaults to 0. A response without soul_time_base
        /// therefore reads -1 here, which can be told apart from a real 0.
        /// </summary>
        public int soul_time_base = 0 - 1;
    }
    #endregion

    #region GiveUpLastBattle
    public class GiveUpLastBattleReq : ReqBase
    {
        /// <summary>
        /// Starts empty rather than null; User.last_cid has the same name and type.
        /// </summary>
        public string last_cid = string.Empty;
    }
    #endregion

    #region TierUp
    public class TierUpReq : ReqBase
    {
        public ulong card_uid;
    }

    public class TierUpAck : AckBase
    {
        public CardData card;
        /// <summary>
        /// Returns the card record together with add_exp.
        /// </summary>
        public int add_exp;
    }
    #endregion

    #region TierByAltar
    public class TierUpByAllTrainReq : ReqBase
    {
        public int altar_index;
        /// <summary>
        /// Sends both an altar index and a card uid.
        /// </summary>
        public ulong card_uid;
    }

    public class TierUpByAllTrainAck : AckBase
    {
        public int altar_index;
        public int user_grade;
        public int add_exp;
        public int exp;
        public int use_stone;
        public int soul_stone;
        public int card_training_cnt; //
        public int user_train_count;
        public ItemData get_item;
        /// <summary>
        /// Shares its counter fields with TrainEndAck (card_training_cnt, user_train_count, exp,
        /// add_exp) and adds user_grade and use_stone.
        /// </summary>
        public CardData card;
    }
    #endregion

    #region ActivateSoulItem
    public class ActivateSoulItemAck : AckBase
    {
        public int soul_gold;
        public int soul_stone;
        public int soul_medal;
        public int soul_time_base;
        public int soul_time_extra;
        public ItemData essence_item;
        /// <summary>
        /// Carries the resulting balances for all three currencies and the soul time pair, together
        /// with the changed card.
        /// </summary>
        public CardData changed_card;
    }
    #endregion

    #region GiveUpLastBattle
    public class GiveUpLastBattleAck : AckBase
    {
        /// <summary>
        /// Reuses battle packet types from BattleNet rather than defining lobby-specific ones.
        /// </summary>
        public BattleNet.PacketEndBattle end_battle;
        public BattleNet.PacketPayCost pay_cost;
    }
    #endregion

    #region Quest
    public class QuestReq : ReqBase
    {
        public int quest_tid;
        public string tutorial_step;

        /// <summary>
        /// Captures the tutorial step at construction, so SoulzData.mainData.t_user has to be
        /// populated before a QuestReq is made.
        /// </summary>
        public QuestReq()
        {
            tutorial_step = SoulzData.mainData.t_user.tutorial_step;
        }
    }

    public class RewardQuestAck : AckBase
    {
        public RewardData reward_item;

        /// <summary>
        /// new_quests uses int keys, the same as LoginAck.t_quest.
        /// </summary>
        public Dictionary<int, QuestData> new_quests;
        public int reward_soul_gold;
        public int reward_soul_stone;
        public int reward_soul_medal;
        public int add_exp;

        public int daily_quest_count;
        public int daily_battle_win_count;
        public int daily_battle_win_reward;
        public int attendance_reward;

        public int exp;
        public int diff_time;   // Client: Server - Game.UTC_Time_To_Integer();
    }
    #endregion

    #region AchieveRewards
    public class AchieveRewardsReq : ReqBase
    {
        /// <summary>
        /// Starts empty, so a request sent without adding ids carries an empty list.
        /// </summary>
        public List<int> achieve_list = new List<int>();
    }

    public class AchieveRewardsAck : AckBase
    {
        /// <summary>
        /// reward_infos has no initializer and is null when absent.
        /// </summary>
        public List<AchieveRewardsData> reward_infos;
        public int add_exp;
        public int exp;
    }

    public class AchieveRewardsData
    {
        public RewardData reward_item;
        public int reward_soul_gold;
        public int reward_soul_stone;
        public int reward_soul_medal;
    }
    #endregion

    #region InitArena
    public class InitArenaReq : ReqBase
    {
        public int hero_category;
        public int use_soul_stone;
        public int use_soul_time;
        public int arena_pick_type;
        public bool is_hottime; // gms
        /// <summary>
        /// Checks the ARENA_COST hot time at construction and is true only when more than 0 seconds
        /// remain.
        /// </summary>
        public InitArenaReq()
        {
            is_hottime = SoulzData.remainSecHotTime(DefineValue.HotTime.ARENA_COST) > 0;
        }
    }

    public class ActivateHeroAck : AckBase
    {
        public List<CardData> cards;
        public int soul_stone;
        public int hero_activate_count;
        public int user_grade;    // 영웅종류 별 등급업 횟수 넘을 시 전체등급 증가
    }

    public class InitArenaAck : AckBase
    {
        /// <summary>
        /// arena_select_index appears here and again in ArenaCardAck.
        /// </summary>
        public int arena_select_index;
        public int soul_stone;
        public int arena_reset_time;
        public int arena_ticket;
        public int soul_time_base;
        public int soul_time_extra;
        /// <summary>
        /// new_arena_cards and rewards are null when absent.
        /// </summary>
        public List<CardData> new_arena_cards;
        public List<RewardData> rewards;
    }
    #endregion

    #region SelectArenaPickMode
    public class SelectArenaPickModeReq : ReqBase
    {
        public int arena_pick_type;
    }
    public class SelectArenaPickModeAck : AckBase
    {
        /// <summary>
        /// Echoes the pick type that SelectArenaPickModeReq sent.
        /// </summary>
        public int arena_pick_type;
    }
    #endregion

    #region ArenaCard
    public class ArenaCardReq : ReqBase
    {
        /// <summary>
        /// arena_card_index and select_index are sent as a pair.
        /// </summary>
        public int arena_card_index;
        public int select_index;
    }

    public class ArenaCardAck : AckBase
    {
        public int arena_select_index;
        /// <summary>
        /// The deck comes back as a single string, as in DeckData.cards.
        /// </summary>
        public string deck;
        public CardData card;
        public List<CardData> new_arena_cards;
    }
    #endregion

    #region BuySoulShop
    public class BuySoulShopReq : ReqBase
    {
        public int soul_shop_tid;           //Table.SoulShopTable.Fields.id
        public int limit_time_offer_id;     //Table.LimitTimeOfferTable.Fields.id
        public int special_offer_id;        //Table.SpecialOfferTable.Fields.id
    }

    public class BuySoulShopAck : AckBase
    {
        public int soul_gold;
        public int soul_stone;
        public string term2week_ticket_date1;
        public string term2week_ticket_date2;
    }
    #endregion

    #region InAppPurchaseResult
    public class InAppPurchaseResult
    {
        /// <summary>
        /// Every string except currencyCode and formattedString starts empty, and those two stay
        /// null unless set.
        /// </summary>
        public string APPLE_RECEIPT = string.Empty;				// Apple App Store
        public string GOOGLEPLAY_RECEIPT = string.Empty;		    // Google Play
        public string GOOGLEPLAY_SIGNATURE = string.Empty;		    // Google Play

        public string pid = string.Empty;			                //receipt의 productId값 (이놈이 실제 시스템적인 상품 이름)
        public string transactionId = string.Empty;		            //거래 트랜잭션 id
        /// <summary>
        /// Amounts are in micro-units, so a price of 2,500 in any currency is 2,500,000,000 here,
        /// which is beyond the int range but fits in a long.
        /// </summary>
        public long amountMicros;		                            //결제된 금액. 1000000 단위이며 1달러일 경우 1,000,000이다.(마이크로달러)
        public string currencyCode;			                        //결제통화. "CNY", "USD", "KRW", "HKD", "JPY"
        public string formattedString;	                            //"₩1,000"
        public string additionalInfo = string.Empty;	            //처리가 작성해서 보내는 정보 (비고)
    }
    #endregion

    #region PreCheckSoulShop
    public class PreCheckSoulShopReq : ReqBase
    {
        /// <summary>
        /// Carries the same three ids as BuySoulShopReq.
        /// </summary>
        public int soul_shop_tid;           //Table.SoulShopTable.Fields.id
        public int limit_time_offer_id;     //Table.LimitTimeOfferTable.Fields.id
        public int special_offer_id;        //Table.SpecialOfferTable.Fields.id
    }
    #endregion

    #region OpenSoulShop
    public class OpenSoulShopAck : AckBase
    {
        /// <summary>
        /// All three lists start empty, so an omitted section iterates as zero entries.
        /// </summary>
        public List<BadgeData> badge_list = new List<BadgeData>();
        public List<LimitedItemData> limited_items = new List<LimitedItemData>();
        public List<SpecialItemData> special_items = new List<SpecialItemData>();
    }

    public class GetLimitedItemsAck : AckBase
    {
        /// <summary>
        /// Starts empty for the same reason.
        /// </summary>
        public List<LimitedItemData> limited_items = new List<LimitedItemData>();
    }

    public class SoulShopItemBase
    {
        public int soul_shop_tid;   //Table.SoulShopTable.Fields.id
        public int count;           //어떤 아이템이 몇개인지
        /// <summary>
        /// end_time is an int, the same as most other time fields.
        /// </summary>
        public int end_time;        //상품의 종료시간
        
    }

    [Serializable]
    public class SpecialItemData : SoulShopItemBase
    {
        /// <summary>
        /// Inherits soul_shop_tid, count and end_time and adds its own offer id.
        /// </summary>
        public int special_offer_id;    //Table.SpecialOfferTable.Fields.id
    }

    public class LimitedItemData : SoulShopItemBase
    {
        /// <summary>
        /// Inherits the same three base fields as SpecialItemData.
        /// </summary>
        public int limit_time_offer_id; //Table.LimitTimeOfferTable.Fields.id
    }

    /// <summary>
    /// 특정 soul shop tid 의 상품을 구매할 경우 인벤토리가 어떤 아이템과 몇개가 추가되는지에 대한 정보
    /// </summary>
    public class BadgeData
    {
        public int soul_shop_tid;   //Table.SoulShopTable.Fields.id
        /// <summary>
        /// Has no initializer and is null when absent.
        /// </summary>
        public List<int> badge_id_list;
    }

    #endregion

    #region GetRank
    public class GetRankReq : ReqBase
    {
        public string rank_name;
        /// <summary>
        /// Unlike GetRankTotalReq, it also sends a ladder_grade next to the rank name.
        /// </summary>
        public int ladder_grade;
    }

    public class GetRankTotalReq : ReqBase
    {
        public string rank_name;
    }

    public class GetRankListAck : AckBase
    {
        /// <summary>
        /// The whole ranking arrives as one string, so a caller has to parse it before using any
        /// entries.
        /// </summary>
        public string rank_list;
    }

    public class GetRankAck : AckBase
    {
        public int total_rank;
        public int ladder_rank;
        public int season_battle_count;
        public int season_battle_win_count;
        /// <summary>
        /// A long, while the other time fields in these packets are mostly int or double.
        /// </summary>
        public long season_end_time;
    }
    #endregion      
}
