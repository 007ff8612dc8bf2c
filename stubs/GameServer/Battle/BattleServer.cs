// Stands in for the game's battle server: maps "/socket.io/" on the local servers' app and routes the
// client's battle events (BattleLogin, BattleReLogin, ReconnectReq and the in-battle requests) to the
// rooms. Every battle is one player against an opponent that ends each of its turns at once.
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
			if (watchRoom.Length > 0 || (mode != "single" && mode != "battle" && mode != "arena" && mode != "free_battle"))
			{
				// Watching and unknown modes have no battle here.
				SendError(connection, 187, "no such battle: " + (watchRoom.Length > 0 ? watchRoom : mode));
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
			SetLastCid(userUid, room.RoomId);
			room.Join(connection, false);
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
			SetLastCid(room.Player.UserUid, string.Empty);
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

		// The lobby's GetLastCID answers the room of the battle the user is in, for a login again.
		void SetLastCid(ulong userUid, string roomId)
		{
			Lobby.LobbyServer lobby = m_servers.Lobby;
			Lobby.LobbyUser user = userUid > uint.MaxValue ? null : lobby.User((uint)userUid);
			if (user != null)
			{
				lock (lobby.Sync)
				{
					user.Set("last_cid", roomId);
				}
			}
		}
	}
}
