// Stands in for the game's battle server: maps "/socket.io/" on the local servers' app and routes the
// client's battle events (BattleLogin, BattleReLogin, ReconnectReq and the in-battle requests) to the
// rooms. Every battle is one player against an opponent that ends each of its turns at once. A login
// with a watch_room_name watches that running room; each ended battle (but single ones) leaves one
// replay file per team, served at "/replay/<room>_<team>.json" and listed by the lobby.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public sealed partial class LocalServers
	{
		/// <summary>The battle stand-in of this process.</summary>
		public Battle.BattleServer Battle { get; private set; }

		static partial void MapBattle(IApplicationBuilder app, LocalServers servers)
		{
			var battle = new Battle.BattleServer(servers);
			servers.Battle = battle;
			app.UseWebSockets();
			app.Use((Func<HttpContext, Func<Task>, Task>)((context, next) => {
				if (context.Request.Path.StartsWithSegments("/socket.io"))
				{
					return global::GameServer.Battle.SocketIOConnection.Accept(context, battle.Open);
				}
				if (context.Request.Path.StartsWithSegments("/replay"))
				{
					return battle.ServeReplay(context);
				}
				return next();
			}));
		}
	}
}

namespace GameServer.Battle
{
	public sealed class BattleServer
	{
		readonly LocalServers m_servers;
		readonly Dictionary<string, BattleRoom> m_rooms = new Dictionary<string, BattleRoom>();
		// The replay files of ended battles by file name (<room>_<team>.json).
		readonly Dictionary<string, string> m_replays = new Dictionary<string, string>();
		int m_nextRoom;

		internal BattleServer(LocalServers servers)
		{
			m_servers = servers;
			StageTid = 1;
			Team1BaseX = 0;
			Team1BaseZ = 1;
			Team2BaseX = 4;
			Team2BaseZ = 1;
			StartResource = 3;
			TurnResource = 2;
			HandSize = 4;
			UnitHp = 10;
			MulliganSeconds = 30;
			TurnSeconds = 60;
			Random = new Random();
		}

		// The rules of the stand-in. The real server reads the stage and card tables; this one knows
		// only these numbers, which a test may change before a battle starts.
		/// <summary>Stage row sent in StartBattle for every battle (the client builds its board from it).</summary>
		public int StageTid { get; set; }
		/// <summary>The bases (board 5 x 3; team 1 on the left, team 2 on the right). A unit moving onto, or attacking, the opponent's base wins.</summary>
		public int Team1BaseX { get; set; }
		public int Team1BaseZ { get; set; }
		public int Team2BaseX { get; set; }
		public int Team2BaseZ { get; set; }
		/// <summary>Resource each side starts with, and what each of its later turns adds.</summary>
		public int StartResource { get; set; }
		public int TurnResource { get; set; }
		/// <summary>Cards dealt to each side before the mulligan.</summary>
		public int HandSize { get; set; }
		/// <summary>Soldiers (hp, the unit's soldierCount) of a unit when it is summoned.</summary>
		public int UnitHp { get; set; }
		/// <summary>Seconds before the first turn starts without a ChangeHandReq, and the length of a turn.</summary>
		public int MulliganSeconds { get; set; }
		public int TurnSeconds { get; set; }
		/// <summary>Shuffles the decks.</summary>
		public Random Random { get; set; }

		public const int MaxX = 5;
		public const int MaxZ = 3;

		/// <summary>Battles not yet ended, by room id.</summary>
		public IList<BattleRoom> Rooms
		{
			get
			{
				lock (m_rooms)
				{
					return new List<BattleRoom>(m_rooms.Values);
				}
			}
		}

		internal void Open(SocketIOConnection connection)
		{
			connection.OnEvent += OnEvent;
			connection.OnDisconnect += OnDisconnect;
		}

		void OnEvent(SocketIOConnection connection, string eventName, JArray args)
		{
			// The client sends each request as one argument: its JSON text in a string.
			JObject req = Arg(args);
			var room = connection.Tag as BattleRoom;
			switch (eventName)
			{
				case "BattleLogin":
					Login(connection, req);
					return;
				case "BattleReLogin":
				case "ReconnectReq":
					Rejoin(connection, req, eventName == "ReconnectReq");
					return;
			}
			if (room == null)
			{
				// Not logged in: the client sends nothing else before `authentic`.
				return;
			}
			room.Handle(connection, eventName, req);
		}

