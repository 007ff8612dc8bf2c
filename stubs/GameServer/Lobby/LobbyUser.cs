// Stands in for the game's lobby server: one account's state (the client's t_user, cards, decks, items, quests, mail, friends) and one clan's, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace GameServer.Lobby
{
	public sealed class LobbyUser
	{
		static readonly string[] s_intFields = ("nick_change_cnt account_type soul_gold soul_stone soul_medal soul_time_base soul_time_extra "
			+ "soul_stone_gen_time last_get_free_box_time free_box_get_count single_tutorial_tid hero_activate_count user_grade ladder_grade mmr "
			+ "shop_buy_count train_count daily_quest_reset_time daily_quest_count daily_battle_win_count daily_battle_win_reward battle_game_count "
			+ "battle_win_count winning_streak arena_select_group arena_reset_time arena_ticket arena_ticket_win arena_game_count arena_win_count "
			+ "arena_pick_type watch_ticket watch_count clan_uid pre_clan_uid invite_clan_uid clan_role clan_ticket_reset_time clan_ticket "
			+ "clan_donation_cnt clan_card_reset_time clan_card_donation exp select_emoticon event_reward_level attendance_count return_reward_value "
			+ "local_time_offset_min attendance_reward selected_union_buff west_lv east_lv olympus_lv fantasy_lv dark_lv").Split(' ');
		static readonly string[] s_stringFields = ("id nick tag country last_cid clan_name daily_reset_date weekly_reset_date "
			+ "term2week_ticket_date1 term2week_ticket_date2").Split(' ');

		public readonly uint Uid;
		public string UserId = string.Empty;
		public string Password = string.Empty;
		public string Vid = string.Empty;
		public string LoginHash = string.Empty;

		// The client's t_user, field for field.
		public readonly JObject Info = new JObject();
		// The client's t_craft, and what each slot's craft gives at its end (add_item_tid, add_item_count).
		public readonly JObject Craft = Zeros("item_tid1 item_tid2 item_tid3 end_time1 end_time2 end_time3 "
			+ "add_item_tid1 add_item_tid2 add_item_tid3 add_item_count1 add_item_count2 add_item_count3");
		public readonly JObject Train = Zeros("state1 state2 state3 card_uid1 end_time1 card_uid2 end_time2 card_uid3 end_time3");
		public readonly JObject UserShop = Zeros("reset_time1 reset_time2 reset_time3 reset_time4");
		public readonly Dictionary<ulong, JObject> Cards = new Dictionary<ulong, JObject>();
		public readonly Dictionary<ulong, JObject> Decks = new Dictionary<ulong, JObject>();
		public readonly Dictionary<int, int> Items = new Dictionary<int, int>();
		public readonly Dictionary<int, JObject> Quests = new Dictionary<int, JObject>();
		public readonly Dictionary<int, JObject> Emoticons = new Dictionary<int, JObject>();
		public readonly SortedDictionary<long, JObject> Mails = new SortedDictionary<long, JObject>();
		// Shop slots bought so far: (market, index) -> count.
		public readonly Dictionary<(int, int), int> ShopBought = new Dictionary<(int, int), int>();

		public readonly HashSet<uint> Friends = new HashSet<uint>();
		public readonly HashSet<uint> SentFriendRequests = new HashSet<uint>();

		// What the last Alive reported, and the last ReqBattle (read by the battle stand-in).
		public string BattleMode = string.Empty;
		public string BattleRoomName = string.Empty;
		public int BattleTeam;
		public int AliveTime;
		public int LastLoginAt;
		public ulong BattleDeckUid;
		public string BattleRequestMode = string.Empty;
		// The battle the user is playing on the battle stand-in (set by it until the battle ends), and the
		// client's version at login (which the user's replays carry).
		public string PlayingMode = string.Empty;
		public string PlayingRoomName = string.Empty;
		public int PlayingTeam;
		public string Version = string.Empty;
		public int ClanChangeInfoType;

		// Pushes for the held Alive request (ERRORCODE 301, 302 ... with friend_uid/friend_nick).
		internal readonly Queue<JObject> Events = new Queue<JObject>();
		internal TaskCompletionSource<bool> AliveWaiter;

		public LobbyUser(uint uid)
		{
			Uid = uid;
			foreach (var f in s_intFields)
				Info[f] = 0;
			foreach (var f in s_stringFields)
				Info[f] = string.Empty;
			Info["user_uid"] = uid;
			Info["tag"] = uid.ToString();
			Info["user_grade"] = 1;
			Info["ladder_grade"] = 1;
			Info["tutorial_step"] = "0";
		}

		static JObject Zeros(string fields)
		{
			var o = new JObject();
			foreach (var f in fields.Split(' '))
				o[f] = 0;
			return o;
		}

		public int Int(string field) { return (int)Info[field]; }
		public void Set(string field, JToken value) { Info[field] = value; }
		public string Nick { get { return (string)Info["nick"]; } }

		public JObject Card(ulong uid)
		{
			JObject card;
			return Cards.TryGetValue(uid, out card) ? card : null;
		}

		public JObject ItemJson(int tid)
		{
			int cnt;
			Items.TryGetValue(tid, out cnt);
			return new JObject { ["tid"] = tid, ["cnt"] = cnt };
		}

		public void AddItem(int tid, int count)
		{
			int cnt;
			Items.TryGetValue(tid, out cnt);
			cnt += count;
			if (cnt > 0)
				Items[tid] = cnt;
			else
				Items.Remove(tid);
		}

		// Gives count of tid: 4001 gold, 4002 stone, 4004 medal, else an item.
		public void Give(int tid, int count)
		{
			if (tid == 4001)
				Set("soul_gold", Int("soul_gold") + count);
			else if (tid == 4002)
				Set("soul_stone", Int("soul_stone") + count);
			else if (tid == 4004)
				Set("soul_medal", Int("soul_medal") + count);
			else if (tid > 0)
				AddItem(tid, count);
		}

		// The client's UserData (friend lists, user info), with the friend status asked for.
		public JObject UserData(int status, int nowSeconds)
		{
			return new JObject
			{
				["nick"] = Info["nick"], ["tag"] = Info["tag"], ["user_uid"] = Uid, ["user_grade"] = Info["user_grade"], ["exp"] = Info["exp"],
				["alive_time"] = AliveTime, ["last_login_at"] = LastLoginAt,
				["battle_mode"] = PlayingRoomName.Length > 0 ? PlayingMode : (nowSeconds - AliveTime < 60 ? BattleMode : string.Empty),
				["battle_room_name"] = PlayingRoomName.Length > 0 ? PlayingRoomName : BattleRoomName,
				["battle_team"] = PlayingRoomName.Length > 0 ? PlayingTeam : BattleTeam,
				["clan_name"] = Info["clan_name"], ["clan_uid"] = Info["clan_uid"], ["clan_role"] = Info["clan_role"], ["clan_flag"] = 0,
				["mmr"] = Info["mmr"], ["mmr_max"] = Info["mmr"], ["select_emoticon"] = Info["select_emoticon"], ["status"] = status,
			};
		}

		public JObject FindUserData()
		{
			return new JObject { ["nick"] = Info["nick"], ["tag"] = Info["tag"], ["user_uid"] = Uid, ["user_grade"] = Info["user_grade"] };
		}
	}

	public sealed class LobbyClan
	{
		public int Uid;
		public string Title = string.Empty;
		public string Description = string.Empty;
		public int JoinType;
		public int ReqPoint;
		public int Point;
		public int Flag;
		public int LangCode;
		public int BattleWin;
		public int BattleCount;
		// Members by user uid -> role (1 leader, 2 co-leader, 3 elder, 4 apprentice).
		public readonly Dictionary<uint, int> Members = new Dictionary<uint, int>();
		public readonly List<uint> JoinRequests = new List<uint>();
		public readonly List<uint> Invites = new List<uint>();
		public readonly List<JObject> Board = new List<JObject>();

		public uint LeaderUid { get { return Members.Where(m => m.Value == 1).Select(m => m.Key).FirstOrDefault(); } }
	}

	// A shop slot of the server's catalogue: what it sells and its price in gold and/or stone for one.
	public sealed class ShopItem
	{
		public int Tid;
		public int MaxCount = 1;
		public int CardTier;
		public int Gold;
		public int Stone;
		// The troops (base_id) of the hero card that activating it makes: its card row's, which a run sets.
		public int BaseId;
	}
}
