// Stands in for the game's lobby server: answers the client's HTTP routes (game/..., auth/...) from one process's in-memory state.
// Each request carries its JSON in the form field (or query parameter) "JSON"; auth/ routes are checked against user_uid and login_hash.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer.Lobby
{
	public sealed partial class LobbyServer
	{
		public const int ERR_SESSION = 400;        // the client logs in again
		public const int ERR_NOT_FOUND = 900;
		public const int ERR_NOT_ENOUGH_GOLD = 901;
		public const int ERR_NOT_ENOUGH_STONE = 902;
		public const int ERR_EXISTS = 904;
		public const int ERR_NOT_ALLOWED = 905;
		public const int ERR_SOLD_OUT = 906;
		public const int ERR_NOT_SOLD_HERE = 907;
		// Net.Replay's battle_mode of a free battle (3 a battle, 4 an arena battle).
		const int REPLAY_FREE_BATTLE = 2;
		// The gid of an arena card (the client's eHeroGID.Arena).
		const int ARENA_CARD_GID = 1;

		readonly LocalServers m_servers;
		readonly object m_lock = new object();
		readonly CancellationTokenSource m_stopping = new CancellationTokenSource();
		readonly Dictionary<uint, LobbyUser> m_users = new Dictionary<uint, LobbyUser>();
		readonly Dictionary<int, LobbyClan> m_clans = new Dictionary<int, LobbyClan>();
		readonly List<JObject> m_replays = new List<JObject>();
		readonly Dictionary<string, Func<JObject, JObject>> m_gameRoutes = new Dictionary<string, Func<JObject, JObject>>();
		readonly Dictionary<string, Func<LobbyUser, JObject, JObject>> m_authRoutes = new Dictionary<string, Func<LobbyUser, JObject, JObject>>();
		uint m_nextUserUid = 1000;
		ulong m_nextUid = 1;
		long m_nextMailId = 1;
		int m_nextClanUid = 1;
		uint m_nextBoardId = 1;

		// How long a held auth/Alive waits for a push before answering (the client's alive_period, in ms).
		public int AlivePeriodMs = 20000;
		// The stones auth/ReqCraftOpen takes to open a craft slot (the game's grade table prices it); a test may set it.
		public int CraftOpenStones = 100;
		// The versions game/sysmsg answers; the client builds its bundle store folder from them (asset_bundle/<server>.<bundle>/).
		public const string ServerVersion = "1";
		public const string AssetBundleVersion = "0";
		// The shops every user sees: market id (1 item, 2 skill, 3 special, 4 temple) -> slot index -> item.
		public readonly Dictionary<int, Dictionary<int, ShopItem>> ShopCatalogue = new Dictionary<int, Dictionary<int, ShopItem>>
		{
			{ 1, new Dictionary<int, ShopItem>() }, { 2, new Dictionary<int, ShopItem>() },
			{ 3, new Dictionary<int, ShopItem>() }, { 4, new Dictionary<int, ShopItem>() },
		};
		// The starter decks offered by auth/selectInitDeck: select_deck -> card tids.
		public readonly Dictionary<int, List<int>> StarterDecks = new Dictionary<int, List<int>>();
		// The hot-time events auth/eventHottimeList answers (Net.Hottime's JSON); a test may fill it.
		public readonly JArray HotTimes = new JArray();
		// Crafting, where the tables would decide: a craft's time in seconds, the gold a craft of the crafting slot costs, and
		// what the free treasure (slot 1) and an extraction (slot 2) make (none: the free treasure makes nothing, an
		// extraction can't start).
		public int CraftSeconds;
		public int CraftGold;
		public readonly Dictionary<int, (int Tid, int Count)> CraftYields = new Dictionary<int, (int Tid, int Count)>();
		// The event rewards: level-up rewards by user grade, return rewards by refund criterion (none: nothing to claim).
		public readonly Dictionary<int, (int Tid, int Count)> LevelRewards = new Dictionary<int, (int Tid, int Count)>();
		public readonly Dictionary<int, (int Tid, int Count)> ReturnRewards = new Dictionary<int, (int Tid, int Count)>();
		// The return event auth/eventReturnReward answers (Net.ReturnReward's JSON but its list: rid, refund_event_name, total_use,
		// start_date and end_date in ms; null: none, the default); a test may set it.
		public JObject ReturnEvent;
		// What a player's action earns where the tables would decide (none by default: nothing); a test may fill them. Each box
		// tid's rewards (auth/useItem); the box that auth/GetFreeBox and auth/battleRewards give (0: none), and the daily wins
		// that one auth/battleRewards claim takes (the table's WinMissionRequire; 0: none); each quest's and
		// achievement's reward by quest tid (4006: exp); each challenge's first clear by its display number (auth/clearSingle):
		// gold, stones and pieces of up to three hero cards.
		public readonly Dictionary<int, List<(int Tid, int Count)>> BoxRewards = new Dictionary<int, List<(int Tid, int Count)>>();
		public int FreeBoxTid;
		public int WinBoxTid;
		public int WinBoxWins;
		public readonly Dictionary<int, (int Tid, int Count)> QuestRewards = new Dictionary<int, (int Tid, int Count)>();
		public readonly Dictionary<int, (int Gold, int Stone, (int Tid, int Count)[] Cards)> ChallengeRewards
			= new Dictionary<int, (int Gold, int Stone, (int Tid, int Count)[] Cards)>();
		// The attendance event auth/attendanceData answers (Net.Attendance's JSON: rid, purpose, start_date and end_date in ms,
		// its 7 contents as tid and cnt; null: none, the default); a test may set it.
		public JObject Attendance;

		public LobbyServer(LocalServers servers)
		{
			m_servers = servers;
			MapRoutes();
		}

		// Lock this while reading or changing users from outside a request.
		public object Sync { get { return m_lock; } }

		public LobbyUser User(uint uid)
		{
			lock (m_lock)
			{
				LobbyUser u;
				return m_users.TryGetValue(uid, out u) ? u : null;
			}
		}

		// The user a request (or a battle login) speaks for, or null when uid and hash don't match.
		public LobbyUser UserBySession(uint uid, string loginHash)
		{
			var u = User(uid);
			return u != null && !string.IsNullOrEmpty(loginHash) && u.LoginHash == loginHash ? u : null;
		}

		public List<LobbyUser> Users()
		{
			lock (m_lock)
				return m_users.Values.ToList();
		}

		public JObject GiveCard(LobbyUser u, int tid, int tier = 1)
		{
			lock (m_lock)
			{
				var card = new JObject { ["uid"] = m_nextUid++, ["tid"] = tid, ["tier"] = tier };
				u.Cards[(ulong)card["uid"]] = card;
				return card;
			}
		}

		// Puts one mail in the user's box, to expire in a week; rewarding it gives count of itemTid (4001 gold, 4002 stone, 4004 medal, else an item).
		public long SendMail(LobbyUser u, int itemTid, int count, string title)
		{
			lock (m_lock)
			{
				long id = m_nextMailId++;
				u.Mails[id] = new JObject
				{
					["mail_id"] = id, ["user_uid"] = u.Uid, ["mail_tid"] = 0, ["mail_sub_type"] = 0, ["item_tid"] = itemTid,
					["item_count"] = count, ["args"] = string.Empty, ["title"] = title ?? string.Empty, ["expire_time"] = DateTime.UtcNow.AddDays(7).ToString("yyyy-MM-dd HH:mm:ss"),
				};
				return id;
			}
		}

		internal void Shutdown()
		{
			m_stopping.Cancel();
		}

		public static double NowMs { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
		public static int NowSeconds { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public async Task Handle(HttpContext context)
		{
			string route = context.Request.Path.Value.TrimStart('/');
			string json = context.Request.Query["JSON"];
			if (context.Request.HasFormContentType)
			{
				var form = await context.Request.ReadFormAsync(context.RequestAborted);
				if (form.ContainsKey("JSON"))
					json = form["JSON"];
			}
			JObject req;
			try { req = string.IsNullOrEmpty(json) ? new JObject() : JObject.Parse(json); }
			catch (JsonException) { req = new JObject(); }

			JObject ack;
			if (route == "auth/Alive")
				ack = await Alive(req, context.RequestAborted);
			else
				ack = Answer(route, req);

			context.Response.ContentType = "application/json";
			await context.Response.WriteAsync(ack.ToString(Formatting.None));
		}

		JObject Answer(string route, JObject req)
		{
			lock (m_lock)
			{
				Func<JObject, JObject> gameRoute;
				if (m_gameRoutes.TryGetValue(route, out gameRoute))
					return gameRoute(req);
				if (!route.StartsWith("auth/"))
					return Ok();
				if (route.StartsWith("auth/Cheat"))
					return Error(ERR_NOT_ALLOWED, "no cheats on this server");
				Func<LobbyUser, JObject, JObject> authRoute;
				bool known = m_authRoutes.TryGetValue(route, out authRoute) || s_plainRoutes.Contains(route);
				if (!known)
					return Ok();
				var u = Session(req);
				if (u == null)
					return Error(ERR_SESSION, "session expired");
				return authRoute != null ? authRoute(u, req) : Base(u, req);
			}
		}

		LobbyUser Session(JObject req)
		{
			LobbyUser u;
			if (!m_users.TryGetValue((uint?)req["user_uid"] ?? 0, out u))
				return null;
			string hash = (string)req["login_hash"];
			return !string.IsNullOrEmpty(hash) && hash == u.LoginHash ? u : null;
		}

		// Queues a push for the user's held Alive and wakes it.
		void Push(LobbyUser u, int code, LobbyUser from, string roomName)
		{
			u.Events.Enqueue(new JObject
			{
				["ERRORCODE"] = code, ["friend_uid"] = from != null ? from.Uid : 0, ["friend_nick"] = from != null ? from.Nick : string.Empty,
				["friend_room_name"] = roomName ?? string.Empty,
			});
			if (u.AliveWaiter != null)
				u.AliveWaiter.TrySetResult(true);
		}

		static JObject Ok()
		{
			return new JObject { ["ERRORCODE"] = 0 };
		}

		static JObject Error(int code, string message)
		{
			return new JObject { ["ERRORCODE"] = code, ["ERRORMSG"] = message };
		}

		// The answer most routes start from: success, the request's own plain values echoed (indices, uids, choices),
		// and the user's currencies as they now stand (the client sets its own from them).
		static JObject Base(LobbyUser u, JObject req)
		{
			var ack = Ok();
			foreach (var p in req.Properties())
			{
				if (p.Value is JValue && p.Name != "user_uid" && p.Name != "login_hash")
					ack[p.Name] = p.Value;
			}
			foreach (var f in new[] { "soul_gold", "soul_stone", "soul_medal", "soul_time_base", "soul_time_extra" })
				ack[f] = u.Info[f];
			return ack;
		}

		static int I(JObject req, string field) { return (int?)req[field] ?? 0; }
		static uint U(JObject req, string field) { return (uint?)req[field] ?? 0; }
		static ulong UL(JObject req, string field) { return (ulong?)req[field] ?? 0; }
		static string S(JObject req, string field) { return (string)req[field] ?? string.Empty; }
	}
}