		void OnDisconnect(SocketIOConnection connection)
		{
			var room = connection.Tag as BattleRoom;
			if (room != null)
			{
				room.Leave(connection);
			}
		}

		static JObject Arg(JArray args)
		{
			if (args.Count == 0)
			{
				return new JObject();
			}
			JToken arg = args[0];
			if (arg.Type == JTokenType.String)
			{
				try
				{
					arg = JToken.Parse((string)arg);
				}
				catch (Newtonsoft.Json.JsonException)
				{
					return new JObject();
				}
			}
			return arg as JObject ?? new JObject();
		}

		void Login(SocketIOConnection connection, JObject req)
		{
			string mode = (string)req["battle_mode"] ?? string.Empty;
			ulong userUid = (ulong?)req["user_uid"] ?? 0;
			string watchRoom = (string)req["watch_room_name"] ?? string.Empty;
			if (watchRoom.Length > 0)
			{
				Watch(connection, req, mode, watchRoom);
				return;
			}
			if (mode != "single" && mode != "battle" && mode != "arena" && mode != "free_battle")
			{
				// Unknown modes have no battle here.
				SendError(connection, 187, "no such battle: " + mode);
				return;
			}
			BattlePlayer player = LoadPlayer(userUid, (string)req["login_hash"], (ulong?)req["deckuid"] ?? 0);
			if (player == null)
			{
				SendError(connection, 99, "unknown user or login hash");
				return;
			}
			// A new battle gives up the user's battle left unfinished.
			foreach (BattleRoom old in Rooms)
			{
				if (old.Player.UserUid == userUid)
				{
					old.GiveUp();
				}
			}
			BattleRoom room;
			lock (m_rooms)
			{
				room = new BattleRoom(this, "room_" + (++m_nextRoom), mode, (int?)req["single_stage"] ?? 0, player);
				m_rooms.Add(room.RoomId, room);
			}
			SetBattle(userUid, room);
			room.Join(connection, false);
		}

		// A signed-in user watches a running room of the mode, from the side of the team asked (1 or 2).
		void Watch(SocketIOConnection connection, JObject req, string mode, string roomId)
		{
			ulong userUid = (ulong?)req["user_uid"] ?? 0;
			int team = (int?)req["watch_team"] ?? 0;
			BattleRoom room;
			lock (m_rooms)
			{
				m_rooms.TryGetValue(roomId, out room);
			}
			if (room == null || room.Mode != mode || (team != 1 && team != 2))
			{
				SendError(connection, 187, "no such battle: " + roomId);
				return;
			}
			if (userUid > uint.MaxValue || m_servers.Lobby.UserBySession((uint)userUid, (string)req["login_hash"]) == null)
			{
				SendError(connection, 99, "unknown user or login hash");
				return;
			}
			room.Watch(connection, team);
		}

		void Rejoin(SocketIOConnection connection, JObject req, bool started)
		{
			ulong userUid = (ulong?)req["user_uid"] ?? 0;
			string roomId = (string)req["room_id"] ?? string.Empty;
			BattleRoom room;
			lock (m_rooms)
			{
				m_rooms.TryGetValue(roomId, out room);
			}
			if (room == null || room.Player.UserUid != userUid || userUid > uint.MaxValue
				|| m_servers.Lobby.UserBySession((uint)userUid, (string)req["login_hash"]) == null)
			{
				SendError(connection, 187, "no such battle: " + roomId);
				return;
			}
			room.Join(connection, started);
		}

		internal void Ended(BattleRoom room)
		{
			lock (m_rooms)
			{
				m_rooms.Remove(room.RoomId);
			}
			SetBattle(room.Player.UserUid, null);
			if (room.Mode == "single")
			{
				return;
			}
			lock (m_replays)
			{
				foreach (int team in new[] { 1, 2 })
				{
					m_replays[room.RoomId + "_" + team + ".json"] = room.Replay(team).ToString(Newtonsoft.Json.Formatting.None);
				}
			}
			KeepReplay(room);
		}

		internal string ReplayUrl(string roomId, int team)
		{
			return m_servers.Url + "replay/" + roomId + "_" + team + ".json";
		}

