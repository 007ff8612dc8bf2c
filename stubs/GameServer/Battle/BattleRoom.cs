// Stands in for the game's battle server: one battle between the player (team 1) and an opponent the
// server plays (team 2), which draws and ends each of its turns at once. Phases: login (authentic,
// StartBattle), BattleReady (AllHand, AllBoardUnit), the mulligan (ChangeHandReq or its time-out, then
// the first YourTurn), the turns (each request answered with the actions as applied and a `secure`
// that releases the client's waiting request), the end (EndBattle, or EndSingleBattle in single mode).
// Each team is sent the battle as its side sees it; an observer of a team gets the team's StartBattle,
// on its BattleReady the team's hand and board as they stand, then the team's packets as they come; what
// a team was sent is the team's replay once the battle ends.
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer.Battle
{
	public sealed class BattleRoom
	{
		public enum Phases
		{
			WaitReady,
			Mulligan,
			Playing,
			Ended,
		}

		// ErrorMessage numbers: 0 only shows the message, 187 is one the client takes as "the battle is
		// over", 153 as "the position is occupied".
		const int ErrorInvalid = 0;
		const int ErrorBattleOver = 187;
		const int ErrorTileTaken = 153;

		readonly BattleServer m_server;
		readonly List<JObject> m_board = new List<JObject>();
		readonly Timer m_timer;
		readonly DateTime m_start = DateTime.UtcNow;
		double m_mulliganEndTime;
		double m_nextTurnTime;
		ulong m_nextUid = 9000000000UL;
		// What each team (index team - 1) has been sent from StartBattle on, in order: the event name and its argument.
		readonly List<KeyValuePair<string, JToken>>[] m_sent = { new List<KeyValuePair<string, JToken>>(), new List<KeyValuePair<string, JToken>>() };
		// The connections watching the battle, with the team each watches, and those of them that are ready (set up
		// after StartBattle), which get the team's packets.
		readonly Dictionary<SocketIOConnection, int> m_observers = new Dictionary<SocketIOConnection, int>();
		readonly HashSet<SocketIOConnection> m_readyObservers = new HashSet<SocketIOConnection>();

		internal BattleRoom(BattleServer server, string roomId, string mode, int challengeId, BattlePlayer player)
		{
			m_server = server;
			RoomId = roomId;
			Mode = mode;
			ChallengeId = mode == "single" ? challengeId : 0;
			StageTid = server.StageTid;
			Player = player;
			Player.Team = 1;
			// The opponent plays a copy of the player's deck under its own card uids.
			var copy = new List<JObject>();
			foreach (JObject card in player.Deck)
			{
				var c = (JObject)card.DeepClone();
				c["uid"] = m_nextUid++;
				copy.Add(c);
			}
			Opponent = new BattlePlayer(player.UserUid == 1 ? 2UL : 1UL, "AI", copy);
			Opponent.Team = 2;
			foreach (BattlePlayer side in new[] { Player, Opponent })
			{
				side.Shuffle(server.Random);
				for (int i = 0; i < server.HandSize; i++)
				{
					side.Draw();
				}
				side.Resource = server.StartResource;
			}
			foreach (BattlePlayer side in new[] { Player, Opponent })
			{
				m_sent[side.Team - 1].Add(new KeyValuePair<string, JToken>("StartBattle", StartBattle(side)));
			}
			m_timer = new Timer(OnTimer);
		}

		public string RoomId { get; private set; }
		/// <summary>The BattleNetMode name the client asked for: single, battle, arena or free_battle.</summary>
		public string Mode { get; private set; }
		public int ChallengeId { get; private set; }
		public int StageTid { get; private set; }
		public BattlePlayer Player { get; private set; }
		public BattlePlayer Opponent { get; private set; }
		public Phases Phase { get; private set; }
		/// <summary>0 until the first turn; odd turns are team 1's.</summary>
		public int Turn { get; private set; }
		/// <summary>The winning team once the battle has ended (0 before).</summary>
		public int WinTeam { get; private set; }
		/// <summary>The units on the board (Net.CardData's JSON with x, z, team, soldierCount, moveTurn, attackTurn).</summary>
		public IList<JObject> Board
		{
			get
			{
				lock (this)
				{
					return m_board.ConvertAll(unit => (JObject)unit.DeepClone());
				}
			}
		}

		internal static bool IsUnit(int tid) { return 0 < tid && tid <= 100; }
		internal static bool IsHero(int tid) { return 101 <= tid && tid < 1000; }
		internal static bool IsMagic(int tid) { return 1001 <= tid && tid < 3000; }

		static double Now()
		{
			return (DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds;
		}

		BattlePlayer Active
		{
			get { return Turn == 0 ? null : (Turn % 2 == 1 ? (Player.Team == 1 ? Player : Opponent) : (Player.Team == 2 ? Player : Opponent)); }
		}

		BattlePlayer Other(BattlePlayer side)
		{
			return side == Player ? Opponent : Player;
		}

		#region connections
		/// <summary>Login (started false: StartBattle follows) or reconnect to a running battle (snapshots follow).</summary>
		internal void Join(SocketIOConnection connection, bool started)
		{
			lock (this)
			{
				connection.Tag = this;
				Player.Connection = connection;
				connection.Emit("authentic");
				if (!started || Phase == Phases.WaitReady)
				{
					connection.Emit("StartBattle", StartBattle(Player));
				}
				else
				{
					connection.Emit("AllHand", AllHand(Player));
					connection.Emit("AllBoardUnit", AllBoardUnit(Player));
				}
				Schedule();
			}
		}

		/// <summary>An observer of the team: authentic and the team's StartBattle; the rest follows its BattleReady.</summary>
		internal void Watch(SocketIOConnection connection, int team)
		{
			lock (this)
			{
				connection.Tag = this;
				m_observers[connection] = team;
				connection.Emit("authentic");
				connection.Emit("StartBattle", m_sent[team - 1][0].Value);
			}
		}

		// The battle waits for the player to come back (ReconnectReq); its clock stops meanwhile. The
		// real server tells the other side with UserLeave; here the other side is the server itself.
		internal void Leave(SocketIOConnection connection)
		{
			lock (this)
			{
				m_observers.Remove(connection);
				m_readyObservers.Remove(connection);
				if (Player.Connection == connection)
				{
					Player.Connection = null;
					Schedule();
				}
			}
		}

		// An observer sends its ready (set up: it gets the team's hand and board as they stand, as a player who comes
		// back does, then the team's packets), the snapshot requests and its logout only.
		void HandleObserver(SocketIOConnection connection, string eventName)
		{
			BattlePlayer side = m_observers[connection] == Player.Team ? Player : Opponent;
			switch (eventName)
			{
				case "BattleReady":
					connection.Emit("AllHand", AllHand(side));
					connection.Emit("AllBoardUnit", AllBoardUnit(side));
					m_readyObservers.Add(connection);
					break;
				case "AllHandReq":
					connection.Emit("AllHand", AllHand(side));
					break;
				case "AllBoardUnitReq":
					connection.Emit("AllBoardUnit", AllBoardUnit(side));
					break;
				case "BattleLogout":
					m_observers.Remove(connection);
					m_readyObservers.Remove(connection);
					break;
			}
		}
		#endregion

		internal void Handle(SocketIOConnection connection, string eventName, JObject req)
		{
			lock (this)
			{
				if (m_observers.ContainsKey(connection))
				{
					HandleObserver(connection, eventName);
					return;
				}
				if (connection != Player.Connection)
				{
					return;
				}
				if (Phase == Phases.Ended)
				{
					if (eventName != "BattleLogout")
					{
						BattleServer.SendError(connection, ErrorBattleOver, "the battle is over", (int?)req["seq_num"] ?? 0, (int?)req["team"] ?? -1);
					}
					return;
				}
				switch (eventName)
				{
					case "BattleReady":
						Ready();
						break;
					case "AllHandReq":
						connection.Emit("AllHand", AllHand(Player));
						break;
					case "AllBoardUnitReq":
						connection.Emit("AllBoardUnit", AllBoardUnit(Player));
						break;
					case "ChangeHandReq":
						ChangeHand(req);
						break;
					case "EndTurnReq":
						EndTurn(req);
						break;
					case "UseCardReq":
						UseCard(req);
						break;
					case "MoveReq":
						Move(req);
						break;
					case "AttackReq":
						Attack(req);
						break;
					case "DirectionReq":
						Send(Player, "direction", new JArray(Action("direction", new JObject { ["action_id"] = (int?)req["action_id"] ?? 0 })));
						break;
					case "UseEmoticonReq":
						SendBoth("UseEmoticon", Action("useEmoticon", new JObject {
							["emoticon_team"] = Player.Team,
							["emoticon_index"] = (int?)req["emoticon_index"] ?? 0,
							["delay"] = 0,
							["select_emoticon"] = Player.SelectEmoticon,
						}));
						break;
					case "UpdateUnitReq":
						UpdateCard(req, true);
						break;
					case "UpdateHandReq":
						UpdateCard(req, false);
						break;
					case "CheatWinLoseReq":
						End((int?)req["team"] ?? Player.Team);
						break;
					case "BattleLogout":
						End(Opponent.Team);
						break;
				}
			}
		}

		// Sends the packet to the side's player and to the side's observers, and keeps it for the side's replay.
		void Send(BattlePlayer side, string eventName, JToken arg)
		{
			m_sent[side.Team - 1].Add(new KeyValuePair<string, JToken>(eventName, arg.DeepClone()));
			if (side.Connection != null)
			{
				side.Connection.Emit(eventName, arg);
			}
			foreach (KeyValuePair<SocketIOConnection, int> observer in m_observers)
			{
				if (observer.Value == side.Team && m_readyObservers.Contains(observer.Key))
				{
					observer.Key.Emit(eventName, arg);
				}
			}
		}

		void SendBoth(string eventName, JToken arg)
		{
			Send(Player, eventName, arg);
			Send(Opponent, eventName, arg);
		}

		// The actions of the player's request: the player gets them with the request's secure, the other side without.
		void SendActions(string eventName, JObject req, params JObject[] actions)
		{
			var mine = new JArray(actions);
			mine.Add(Secure(req));
			Send(Player, eventName, mine);
			Send(Opponent, eventName, new JArray(actions));
		}

		static JObject Action(string name, JObject fields)
		{
			var action = new JObject { ["action"] = name };
			action.Merge(fields);
			return action;
		}

		static JObject Secure(JObject req)
		{
			return Action("secure", new JObject { ["seq_num"] = (int?)req["seq_num"] ?? 0, ["team"] = (int?)req["team"] ?? 0 });
		}

		void Reject(JObject req, int errorId, string msg)
		{
			if (Player.Connection != null)
			{
				BattleServer.SendError(Player.Connection, errorId, msg, (int?)req["seq_num"] ?? 0, (int?)req["team"] ?? Player.Team);
			}
		}

		#region snapshots
		// The snapshots as the side sees them.
		JObject StartBattle(BattlePlayer side)
		{
			BattlePlayer other = Other(side);
			return new JObject {
				["my_user_uid"] = side.UserUid,
				["my_user_name"] = side.Name,
				["my_mmr"] = side.Mmr,
				["my_user_grade"] = side.Grade,
				["my_ladder_grade"] = side.LadderGrade,
				["my_clan_flag"] = side.ClanFlag,
				["my_clan_name"] = side.ClanName,
				["my_selected_union_buff"] = 0,
				["my_union_lv"] = 0,
				["my_team"] = side.Team,
				["my_tid"] = new JArray(side.HeroTids()),
				["my_select_emoticon"] = side.SelectEmoticon,
				["opponent_clan_flag"] = other.ClanFlag,
				["opponent_selected_union_buff"] = 0,
				["opponent_union_lv"] = 0,
				["challenge_id"] = ChallengeId,
				["opponent_user_uid"] = other.UserUid,
				["opponent_user_name"] = other.Name,
				["opponent_mmr"] = other.Mmr,
				["opponent_user_grade"] = other.Grade,
				["opponent_ladder_grade"] = other.LadderGrade,
				["opponent_clan_name"] = other.ClanName,
				["stage_tid"] = StageTid,
				["room_id"] = RoomId,
				["battle_mode"] = Mode,
				["opponent_tid"] = new JArray(other.HeroTids()),
				["opponent_select_emoticon"] = other.SelectEmoticon,
			};
		}

		JObject AllHand(BattlePlayer side)
		{
			return new JObject {
				["my_deck_count"] = side.Deck.Count,
				["next_card"] = side.NextCard(),
				["hands"] = new JArray(side.Hand.ToArray()),
				["my_union_tid"] = 0,
				["opponent_union_tid"] = 0,
				["turn_count"] = Turn,
				["mulligan_end_time"] = m_mulliganEndTime,
				["my_gain_glod"] = 0,
				["opponent_gain_glod"] = 0,
				["my_point"] = 0,
				["opponent_point"] = 0,
			};
		}

		JObject AllBoardUnit(BattlePlayer side)
		{
			BattlePlayer other = Other(side);
			return new JObject {
				["turn_count"] = Turn,
				["all_board"] = new JArray(m_board.ToArray()),
				["tile_buffs"] = new JArray(),
				["drop_item_list"] = new JArray(),
				["regen_tiles"] = new JArray(),
				["my_res_count"] = side.Resource,
				["my_deck_count"] = side.Deck.Count,
				["my_hand_count"] = side.Hand.Count,
				["my_gain_item_count"] = 0,
				["opponent_res_count"] = other.Resource,
				["opponent_deck_count"] = other.Deck.Count,
				["opponent_hand_count"] = other.Hand.Count,
				["opponent_gain_item_count"] = 0,
				["next_turn_time"] = m_nextTurnTime,
				["server_time"] = Now(),
			};
		}
		#endregion

		#region start and turns
		void Ready()
		{
			if (Phase == Phases.WaitReady)
			{
				Phase = Phases.Mulligan;
				m_mulliganEndTime = Now() + m_server.MulliganSeconds * 1000.0;
				// The server's side is ready at once.
				foreach (BattlePlayer side in new[] { Player, Opponent })
				{
					Send(side, "AllHand", AllHand(side));
					Send(side, "AllBoardUnit", AllBoardUnit(side));
				}
			}
			else
			{
				Player.Connection.Emit("AllHand", AllHand(Player));
				Player.Connection.Emit("AllBoardUnit", AllBoardUnit(Player));
			}
			Schedule();
		}

		void ChangeHand(JObject req)
		{
			if (Phase != Phases.Mulligan)
			{
				return;
			}
			var removed = new JArray();
			var changed = new JArray();
			for (int i = 1; i <= 6; i++)
			{
				ulong uid = (ulong?)req["card_uid" + i] ?? 0;
				JObject card = uid == 0 ? null : Player.FindInHand(uid);
				if (card == null)
				{
					continue;
				}
				Player.Hand.Remove(card);
				removed.Add(uid);
				JObject drawn = Player.Draw();
				if (drawn != null)
				{
					changed.Add(drawn);
				}
				Player.Deck.Add(card);
			}
			Send(Player, "ChangeHand", new JObject {
				["remove_card_uid_list"] = removed,
				["change_card_list"] = changed,
				["next_card"] = Player.NextCard(),
				["my_deck_count"] = Player.Deck.Count,
			});
			StartTurns();
		}

		void StartTurns()
		{
			Phase = Phases.Playing;
			// The server's side keeps its hand.
			Send(Opponent, "ChangeHand", new JObject {
				["remove_card_uid_list"] = new JArray(),
				["change_card_list"] = new JArray(),
				["next_card"] = Opponent.NextCard(),
				["my_deck_count"] = Opponent.Deck.Count,
			});
			StartTurn(null);
		}

		// Starts the next turn; secure (the player's end-turn acknowledgement) goes with it.
		void StartTurn(JObject secure)
		{
			Turn++;
			BattlePlayer side = Active;
			m_nextTurnTime = Now() + m_server.TurnSeconds * 1000.0;
			var actions = new JArray();
			actions.Add(Action("turnStart", new JObject { ["turn"] = Turn }));
			// Each side's first turn is played with its start resource.
			if (Turn > 2 && m_server.TurnResource != 0)
			{
				side.Resource += m_server.TurnResource;
				actions.Add(Action("addResource", new JObject {
					["resource_info"] = new JObject {
						["x"] = side.Team == 1 ? m_server.Team1BaseX : m_server.Team2BaseX,
						["z"] = side.Team == 1 ? m_server.Team1BaseZ : m_server.Team2BaseZ,
						["count"] = m_server.TurnResource,
						["team"] = side.Team,
					},
					["buff_tid"] = 0,
					["union_tid"] = 0,
					["skill_tid"] = 0,
				}));
			}
			JObject drawn = side.Draw();
			// Each team sees its own draw, and that the other side drew; secure is the player's.
			foreach (BattlePlayer to in new[] { Player, Opponent })
			{
				var seen = new JArray(actions);
				if (drawn != null && side == to)
				{
					seen.Add(Action("popupCard", new JObject {
						["user_uid"] = side.UserUid,
						["caster_card_uid"] = 0,
						["card"] = drawn,
						["next_card"] = side.NextCard(),
					}));
				}
				else if (drawn != null)
				{
					seen.Add(Action("opponentPopupCard", new JObject { ["user_uid"] = side.UserUid, ["caster_card_uid"] = 0 }));
				}
				seen.Add(Action("nextTurnTime", new JObject { ["next_turn_time"] = m_nextTurnTime }));
				if (secure != null && to == Player)
				{
					seen.Add(secure);
				}
				Send(to, side == to ? "YourTurn" : "OpponentTurn", seen);
			}

			if (side == Opponent)
			{
				// The server's side does nothing but end its turn.
				StartTurn(null);
				return;
			}
			Schedule();
		}

		void EndTurn(JObject req)
		{
			if (Phase != Phases.Playing || Active != Player)
			{
				Reject(req, ErrorInvalid, "not your turn");
				return;
			}
			StartTurn(Secure(req));
		}

		// The mulligan and the player's turn end by themselves when their time is up, while the player is connected.
		void Schedule()
		{
			double end = 0;
			if (Player.Connection != null && Phase == Phases.Mulligan)
			{
				end = m_mulliganEndTime;
			}
			else if (Player.Connection != null && Phase == Phases.Playing && Active == Player)
			{
				end = m_nextTurnTime;
			}
			if (end <= 0)
			{
				m_timer.Change(Timeout.Infinite, Timeout.Infinite);
				return;
			}
			m_timer.Change((long)Math.Max(0, end - Now()), Timeout.Infinite);
		}

		void OnTimer(object state)
		{
			lock (this)
			{
				if (Player.Connection == null || Now() < (Phase == Phases.Mulligan ? m_mulliganEndTime : m_nextTurnTime))
				{
					Schedule();
					return;
				}
				if (Phase == Phases.Mulligan)
				{
					StartTurns();
				}
				else if (Phase == Phases.Playing && Active == Player)
				{
					StartTurn(null);
				}
			}
		}
		#endregion

		#region requests
		JObject UnitAt(int x, int z)
		{
			return m_board.Find(unit => (int?)unit["x"] == x && (int?)unit["z"] == z);
		}

		JObject Unit(ulong uid)
		{
			return m_board.Find(unit => BattlePlayer.Uid(unit) == uid);
		}

		static bool OnBoard(int x, int z)
		{
			return 0 <= x && x < BattleServer.MaxX && 0 <= z && z < BattleServer.MaxZ;
		}

		bool IsBase(int team, int x, int z)
		{
			return team == 1 ? (x == m_server.Team1BaseX && z == m_server.Team1BaseZ) : (x == m_server.Team2BaseX && z == m_server.Team2BaseZ);
		}

		// Checks that the request is the player's, in the player's turn, and its tile is on the board.
		bool CanAct(JObject req, out int x, out int z)
		{
			x = (int?)req["x"] ?? -1;
			z = (int?)req["z"] ?? -1;
			if (Phase != Phases.Playing || Active != Player)
			{
				Reject(req, ErrorInvalid, "not your turn");
				return false;
			}
			if (!OnBoard(x, z))
			{
				Reject(req, ErrorInvalid, "no such tile");
				return false;
			}
			return true;
		}

		void UseCard(JObject req)
		{
			int x, z;
			if (!CanAct(req, out x, out z))
			{
				return;
			}
			ulong uid = (ulong?)req["card_uid"] ?? 0;
			JObject card = Player.FindInHand(uid);
			if (card == null)
			{
				Reject(req, ErrorInvalid, "no such card in hand");
				return;
			}
			int tid = BattlePlayer.Tid(card);
			if (IsMagic(tid))
			{
				// A tactic card is shown and spent; its effect is not played here.
				Player.Hand.Remove(card);
				SendActions("UseMagicCard", req,
					Action("useMagicCard", new JObject {
						["user_uid"] = Player.UserUid,
						["card_uid"] = uid,
						["use_card_tid"] = tid,
						["apply_card_tid"] = tid,
						["x"] = x,
						["z"] = z,
						["affected_by_skill"] = new JArray(),
						["target_list"] = new JArray(),
					}));
				return;
			}
			if (!IsUnit(tid) && !IsHero(tid))
			{
				Reject(req, ErrorInvalid, "not a playable card");
				return;
			}
			if (UnitAt(x, z) != null || IsBase(Opponent.Team, x, z))
			{
				Reject(req, ErrorTileTaken, "the tile is taken");
				return;
			}
			Player.Hand.Remove(card);
			var unit = (JObject)card.DeepClone();
			unit["x"] = x;
			unit["z"] = z;
			unit["team"] = Player.Team;
			unit["soldierCount"] = m_server.UnitHp;
			unit["moveTurn"] = Turn;
			unit["attackTurn"] = Turn;
			unit["buffs"] = new JArray();
			m_board.Add(unit);
			SendActions("UseCard", req,
				Action("useUnitCard", new JObject {
					["user_uid"] = Player.UserUid,
					["card_uid"] = uid,
					["use_card_tid"] = tid,
					["x"] = x,
					["z"] = z,
					["gain_item_grade"] = 0,
					["board_unit"] = unit.DeepClone(),
					["card_data"] = card,
					["skill_tid"] = 0,
				}));
		}

		// A player's unit that has not moved this turn goes to any free tile; on the opponent's base it wins.
		void Move(JObject req)
		{
			int x, z;
			if (!CanAct(req, out x, out z))
			{
				return;
			}
			ulong uid = (ulong?)req["card_uid"] ?? 0;
			JObject unit = Unit(uid);
			if (unit == null || (int?)unit["team"] != Player.Team || ((int?)unit["moveTurn"] ?? 0) >= Turn)
			{
				Reject(req, ErrorInvalid, "the unit cannot move");
				return;
			}
			if (UnitAt(x, z) != null)
			{
				Reject(req, ErrorTileTaken, "the tile is taken");
				return;
			}
			unit["x"] = x;
			unit["z"] = z;
			unit["moveTurn"] = Turn;
			SendActions("Move", req,
				Action("move", new JObject {
					["move_info"] = new JObject {
						["user_uid"] = Player.UserUid,
						["card_uid"] = uid,
						["x"] = x,
						["z"] = z,
						["skill_tid"] = 0,
						["gain_item_grade"] = 0,
						["moveTurn"] = Turn,
					},
				}));
			if (IsBase(Opponent.Team, x, z))
			{
				End(Player.Team);
			}
		}

		// The opponent's side never puts units on the board, so the one thing to attack is its base:
		// an attack on the opponent's base tile wins.
		void Attack(JObject req)
		{
			int x, z;
			if (!CanAct(req, out x, out z))
			{
				return;
			}
			ulong uid = (ulong?)req["card_uid"] ?? 0;
			JObject attacker = Unit(uid);
			if (attacker == null || (int?)attacker["team"] != Player.Team || ((int?)attacker["attackTurn"] ?? 0) >= Turn)
			{
				Reject(req, ErrorInvalid, "the unit cannot attack");
				return;
			}
			if (UnitAt(x, z) != null || !IsBase(Opponent.Team, x, z))
			{
				Reject(req, ErrorInvalid, "nothing to attack on the tile");
				return;
			}
			attacker["attackTurn"] = Turn;
			SendActions("Attack", req,
				Action("setAttackTurn", new JObject { ["card_uid"] = uid, ["attackTurn"] = Turn }));
			End(Player.Team);
		}

		// The cheat requests: the card takes the sent fields and is sent back.
		void UpdateCard(JObject req, bool unit)
		{
			ulong uid = (ulong?)req["card_uid"] ?? 0;
			JObject card = unit ? Unit(uid) : Player.FindInHand(uid);
			if (card == null)
			{
				return;
			}
			if (req["card_tid"] != null)
			{
				card["tid"] = req["card_tid"];
			}
			foreach (string field in new[] { "base_id", "tier", "training_cnt", "skill1_tid", "skill2_tid", "skill3_tid", "skill1_level", "skill2_level", "skill3_level", "item_level" })
			{
				if (req[field] != null)
				{
					card[field] = req[field];
				}
			}
			if (unit)
			{
				SendBoth("UpdateUnit", new JObject { ["action"] = "updateUnit", ["update_unit"] = card.DeepClone() });
			}
			else
			{
				Send(Player, "UpdateHand", new JObject { ["action"] = "updateHand", ["update_card"] = card.DeepClone() });
			}
		}
		#endregion

		#region end
		internal void GiveUp()
		{
			lock (this)
			{
				End(Opponent.Team);
			}
		}

		void End(int winTeam)
		{
			if (Phase == Phases.Ended)
			{
				return;
			}
			Phase = Phases.Ended;
			WinTeam = winTeam;
			Schedule();
			SendEnd();
			m_server.Ended(this);
		}

		void SendEnd()
		{
			if (Mode == "single")
			{
				Send(Player, "EndSingleBattle", new JObject {
					["clear_flag"] = WinTeam == Player.Team ? 1 : 0,
					["next_single_tid"] = 0,
					["win_type"] = 0,
				});
			}
			else
			{
				foreach (BattlePlayer side in new[] { Player, Opponent })
				{
					Send(side, "EndBattle", new JObject {
						["win_team"] = WinTeam,
						["total_time"] = (int)(DateTime.UtcNow - m_start).TotalSeconds,
						["win_type"] = 0,
						["my_replay_url"] = m_server.ReplayUrl(RoomId, side.Team),
						["opponent_replay_url"] = m_server.ReplayUrl(RoomId, Other(side).Team),
						["add_items"] = new JArray(),
					});
				}
			}
		}

		/// <summary>The team's replay file: what the team was sent, each packet's name and its JSON text (the client's ReplayJson list).</summary>
		internal JArray Replay(int team)
		{
			lock (this)
			{
				var list = new JArray();
				foreach (KeyValuePair<string, JToken> packet in m_sent[team - 1])
				{
					list.Add(new JObject { ["packet"] = packet.Key, ["json"] = packet.Value.ToString(Newtonsoft.Json.Formatting.None) });
				}
				return list;
			}
		}
		#endregion
	}
}
