// Stands in for the game's lobby server: the routes of the account, decks, cards and items, shop, quests, mail and ranks.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer.Lobby
{
	public sealed partial class LobbyServer
	{
		// Routes the client calls whose answer is Base() alone: nothing here keeps state they would change
		// (their costs and results are in the game's tables, which this server does not have).
		static readonly HashSet<string> s_plainRoutes = new HashSet<string>(("auth/RechargeSoulTime auth/UseSoulTime auth/GetRandomSoulStone auth/gmsSystemMsg "
			+ "auth/SelectDeckFreeBattle auth/clan/cardDonation auth/GiveUpLastBattle auth/OpenSoulShop auth/GetLimitedItems "
			+ "auth/GetLastTranID").Split(' '));

		void MapRoutes()
		{
			m_gameRoutes["game/ping"] = req => Ok();
			m_gameRoutes["game/sysmsg"] = SysMsg;
			m_gameRoutes["game/Register"] = Register;
			m_gameRoutes["game/Login"] = Login;
			m_gameRoutes["game/LoginWithHive"] = LoginWithHive;
			m_gameRoutes["game/selectInfo"] = SelectInfo;

			var a = m_authRoutes;
			a["auth/Logout"] = (u, req) => { u.LoginHash = string.Empty; return Ok(); };
			a["auth/Withdraw"] = Withdraw;
			a["auth/SaveTutorialStep"] = (u, req) => SetAndAnswer(u, req, "tutorial_step");
			a["auth/changeEmoticon"] = (u, req) => SetAndAnswer(u, req, "select_emoticon");
			a["auth/selectUnionBuff"] = (u, req) => SetAndAnswer(u, req, "selected_union_buff");
			a["auth/SelectArenaPickMode"] = (u, req) => SetAndAnswer(u, req, "arena_pick_type");
			a["auth/changeNick"] = ChangeNick;
			a["auth/GetLastCID"] = (u, req) => { var ack = Ok(); ack["last_cid"] = u.Info["last_cid"]; return ack; };
			a["auth/GetUserInfo"] = GetUserInfo;
			a["auth/GetUserInfosByUserGrade"] = GetUserInfosByUserGrade;
			a["auth/FindUser"] = FindUser;
			a["auth/ReqBattle"] = ReqBattle;

			a["auth/AddDeck"] = AddDeck;
			a["auth/UpdateDeck"] = UpdateDeck;
			a["auth/DelDeck"] = (u, req) => u.Decks.Remove(UL(req, "deck_uid")) ? Ok() : Error(ERR_NOT_FOUND, "no such deck");
			a["auth/selectInitDeck"] = SelectInitDeck;
			a["auth/clearSingle"] = ClearSingle;

			a["auth/useItem"] = UseItem;
			a["auth/GetFreeBox"] = GetFreeBox;
			a["auth/battleRewards"] = (u, req) =>
			{
				u.Set("daily_battle_win_reward", u.Int("daily_battle_win_reward") + WinBoxWins);
				var ack = Base(u, req);
				ack["result_item"] = GiveBox(u, WinBoxTid);
				ack["daily_battle_win_reward"] = u.Info["daily_battle_win_reward"];
				return ack;
			};
			a["auth/upgradeSkill"] = (u, req) => WithCard(u, req, "changed_card");
			a["auth/upgradeItem"] = (u, req) => WithCard(u, req, "changed_card");
			a["auth/activateSoulItem"] = (u, req) => WithCard(u, req, "changed_card");
			a["auth/ReqTierUp"] = (u, req) => WithCard(u, req, "card");
			a["auth/ReqTierUpByAllTrain"] = TierUpByAllTrain;
			a["auth/ChangeSkill"] = ChangeSkill;
			a["auth/ReqCraftStart"] = CraftStart;
			a["auth/ReqCraftEnd"] = CraftEnd;
			a["auth/ReqTrainOpen"] = TrainOpen;
			a["auth/ReqCraftOpen"] = CraftOpen;
			a["auth/ReqTrainStart"] = TrainStart;
			a["auth/ReqTrainEnd"] = TrainEnd;
			a["auth/unionBuffLevelup"] = (u, req) => { var ack = Base(u, req); ack["level"] = I(req, "next_level"); return ack; };
			a["auth/InitArena"] = InitArena;
			a["auth/SelectArenaCard"] = SelectArenaCard;
			a["auth/UpdateShop"] = UpdateShop;
			a["auth/BuyShopItem"] = BuyShopItem;
			// The soul shop's products are paid through the platform's billing or priced in its tables: not sold here.
			a["auth/BuySoulShop"] = (u, req) => Error(ERR_NOT_SOLD_HERE, "not sold on this server");
			a["auth/PreCheckSoulShop"] = (u, req) => Error(ERR_NOT_SOLD_HERE, "not sold on this server");

			a["auth/UpdateQuestReq"] = UpdateQuest;
			a["auth/RewardQuestReq"] = (u, req) =>
			{
				u.Quests.Remove(I(req, "quest_tid"));
				var ack = QuestAck(u, req);
				QuestReward(u, I(req, "quest_tid"), ack, ack);
				return ack;
			};
			a["auth/RemoveQuestReq"] = (u, req) => { u.Quests.Remove(I(req, "quest_tid")); return QuestAck(u, req); };
			a["auth/ResetQuestReq"] = (u, req) => QuestAck(u, req);
			a["auth/achieveRewards"] = AchieveRewards;
			a["auth/eventRewardLevel"] = EventRewardLevel;
			a["auth/getReturnReward"] = GetReturnReward;
			a["auth/eventReturnReward"] = ReturnEventAck;
			a["auth/attendanceData"] = (u, req) => new JObject { ["ERRORCODE"] = 0, ["attendance"] = Attendance != null ? Attendance.DeepClone() : null };
			a["auth/eventHottimeList"] = (u, req) => new JObject { ["ERRORCODE"] = 0, ["hottime_list"] = HotTimes.DeepClone() };

			a["auth/mailbox/getList"] = MailList;
			a["auth/mailbox/reward"] = MailReward;
			a["auth/mailbox/rewardAll"] = MailRewardAll;

			a["auth/GetRankList"] = (u, req) => RankList(I(req, "ladder_grade"));
			a["auth/GetRankTotal"] = (u, req) => RankList(0);
			a["auth/GetRank"] = GetRank;
			a["auth/GetRankTotalBackup"] = (u, req) => new JObject { ["ERRORCODE"] = 0, ["rank_name"] = S(req, "rank_name"), ["backup_list"] = new JArray() };
			a["auth/replayList"] = (u, req) => Replays(r => Played(r, u.Uid));
			a["auth/friendReplayList"] = (u, req) => Replays(r => u.Friends.Any(f => Played(r, f)));
			a["auth/clanReplayList"] = (u, req) =>
			{
				LobbyClan c;
				m_clans.TryGetValue(I(req, "clan_uid"), out c);
				return Replays(r => c != null && c.Members.Keys.Any(m => Played(r, m)));
			};
			a["auth/replayRandomList"] = (u, req) => Replays(r => (int)r["battle_mode"] != REPLAY_FREE_BATTLE
				&& Math.Max((int)r["ladder_grade1"], (int)r["ladder_grade2"]) >= I(req, "ladder_grade_min")
				&& Math.Max((int)r["ladder_grade1"], (int)r["ladder_grade2"]) <= I(req, "ladder_grade_max"));
			a["auth/replayFreeBattleList"] = (u, req) => Replays(r => (int)r["battle_mode"] == REPLAY_FREE_BATTLE && Played(r, u.Uid));

			MapSocialRoutes();
		}

		// The battle stand-in keeps each ended battle here (Net.Replay's JSON, user_uid1 the player's), with the
		// version of the player's client.
		public void AddReplay(JObject replay, ulong playerUid)
		{
			lock (m_lock)
			{
				LobbyUser u;
				if (playerUid <= uint.MaxValue && m_users.TryGetValue((uint)playerUid, out u))
					replay["version"] = u.Version;
				m_replays.Add(replay);
			}
		}

		static bool Played(JObject replay, uint userUid)
		{
			return (ulong)replay["user_uid1"] == userUid || (ulong)replay["user_uid2"] == userUid;
		}

		// The replays that match, the latest first.
		JObject Replays(Func<JObject, bool> match)
		{
			var list = new JArray(Enumerable.Reverse(m_replays).Where(match).Take(50).Select(r => r.DeepClone()));
			return new JObject { ["ERRORCODE"] = 0, ["replay_list"] = list };
		}

		JObject SysMsg(JObject req)
		{
			return new JObject
			{
				["ERRORCODE"] = 0, ["serverName"] = S(req, "server_name"),
				["lobbyServerUrl"] = m_servers.Url, ["battleServerUrl"] = m_servers.Url,
				["review_url"] = string.Empty, ["update_url"] = string.Empty, ["server_ver"] = ServerVersion,
				["min_app_ver"] = string.Empty, ["asset_bundle_ver"] = AssetBundleVersion, ["server_id"] = string.Empty,
			};
		}

		LobbyUser NewUser()
		{
			var u = new LobbyUser(m_nextUserUid++);
			// The arena deck (type 1) every account has; its cards come from the arena picks.
			ulong arenaUid = m_nextUid++;
			u.Train["state1"] = 1;  // altar 1 open (1 open, 2 training, 0 locked)
			u.Decks[arenaUid] = new JObject { ["type"] = 1, ["uid"] = arenaUid, ["name"] = "arena", ["cards"] = string.Empty };
			// Emoticon set 1 with its six slots, owned and selected (the client's default set, which it reads unchecked).
			u.Emoticons[1] = new JObject { ["tid"] = 1, ["slot1"] = 1, ["slot2"] = 1, ["slot3"] = 1, ["slot4"] = 1, ["slot5"] = 1, ["slot6"] = 1 };
			u.Set("select_emoticon", 1);
			int nextDay = NowSeconds + 86400;
			foreach (var p in u.UserShop.Properties().ToList())
				p.Value = nextDay;
			m_users[u.Uid] = u;
			return u;
		}

		JObject Register(JObject req)
		{
			string id = S(req, "userid");
			if (id.Length == 0 || m_users.Values.Any(x => x.UserId == id))
				return Error(ERR_EXISTS, "this id is taken");
			var u = NewUser();
			u.UserId = id;
			u.Password = S(req, "passwd");
			u.Set("id", id);
			return Ok();
		}

		// game/Login: the account of userid (made on first use, as a guest), if the password matches.
		JObject Login(JObject req)
		{
			string id = S(req, "userid");
			var u = id.Length > 0 ? m_users.Values.FirstOrDefault(x => x.UserId == id) : null;
			if (u == null)
			{
				u = NewUser();
				u.UserId = id.Length > 0 ? id : "guest" + u.Uid;
				u.Password = S(req, "passwd");
				u.Set("id", u.UserId);
			}
			else if (u.Password != S(req, "passwd"))
				return Error(ERR_NOT_ALLOWED, "wrong password");
			return LoginAck(u, req);
		}

		// game/LoginWithHive: the account of the platform's vid (made on first use).
		JObject LoginWithHive(JObject req)
		{
			string vid = S(req, "vid");
			var u = vid.Length > 0 ? m_users.Values.FirstOrDefault(x => x.Vid == vid) : null;
			if (u == null)
			{
				u = NewUser();
				u.Vid = vid;
				u.UserId = vid.Length > 0 ? vid : "guest" + u.Uid;
				u.Set("id", u.UserId);
				u.Set("account_type", 2);
				if (S(req, "nick").Length > 0 && !NickTaken(S(req, "nick"), u))
					u.Set("nick", S(req, "nick"));
			}
			if (S(req, "country").Length > 0)
				u.Set("country", S(req, "country"));
			return LoginAck(u, req);
		}

		JObject LoginAck(LobbyUser u, JObject req)
		{
			u.LoginHash = Guid.NewGuid().ToString("N");
			u.LastLoginAt = NowSeconds;
			u.Set("local_time_offset_min", I(req, "local_time_offset_min"));
			u.Version = S(req, "version");
			var ack = Ok();
			ack["server_time"] = NowMs;
			ack["login_hash"] = u.LoginHash;
			ack["t_user"] = u.Info.DeepClone();
			ack["t_craft"] = u.Craft.DeepClone();
			ack["t_train"] = u.Train.DeepClone();
			ack["t_user_shop"] = u.UserShop.DeepClone();
			ack["t_card"] = Map(u.Cards);
			ack["t_deck"] = Map(u.Decks);
			ack["t_quest"] = Map(u.Quests);
			var shops = new JObject();
			foreach (int market in ShopCatalogue.Keys)
				shops[market.ToString()] = Shop(u, market);
			ack["t_shop"] = shops;
			var items = new JObject();
			foreach (var tid in u.Items.Keys)
				items[tid.ToString()] = u.ItemJson(tid);
			ack["t_item"] = items;
			ack["t_emoticon"] = Map(u.Emoticons);
			ack["iap_tran_id"] = string.Empty;
			return ack;
		}

		static JObject Map<K>(Dictionary<K, JObject> d)
		{
			var o = new JObject();
			foreach (var kv in d)
				o[kv.Key.ToString()] = kv.Value.DeepClone();
			return o;
		}

		JObject SelectInfo(JObject req)
		{
			var ack = Ok();
			ack["force_vid"] = 0;
			for (int i = 1; i <= 2; i++)
			{
				string vid = S(req, "vid" + i);
				var u = vid.Length > 0 ? m_users.Values.FirstOrDefault(x => x.Vid == vid) : null;
				ack["user_nick" + i] = u != null ? u.Nick : string.Empty;
				ack["user_grade" + i] = u != null ? u.Int("user_grade") : 0;
				ack["soul_gold" + i] = u != null ? u.Int("soul_gold") : 0;
				ack["soul_stone" + i] = u != null ? u.Int("soul_stone") : 0;
				if (u != null && (int)ack["force_vid"] == 0)
					ack["force_vid"] = i;
			}
			return ack;
		}

		JObject Withdraw(LobbyUser u, JObject req)
		{
			foreach (var other in m_users.Values)
			{
				other.Friends.Remove(u.Uid);
				other.SentFriendRequests.Remove(u.Uid);
			}
			LeaveClan(u);
			m_users.Remove(u.Uid);
			return Ok();
		}

		static JObject SetAndAnswer(LobbyUser u, JObject req, string field)
		{
			u.Set(field, req[field] ?? u.Info[field]);
			return Base(u, req);
		}

		bool NickTaken(string nick, LobbyUser self)
		{
			return m_users.Values.Any(x => x != self && string.Equals(x.Nick, nick, StringComparison.OrdinalIgnoreCase));
		}

		JObject ChangeNick(LobbyUser u, JObject req)
		{
			string nick = S(req, "new_nick").Trim();
			if (!(bool)(req["is_keep"] ?? false))
			{
				if (nick.Length == 0)
					return Error(ERR_NOT_ALLOWED, "empty nick");
				if (NickTaken(nick, u))
					return Error(ERR_EXISTS, "this nick is taken");
				if (nick != u.Nick)
				{
					u.Set("nick", nick);
					u.Set("nick_change_cnt", u.Int("nick_change_cnt") + 1);
				}
			}
			var ack = Ok();
			ack["nick"] = u.Nick;
			ack["nick_change_cnt"] = u.Info["nick_change_cnt"];
			ack["soul_medal"] = u.Info["soul_medal"];
			return ack;
		}

		JObject GetUserInfo(LobbyUser u, JObject req)
		{
			LobbyUser other;
			if (!m_users.TryGetValue(U(req, "friend_uid"), out other))
				return Error(ERR_NOT_FOUND, "no such user");
			var info = other.UserData(u.Friends.Contains(other.Uid) ? 1 : -2, NowSeconds);
			foreach (var f in new[] { "hero_activate_count", "train_count", "battle_game_count", "battle_win_count", "arena_game_count",
				"arena_win_count", "arena_ticket_win", "winning_streak", "ladder_grade" })
				info[f] = other.Info[f];
			info["craft_count"] = 0;
			info["season_battle_count"] = other.Info["battle_game_count"];
			info["season_battle_win_count"] = other.Info["battle_win_count"];
			info["winning_streak_max"] = other.Info["winning_streak"];
			// The cards of the user's first deck.
			var deck = other.Decks.Values.FirstOrDefault(d => (int)d["type"] == 0);
			var cards = new JArray();
			if (deck != null)
			{
				foreach (var s in ((string)deck["cards"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					ulong uid;
					if (ulong.TryParse(s, out uid) && other.Cards.ContainsKey(uid))
						cards.Add(other.Cards[uid].DeepClone());
				}
			}
			info["cards"] = cards;
			var ack = Ok();
			ack["user_info"] = info;
			return ack;
		}

		JObject GetUserInfosByUserGrade(LobbyUser u, JObject req)
		{
			int grade = u.Int("user_grade");
			var list = new JArray(m_users.Values.Where(x => x != u && Math.Abs(x.Int("user_grade") - grade) <= 5).Take(20).Select(x => x.FindUserData()));
			return new JObject { ["ERRORCODE"] = 0, ["user_infos"] = list };
		}

		JObject FindUser(LobbyUser u, JObject req)
		{
			string nick = S(req, "nick");
			var list = new JArray(m_users.Values
				.Where(x => x != u && nick.Length > 0 && x.Nick.IndexOf(nick, StringComparison.OrdinalIgnoreCase) >= 0)
				.Take(20).Select(x => x.FindUserData()));
			return new JObject { ["ERRORCODE"] = 0, ["find_user_list"] = list };
		}

		JObject ReqBattle(LobbyUser u, JObject req)
		{
			ulong deckUid = UL(req, "deck_uid");
			// A single (challenge) battle may name no deck (0): the client asks so for the challenges.
			if (!u.Decks.ContainsKey(deckUid) && !(deckUid == 0 && S(req, "battle_mode") == "single"))
				return Error(ERR_NOT_FOUND, "no such deck");
			u.BattleDeckUid = deckUid;
			u.BattleRequestMode = S(req, "battle_mode");
			var ack = Ok();
			ack["ladder_grade"] = u.Info["ladder_grade"];
			ack["mmr"] = u.Info["mmr"];
			return ack;
		}

		JObject AddDeck(LobbyUser u, JObject req)
		{
			ulong uid = m_nextUid++;
			var deck = new JObject { ["type"] = 0, ["uid"] = uid, ["name"] = S(req, "name"), ["cards"] = S(req, "cards") };
			u.Decks[uid] = deck;
			var ack = Ok();
			ack["deck"] = deck.DeepClone();
			return ack;
		}

		JObject UpdateDeck(LobbyUser u, JObject req)
		{
			JObject deck;
			if (!u.Decks.TryGetValue(UL(req, "deck_uid"), out deck))
				return Error(ERR_NOT_FOUND, "no such deck");
			deck["name"] = S(req, "name");
			deck["cards"] = S(req, "cards");
			return Ok();
		}

		JObject SelectInitDeck(LobbyUser u, JObject req)
		{
			var cards = new JArray();
			var decks = new JObject();
			List<int> tids;
			if (StarterDecks.TryGetValue(I(req, "select_deck"), out tids))
			{
				var uids = new List<string>();
				foreach (int tid in tids)
				{
					var card = new JObject { ["uid"] = m_nextUid++, ["tid"] = tid, ["tier"] = 1 };
					u.Cards[(ulong)card["uid"]] = card;
					cards.Add(card.DeepClone());
					uids.Add(card["uid"].ToString());
				}
				ulong deckUid = m_nextUid++;
				u.Decks[deckUid] = new JObject { ["type"] = 0, ["uid"] = deckUid, ["name"] = string.Empty, ["cards"] = string.Join(",", uids) };
				decks[deckUid.ToString()] = u.Decks[deckUid].DeepClone();
			}
			var ack = Ok();
			ack["add_cards"] = cards;
			ack["decks"] = decks;
			ack["tutorial_step"] = u.Info["tutorial_step"];
			return ack;
		}

		static JObject WithCard(LobbyUser u, JObject req, string field)
		{
			var card = u.Card(UL(req, "card_uid"));
			if (card == null)
				return Error(ERR_NOT_FOUND, "no such card");
			var ack = Base(u, req);
			ack[field] = card.DeepClone();
			return ack;
		}

		// Puts the skill item skill_tid in the card's slot skill_index (1..3), using one of it when the user has one.
		static JObject ChangeSkill(LobbyUser u, JObject req)
		{
			int slot = I(req, "skill_index"), tid = I(req, "skill_tid");
			var card = u.Card(UL(req, "card_uid"));
			if (card == null || slot < 1 || slot > 3)
				return Error(ERR_NOT_FOUND, "no such card or slot");
			var ack = Base(u, req);
			ack["old_skill_tid"] = card["skill" + slot + "_tid"] ?? 0;
			ack["use_count"] = u.Items.ContainsKey(tid) ? 1 : 0;
			ack["gain_count"] = 0;
			if (u.Items.ContainsKey(tid))
				u.AddItem(tid, -1);
			card["skill" + slot + "_tid"] = tid;
			ack["skill_level"] = card["skill" + slot + "_level"] ?? 1;
			return ack;
		}

		// auth/useItem: takes one of the item. A box opens to what BoxRewards gives it; on the card card_uid, a class or troop
		// change (5011, 5012) keeps base_id and a promotion ticket (5901-5905, of tiers 1-5) raises the tier to the ticket's + 1.
		JObject UseItem(LobbyUser u, JObject req)
		{
			int tid = I(req, "tid");
			bool owned = u.Items.ContainsKey(tid);
			if (owned)
				u.AddItem(tid, -1);
			List<(int Tid, int Count)> box;
			var rewards = new JArray();
			if (owned && BoxRewards.TryGetValue(tid, out box))
				foreach (var r in box)
					rewards.Add(Reward(u, r.Tid, r.Count));
			var card = u.Card(UL(req, "card_uid"));
			var ack = Base(u, req);
			if (card != null && I(req, "base_id") > 0)
				card["base_id"] = I(req, "base_id");
			if (card != null && tid >= 5901 && tid <= 5905)
			{
				card["tier"] = tid - 5900 + 1;
				ack["updated_card"] = card.DeepClone();
			}
			ack["emoticon"] = new JObject { ["tid"] = 0 };
			ack["rewards"] = rewards;
			ack["term2week_ticket_date1"] = u.Info["term2week_ticket_date1"];
			ack["term2week_ticket_date2"] = u.Info["term2week_ticket_date2"];
			return ack;
		}

		JObject GetFreeBox(LobbyUser u, JObject req)
		{
			u.Set("last_get_free_box_time", NowSeconds);
			u.Set("free_box_get_count", u.Int("free_box_get_count") + 1);
			var ack = Base(u, req);
			ack["result_item"] = GiveBox(u, FreeBoxTid);
			ack["last_get_free_box_time"] = u.Info["last_get_free_box_time"];
			ack["free_box_get_count"] = u.Info["free_box_get_count"];
			return ack;
		}

		// A box of tid (none when 0) added to the user's items, answered as the client sets it (its count owned).
		static JObject GiveBox(LobbyUser u, int tid)
		{
			if (tid > 0)
				u.AddItem(tid, 1);
			return u.ItemJson(tid);
		}

		// The user's card of the hero tid (not an arena card), or a new one of its pieces only (tier 0).
		JObject HeroCard(LobbyUser u, int tid)
		{
			return u.Cards.Values.FirstOrDefault(c => (int)c["tid"] == tid && (int?)c["gid"] != ARENA_CARD_GID) ?? GiveCard(u, tid, 0);
		}

		// auth/clearSingle: the challenge of display number single_tutorial_tid cleared. Its first clear gains what
		// ChallengeRewards gives it (gold, stones and hero cards' pieces), answered as the gains; a repeat clear gains nothing.
		JObject ClearSingle(LobbyUser u, JObject req)
		{
			int num = I(req, "single_tutorial_tid");
			(int Gold, int Stone, (int Tid, int Count)[] Cards) gain;
			if (num <= u.Int("single_tutorial_tid") || !ChallengeRewards.TryGetValue(num, out gain))
				gain = (0, 0, new (int, int)[0]);
			u.Set("single_tutorial_tid", Math.Max(u.Int("single_tutorial_tid"), num));
			u.Give(4001, gain.Gold);
			u.Give(4002, gain.Stone);
			var ack = Base(u, req);
			ack["tutorial_step"] = u.Info["tutorial_step"];
			ack["soul_gold"] = gain.Gold;
			ack["soul_stone"] = gain.Stone;
			for (int i = 0; i < Math.Min(3, gain.Cards.Length); i++)
			{
				var card = HeroCard(u, gain.Cards[i].Tid);
				card["piece_cnt"] = ((int?)card["piece_cnt"] ?? 0) + gain.Cards[i].Count;
				ack["card" + i] = card.DeepClone();
				ack["award" + i + "_count"] = gain.Cards[i].Count;
			}
			return ack;
		}

		JObject TierUpByAllTrain(LobbyUser u, JObject req)
		{
			var ack = WithCard(u, req, "card");
			ack["user_grade"] = u.Info["user_grade"];
			ack["user_train_count"] = u.Info["train_count"];
			return ack;
		}

		// auth/ReqCraftStart: fills an empty slot (item_tid 0) with its craft until CraftSeconds from now. The crafting slot (3)
		// makes the requested item and count for CraftGold; the free treasure (1) and an extraction (2, which takes the
		// requested items) make what CraftYields gives for their slot.
		JObject CraftStart(LobbyUser u, JObject req)
		{
			int slot = I(req, "craft_index"), tid = I(req, "item_tid"), count = I(req, "craft_count");
			if (slot < 1 || slot > 3 || (int)u.Craft["item_tid" + slot] != 0)
				return Error(ERR_NOT_ALLOWED, "no such empty craft slot");
			var make = (Tid: tid, Count: count);
			if (slot != 3)
				CraftYields.TryGetValue(slot, out make);
			// The free treasure, which the client starts by itself, starts even when it makes nothing (its end is then an error).
			if (slot != 1 && (make.Tid == 0 || make.Count <= 0))
				return Error(ERR_NOT_FOUND, "nothing to make here");
			int owned;
			u.Items.TryGetValue(tid, out owned);
			if (slot == 2 && (count <= 0 || owned < count))
				return Error(ERR_NOT_FOUND, "not enough items");
			int gold = slot == 3 ? CraftGold : 0;
			if (u.Int("soul_gold") < gold)
				return Error(ERR_NOT_ENOUGH_GOLD, "not enough gold");
			u.Set("soul_gold", u.Int("soul_gold") - gold);
			if (slot == 2)
				u.AddItem(tid, -count);
			u.Craft["item_tid" + slot] = slot == 1 ? 1 : tid;
			u.Craft["end_time" + slot] = NowSeconds + CraftSeconds;
			u.Craft["add_item_tid" + slot] = make.Tid;
			u.Craft["add_item_count" + slot] = make.Count;
			var ack = Base(u, req);
			ack["craft_item_tid"] = make.Tid;
			ack["craft_dec_item_tid"] = slot == 2 ? tid : 0;
			ack["craft_dec_item_count"] = slot == 2 ? count : 0;
			ack["craft_end_time"] = u.Craft["end_time" + slot];
			return ack;
		}

		// auth/ReqCraftEnd: gives the slot's craft to the user and empties the slot. A craft not yet done ends early only on
		// the player's stones or soul time, whose price is the tables' (not charged here).
		JObject CraftEnd(LobbyUser u, JObject req)
		{
			int slot = I(req, "craft_index");
			if (slot < 1 || slot > 3 || (int)u.Craft["add_item_tid" + slot] == 0)
				return Error(ERR_NOT_FOUND, "nothing is crafted in this slot");
			if ((int)u.Craft["end_time" + slot] > NowSeconds && I(req, "use_soul_stone") == 0 && I(req, "use_soul_time") == 0)
				return Error(ERR_NOT_ALLOWED, "the craft is not done yet");
			int tid = (int)u.Craft["add_item_tid" + slot], count = (int)u.Craft["add_item_count" + slot];
			u.Give(tid, count);
			foreach (var f in new[] { "item_tid", "end_time", "add_item_tid", "add_item_count" })
				u.Craft[f + slot] = 0;
			var ack = Base(u, req);
			ack["craft_count"] = count;
			ack["craft_add_item_tid"] = tid;
			ack["craft_add_item_count"] = count;
			return ack;
		}

		JObject TrainOpen(LobbyUser u, JObject req)
		{
			int altar = I(req, "altar_index");
			if (altar < 1 || altar > 3)
				return Error(ERR_NOT_FOUND, "no such altar");
			u.Train["state" + altar] = 1;
			var ack = Base(u, req);
			ack["train_altar_index"] = altar;
			ack["train_state"] = 1;
			return ack;
		}

		// Opens a locked craft slot (2 extraction, 3 crafting; its item_tid below 0) for CraftOpenStones stones.
		JObject CraftOpen(LobbyUser u, JObject req)
		{
			int index = I(req, "craft_index");
			if (index < 2 || index > 3 || (int)u.Craft["item_tid" + index] >= 0)
				return Error(ERR_NOT_FOUND, "no such locked craft slot");
			if (u.Int("soul_stone") < CraftOpenStones)
				return Error(ERR_NOT_ENOUGH_STONE, "not enough stone");
			u.Set("soul_stone", u.Int("soul_stone") - CraftOpenStones);
			u.Craft["item_tid" + index] = 0;
			var ack = Base(u, req);
			ack["craft_index"] = index;
			ack["soul_stone"] = u.Info["soul_stone"];
			return ack;
		}

		// Training takes its time from the tables: here it ends at once.
		JObject TrainStart(LobbyUser u, JObject req)
		{
			int altar = I(req, "altar_index");
			var card = u.Card(UL(req, "card_uid"));
			if (altar < 1 || altar > 3 || card == null || (int)u.Train["state" + altar] != 1)
				return Error(ERR_NOT_FOUND, "no such open altar or card");
			u.Train["state" + altar] = 2;
			u.Train["card_uid" + altar] = card["uid"];
			u.Train["end_time" + altar] = NowSeconds;
			var ack = Base(u, req);
			ack["train_altar_index"] = altar;
			ack["train_altar_uid"] = card["uid"];
			ack["train_altar_time"] = u.Train["end_time" + altar];
			ack["train_state"] = 2;
			ack["piece_cnt"] = card["piece_cnt"] ?? 0;
			return ack;
		}

		JObject TrainEnd(LobbyUser u, JObject req)
		{
			int altar = I(req, "altar_index");
			var card = u.Card(UL(req, "card_uid"));
			if (altar < 1 || altar > 3 || card == null)
				return Error(ERR_NOT_FOUND, "no such altar or card");
			u.Train["state" + altar] = 1;
			u.Train["card_uid" + altar] = 0;
			u.Train["end_time" + altar] = 0;
			var ack = Base(u, req);
			ack["train_altar_index"] = altar;
			ack["train_state"] = u.Train["state" + altar];
			ack["card_training_cnt"] = card["training_cnt"] ?? 0;
			ack["user_train_count"] = u.Info["train_count"];
			return ack;
		}

		JObject InitArena(LobbyUser u, JObject req)
		{
			var arena = u.Decks.Values.FirstOrDefault(d => (int)d["type"] > 0);
			if (arena != null)
				arena["cards"] = string.Empty;
			u.Set("arena_ticket_win", 0);
			var ack = Base(u, req);
			ack["arena_select_index"] = u.Info["arena_select_group"];
			ack["arena_reset_time"] = u.Info["arena_reset_time"];
			ack["arena_ticket"] = u.Info["arena_ticket"];
			ack["new_arena_cards"] = new JArray();
			ack["rewards"] = new JArray();
			return ack;
		}

		// A pick of the current group (arena_card_index): the user's arena card (gid 1) whose seq_num is select_index,
		// not yet picked, joins the arena deck and the next group comes. The choices are the user's arena cards; the
		// tables that deal them are not here, so no new ones are dealt.
		JObject SelectArenaCard(LobbyUser u, JObject req)
		{
			var arena = u.Decks.Values.FirstOrDefault(d => (int)d["type"] > 0);
			if (arena == null)
				return Error(ERR_NOT_FOUND, "no arena deck");
			if (I(req, "arena_card_index") != u.Int("arena_select_group"))
				return Error(ERR_NOT_ALLOWED, "not the current pick");
			var picked = ((string)arena["cards"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			var card = u.Cards.Values.FirstOrDefault(c => (int?)c["gid"] == ARENA_CARD_GID && (int?)c["seq_num"] == I(req, "select_index")
				&& !picked.Contains(c["uid"].ToString()));
			if (card == null)
				return Error(ERR_NOT_FOUND, "no such arena card");
			picked.Add(card["uid"].ToString());
			arena["cards"] = string.Join(",", picked);
			u.Set("arena_select_group", u.Int("arena_select_group") + 1);
			var ack = Ok();
			ack["arena_select_index"] = u.Info["arena_select_group"];
			ack["deck"] = arena["cards"];
			ack["card"] = card.DeepClone();
			ack["new_arena_cards"] = new JArray();
			return ack;
		}

		JObject Shop(LobbyUser u, int market)
		{
			var shop = new JObject();
			Dictionary<int, ShopItem> slots;
			if (ShopCatalogue.TryGetValue(market, out slots))
			{
				foreach (var kv in slots)
				{
					int bought;
					u.ShopBought.TryGetValue((market, kv.Key), out bought);
					shop[kv.Key.ToString()] = new JObject { ["tid"] = kv.Value.Tid, ["max_cnt"] = kv.Value.MaxCount, ["buy_cnt"] = bought, ["card_tier"] = kv.Value.CardTier };
				}
			}
			return shop;
		}

		JObject UpdateShop(LobbyUser u, JObject req)
		{
			int market = I(req, "market_id");
			int next = NowSeconds + 86400;
			u.UserShop[market == 4 ? "reset_time4" : "reset_time1"] = next;
			foreach (var key in u.ShopBought.Keys.Where(k => market == 4 ? k.Item1 == 4 : k.Item1 != 4).ToList())
				u.ShopBought.Remove(key);
			var ack = Base(u, req);
			ack["shop_reset_time"] = next;
			for (int m = 1; m <= 4; m++)
				ack["shop_item" + m] = Shop(u, m);
			return ack;
		}

		// auth/BuyShopItem: buys buy_count of a catalogue slot when the user has the gold and stone for it.
		JObject BuyShopItem(LobbyUser u, JObject req)
		{
			int market = I(req, "market_id"), index = I(req, "shop_index"), count = Math.Max(1, I(req, "buy_count"));
			Dictionary<int, ShopItem> slots;
			ShopItem item;
			if (!ShopCatalogue.TryGetValue(market, out slots) || !slots.TryGetValue(index, out item))
				return Error(ERR_NOT_FOUND, "no such shop item");
			int bought;
			u.ShopBought.TryGetValue((market, index), out bought);
			if (bought + count > item.MaxCount)
				return Error(ERR_SOLD_OUT, "sold out");
			if (u.Int("soul_gold") < item.Gold * count)
				return Error(ERR_NOT_ENOUGH_GOLD, "not enough gold");
			if (u.Int("soul_stone") < item.Stone * count)
				return Error(ERR_NOT_ENOUGH_STONE, "not enough stone");
			// With buy_tier, the temple's hero is activated at that tier instead of its pieces bought.
			int tier = I(req, "buy_tier");
			var hero = tier > 0 ? HeroCard(u, item.Tid) : null;
			if (hero != null && (int)hero["tier"] > 0)
				return Error(ERR_EXISTS, "this hero is owned");
			u.Set("soul_gold", u.Int("soul_gold") - item.Gold * count);
			u.Set("soul_stone", u.Int("soul_stone") - item.Stone * count);
			u.ShopBought[(market, index)] = bought + count;
			u.Set("shop_buy_count", u.Int("shop_buy_count") + 1);
			if (hero != null)
			{
				hero["tier"] = tier;
				hero["base_id"] = hero["base_id"] ?? item.BaseId;
			}
			else
				u.AddItem(item.Tid, count);
			var ack = Base(u, req);
			ack["hero_info"] = hero != null ? hero.DeepClone() : null;
			ack["piece_items"] = u.ItemJson(item.Tid);
			ack["shop_buy_item"] = Shop(u, market)[index.ToString()];
			ack["shop_buy_count"] = u.Info["shop_buy_count"];
			ack["add_exp"] = 0;
			return ack;
		}

		JObject UpdateQuest(LobbyUser u, JObject req)
		{
			JObject quest;
			if (!u.Quests.TryGetValue(I(req, "quest_tid"), out quest))
				return Error(ERR_NOT_FOUND, "no such quest");
			quest["cnt"] = (int)quest["cnt"] + 1;
			var ack = Ok();
			ack["UpdateQuest"] = new JObject { [quest["tid"].ToString()] = quest.DeepClone() };
			return ack;
		}

		static JObject QuestAck(LobbyUser u, JObject req)
		{
			var ack = Ok();
			foreach (var f in new[] { "daily_quest_count", "daily_battle_win_count", "daily_battle_win_reward", "attendance_reward", "exp" })
				ack[f] = u.Info[f];
			ack["new_quests"] = new JObject();
			return ack;
		}

		// Each achievement's reward from QuestRewards, one reward info each.
		JObject AchieveRewards(LobbyUser u, JObject req)
		{
			var ack = Ok();
			var infos = new JArray();
			ack["exp"] = u.Info["exp"];
			foreach (var tid in (req["achieve_list"] as JArray ?? new JArray()))
			{
				u.Quests.Remove((int)tid);
				var info = new JObject();
				QuestReward(u, (int)tid, info, ack);
				infos.Add(info);
			}
			ack["reward_infos"] = infos;
			return ack;
		}

		// The reward QuestRewards gives the quest, given and answered where the client reads it: gold, stones and medals as the
		// info's reward_soul_gold, _stone and _medal, exp (4006) as the answer's add_exp, else the info's reward_item.
		void QuestReward(LobbyUser u, int questTid, JObject info, JObject ack)
		{
			(int Tid, int Count) r;
			if (!QuestRewards.TryGetValue(questTid, out r))
				return;
			if (r.Tid == 4006)
			{
				u.Set("exp", u.Int("exp") + r.Count);
				ack["add_exp"] = ((int?)ack["add_exp"] ?? 0) + r.Count;
				ack["exp"] = u.Info["exp"];
				return;
			}
			string field = r.Tid == 4001 ? "reward_soul_gold" : r.Tid == 4002 ? "reward_soul_stone" : r.Tid == 4004 ? "reward_soul_medal" : null;
			if (field == null)
			{
				info["reward_item"] = Reward(u, r.Tid, r.Count);
				return;
			}
			u.Give(r.Tid, r.Count);
			info[field] = r.Count;
		}

		// A reward given to the user, as the client applies it (Net.ApplyReward).
		static JObject Reward(LobbyUser u, int tid, int count)
		{
			u.Give(tid, count);
			return new JObject { ["reward_type"] = 1, ["tid"] = tid, ["reward_count"] = count, ["cnt"] = count, ["extra"] = 0 };
		}

		// auth/eventRewardLevel: the level-up reward of the lowest level in LevelRewards above the last claimed that the
		// user's grade has reached.
		JObject EventRewardLevel(LobbyUser u, JObject req)
		{
			int claimed = u.Int("event_reward_level"), grade = u.Int("user_grade");
			var next = LevelRewards.Keys.Where(l => l > claimed && l <= grade).OrderBy(l => l).ToList();
			if (next.Count == 0)
				return Error(ERR_NOT_FOUND, "no level-up reward left");
			u.Set("event_reward_level", next[0]);
			var ack = Ok();
			ack["event_reward_level"] = next[0];
			ack["reward"] = Reward(u, LevelRewards[next[0]].Tid, LevelRewards[next[0]].Count);
			return ack;
		}

		// auth/eventReturnReward: the return event the run gives (none by default), its list the ReturnRewards by criterion.
		JObject ReturnEventAck(LobbyUser u, JObject req)
		{
			var ack = Ok();
			ack["return_reward_value"] = u.Int("return_reward_value");
			if (ReturnEvent != null)
			{
				var ev = (JObject)ReturnEvent.DeepClone();
				ev["refund_list"] = new JArray(ReturnRewards.OrderBy(r => r.Key).Select(r => new JObject
					{ ["refund_criteria"] = r.Key, ["reward_id"] = r.Value.Tid, ["refund_count"] = r.Value.Count }));
				ack["return_reward"] = ev;
			}
			return ack;
		}

		// auth/getReturnReward: the return reward of refund_criteria in ReturnRewards, once, above the last claimed.
		JObject GetReturnReward(LobbyUser u, JObject req)
		{
			int criterion = I(req, "refund_criteria");
			(int Tid, int Count) reward;
			if (criterion <= u.Int("return_reward_value") || !ReturnRewards.TryGetValue(criterion, out reward))
				return Error(ERR_NOT_FOUND, "no such return reward left");
			u.Set("return_reward_value", criterion);
			var ack = Ok();
			ack["return_reward_value"] = criterion;
			ack["reward"] = Reward(u, reward.Tid, reward.Count);
			return ack;
		}

		JObject MailList(LobbyUser u, JObject req)
		{
			var mails = new JObject();
			foreach (var kv in u.Mails)
				mails[kv.Key.ToString()] = kv.Value.DeepClone();
			return new JObject { ["ERRORCODE"] = 0, ["mails"] = mails, ["refresh"] = true };
		}

		// Takes one mail's reward into the user's state and answers it the way the client applies it.
		static JObject TakeMail(LobbyUser u, JObject mail)
		{
			int tid = (int)mail["item_tid"], count = (int)mail["item_count"];
			u.Mails.Remove((long)mail["mail_id"]);
			var reward = Reward(u, tid, count);
			reward["mail_id"] = mail["mail_id"];
			return reward;
		}

		JObject MailReward(LobbyUser u, JObject req)
		{
			JObject mail;
			if (!u.Mails.TryGetValue((long?)req["mail_id"] ?? 0, out mail))
				return Error(ERR_NOT_FOUND, "no such mail");
			var ack = Ok();
			ack["reward"] = TakeMail(u, mail);
			return ack;
		}

		JObject MailRewardAll(LobbyUser u, JObject req)
		{
			var rewards = new JArray();
			foreach (var mail in u.Mails.Values.ToList())
				rewards.Add(TakeMail(u, mail));
			return new JObject { ["ERRORCODE"] = 0, ["rewards"] = rewards };
		}

		List<LobbyUser> Ranked(int ladderGrade)
		{
			return m_users.Values.Where(x => ladderGrade <= 0 || x.Int("ladder_grade") == ladderGrade)
				.OrderByDescending(x => x.Int("mmr")).ThenBy(x => x.Uid).ToList();
		}

		JObject RankList(int ladderGrade)
		{
			var rows = new JArray();
			int rank = 0;
			foreach (var x in Ranked(ladderGrade).Take(100))
			{
				rows.Add(new JObject
				{
					["rank"] = ++rank, ["user_uid"] = x.Uid, ["nick_name"] = x.Nick, ["user_grade"] = x.Info["user_grade"],
					["ladder_grade"] = x.Info["ladder_grade"], ["score"] = x.Info["mmr"],
				});
			}
			// The client reads the rows from one JSON string.
			return new JObject { ["ERRORCODE"] = 0, ["rank_list"] = rows.ToString(Formatting.None) };
		}

		JObject GetRank(LobbyUser u, JObject req)
		{
			var ack = Ok();
			ack["total_rank"] = Ranked(0).IndexOf(u) + 1;
			ack["ladder_rank"] = Ranked(u.Int("ladder_grade")).IndexOf(u) + 1;
			ack["season_battle_count"] = u.Info["battle_game_count"];
			ack["season_battle_win_count"] = u.Info["battle_win_count"];
			ack["season_end_time"] = 0;
			return ack;
		}
	}
}