		internal Task ServeReplay(HttpContext context)
		{
			string name = context.Request.Path.Value.Substring("/replay/".Length);
			string file;
			lock (m_replays)
			{
				m_replays.TryGetValue(name, out file);
			}
			if (file == null)
			{
				context.Response.StatusCode = 404;
				return Task.CompletedTask;
			}
			context.Response.ContentType = "application/json";
			return context.Response.WriteAsync(file);
		}

		// The lobby lists the battle (Net.Replay): its sides as team 1 and 2, the winner, the mode and the two files.
		void KeepReplay(BattleRoom room)
		{
			var replay = new JObject {
				["battle_mode"] = ReplayMode(room.Mode),
				["win_team"] = room.WinTeam,
				["version"] = string.Empty,
				["created_at"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ"),
				["url1"] = ReplayUrl(room.RoomId, 1),
				["url2"] = ReplayUrl(room.RoomId, 2),
				["room_id"] = room.RoomId,
			};
			foreach (BattlePlayer side in new[] { room.Player, room.Opponent })
			{
				replay["user_uid" + side.Team] = side.UserUid;
				replay["nick" + side.Team] = side.Name;
				replay["user_grade" + side.Team] = side.Grade;
				replay["ladder_grade" + side.Team] = side.LadderGrade;
				replay["clan_name" + side.Team] = side.ClanName;
			}
			m_servers.Lobby.AddReplay(replay, room.Player.UserUid);
		}

		// The replay list's mode numbers (2 free battle, 3 battle, 4 arena).
		static int ReplayMode(string mode)
		{
			return mode == "free_battle" ? 2 : (mode == "battle" ? 3 : 4);
		}

		internal static void SendError(SocketIOConnection connection, int errorId, string msg, int seqNum = 0, int team = -1)
		{
			connection.Emit("ErrorMessage", new JObject {
				["seq_num"] = seqNum,
				["error_id"] = errorId,
				["msg"] = msg,
				["team"] = team,
			});
		}

		// The player is the lobby stand-in's account of the login (user uid and login hash), with the
		// deck the login names, or else the one its last ReqBattle named.
		BattlePlayer LoadPlayer(ulong userUid, string loginHash, ulong deckUid)
		{
			Lobby.LobbyServer lobby = m_servers.Lobby;
			Lobby.LobbyUser user = userUid > uint.MaxValue ? null : lobby.UserBySession((uint)userUid, loginHash);
			if (user == null)
			{
				return null;
			}
			lock (lobby.Sync)
			{
				JObject deck;
				if (!user.Decks.TryGetValue(deckUid, out deck))
				{
					user.Decks.TryGetValue(user.BattleDeckUid, out deck);
				}
				var cards = new List<JObject>();
				string list = deck == null ? string.Empty : ((string)deck["cards"] ?? string.Empty);
				foreach (string part in list.Split(','))
				{
					ulong uid;
					JObject card = ulong.TryParse(part, out uid) ? user.Card(uid) : null;
					if (card != null)
					{
						cards.Add(card);
					}
				}
				var player = new BattlePlayer(userUid, user.Nick, cards);
				player.Grade = Math.Max(1, (int?)user.Info["user_grade"] ?? 1);
				player.LadderGrade = Math.Max(1, (int?)user.Info["ladder_grade"] ?? 1);
				player.Mmr = (int?)user.Info["mmr"] ?? 0;
				player.ClanName = (string)user.Info["clan_name"] ?? string.Empty;
				player.SelectEmoticon = Math.Max(1, (int?)user.Info["select_emoticon"] ?? 1);
				return player;
			}
		}

		// The lobby's GetLastCID answers the room of the battle the user is in, for a login again, and
		// its friend data shows the battle (null once it has ended).
		void SetBattle(ulong userUid, BattleRoom room)
		{
			Lobby.LobbyServer lobby = m_servers.Lobby;
			Lobby.LobbyUser user = userUid > uint.MaxValue ? null : lobby.User((uint)userUid);
			if (user != null)
			{
				lock (lobby.Sync)
				{
					user.Set("last_cid", room != null ? room.RoomId : string.Empty);
					user.PlayingMode = room != null ? room.Mode : string.Empty;
					user.PlayingRoomName = room != null ? room.RoomId : string.Empty;
					user.PlayingTeam = room != null ? room.Player.Team : 0;
				}
			}
		}
	}
}
