using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game.Tests
{
	// Helpers of the lobby, friend and chat tests.
	public static class LobbySupport
	{
		// Logs in (World.Login) and moves to the lobby scene as the login flow does (SoulzMain.ChangeScene(lobby)).
		// The scene change shows its loading panel and makes the pawn arrows from the store's bundles; the lobby's own
		// scene and panels are not written, so LobbyController stops right after the scene has become the lobby.
		public static bool LoginToLobby(this World world, string userId = "tester")
		{
			// The login runs in the login scene, once LoginController has set up the UI manager.
			if (!world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.login) || !world.Login(userId))
				return false;
			SoulzMain.Instance.ChangeScene(SceneName.lobby);
			return world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.lobby);
		}

		// The lobby scene's own objects that LobbyController.coInitOnce finds (engine content, which the scene's table rows
		// name, not written): its main camera, the map's zones and colliders and the zone menu's colliders.
		public static void LobbyScene(this World world)
		{
			var camera = new GameObject("Main Camera", typeof(Camera), typeof(Animation));
			camera.tag = "MainCamera";
			var map = new GameObject("Map_Lobby");
			foreach (string path in new[] { "Lobby_F/Lobby_Sky", "Lobby_F/Lobby_B/LobbyCloud" })
				World.Child(map.transform, path).gameObject.AddComponent<MeshRenderer>();
			foreach (string path in new[] { "Lobby_F/Lobby_A", "Lobby_F/Lobby_C", "Zone_Effect/Zone_01", "Zone_Effect/Zone_02", "Zone_Effect/Zone_03" })
				World.Child(map.transform, path);
			foreach (string path in new[] { "UnionColliders/UinionBT_1zone", "UnionColliders/UinionBT_2zone", "UnionColliders/UinionBT_3zone", "LobbyColliders/HonorRank_3zone" })
				World.Child(map.transform, path).gameObject.AddComponent<BoxCollider>();
			var menu = new GameObject("Menu_Collider");
			foreach (string path in new[] { "1Zone/ObserveCollider", "1Zone/ChallengeCollider", "1Zone/BattleCollider", "1Zone/ArenaCollider",
				"2Zone/CraftCollider", "2Zone/TrainCollider", "2Zone/MarketCollider", "2Zone/TempleCollider", "3Zone/RankCollider", "3Zone/FriendCollider", "3Zone/ClanCollider" })
				World.Child(menu.transform, path).gameObject.AddComponent<BoxCollider>();
		}

		// The rows of a plain game that the lobby's set-up reads once its scene is there (LobbyScene), with the values that
		// the game divides by set: the start values, the first grades and their names, the arena's opening hours and
		// rewards, the first ladder grade's win box, the zones' and menus' backgrounds (no art), the attendance event's
		// 28 days, the clan's constants.
		public static Dictionary<Type, object[]> PlainGameRows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.InitData), new object[] { new TBL.DataTable.InitData { ID = 1, FreeBox = 60, FreeBoxMaxCount = 1, FreeStone = 60, FreeStoneMaxCount = 1, FreeBoxUpgradeCount = 5 } } },
				{ typeof(TBL.DataTable.Grade), Enumerable.Range(1, 5).Select(id => (object)new TBL.DataTable.Grade { ID = id }).ToArray() },
				{ typeof(TBL.StringTable.UserGrade), new object[] { new TBL.StringTable.UserGrade { ID = 1, UserGradeName = "Novice" } } },
				{ typeof(TBL.ArenaTable.ArenaOpen), new object[] { new TBL.ArenaTable.ArenaOpen { ID = 1, StartTime = 0, EndTime = 86399 } } },
				{ typeof(TBL.RewardTable.Arena), Enumerable.Range(1, 5).Select(id => (object)new TBL.RewardTable.Arena { ID = id }).ToArray() },
				{ typeof(TBL.RewardTable.WinQuest), new object[] { new TBL.RewardTable.WinQuest { ID = 1, BasicBoxID = 1 } } },
				{ typeof(TBL.DataTable.UseItem), new object[] { new TBL.DataTable.UseItem { ID = 1 } } },
				{ typeof(TBL.ClientTable.MapFactor), new[] { 11, 12, 13, 14, 21, 22, 23 }.Select(id => (object)new TBL.ClientTable.MapFactor { ID = id }).ToArray() },
				{ typeof(TBL.EventTable.Days28), Enumerable.Range(0, 28).Select(id => (object)new TBL.EventTable.Days28 { ID = id, GroupID = 1, DayNo = id + 1 }).ToArray() },
				{ typeof(TBL.ClanTable.ClanFactor), Enum.GetValues(typeof(eClanFactorType)).Cast<int>().Select(id => (object)new TBL.ClanTable.ClanFactor { ID = id, ValueNum = 10 }).ToArray() },
			};
		}

		// The rows of a gain of gold's coin effect (UIManager.SetGold plays it), the shipped blank effect, added to the rows.
		public static Dictionary<Type, object[]> WithGoldEffect(this Dictionary<Type, object[]> rows)
		{
			rows[typeof(TBL.ClientTable.GoldEffect)] = new object[] { new TBL.ClientTable.GoldEffect { ID = 1, EffectID = 1 } };
			rows[typeof(TBL.FXTable.Effect)] = new object[] { new TBL.FXTable.Effect { ID = 1, Path = "FX941_soulGoldGain_Battle", SoundPath = "" } };
			return rows;
		}

		// Presses a button of a shown panel (its onClick, as a tap does).
		public static void Press(Component panel, string path)
		{
			panel.transform.Find(path).GetComponent<UISoulzButton>().onClick.Invoke();
		}

		// The server's error messages (TableUtil.GetServerErrorMessage falls back to row 9999).
		public static object[] ServerMessages()
		{
			return new object[] { new TBL.ServerStringTable.ServerMessage { ID = 9999, Message = "server error: " } };
		}

		// Rows of the string table (TableUtil.GetString).
		public static object[] Strings(params (int id, string text)[] rows)
		{
			var list = new List<object>();
			foreach (var (id, text) in rows)
				list.Add(new TBL.StringTable.StringTable { ID = id, Text = text });
			return list.ToArray();
		}
	}

	// Another player's client: its requests go to the lobby stand-in as the game's client sends them (the JSON in
	// the form field "JSON", auth/ routes with user_uid and login_hash).
	public sealed class OtherPlayer
	{
		static readonly HttpClient s_http = new HttpClient();
		readonly string m_url;
		public uint Uid { get; private set; }
		public string Hash { get; private set; }

		public OtherPlayer(World world, string userId, string nick)
		{
			m_url = world.Servers.Url;
			var ack = Call("game/Login", new JObject { ["userid"] = userId, ["passwd"] = "pw-" + userId });
			Uid = (uint)ack["t_user"]["user_uid"];
			Hash = (string)ack["login_hash"];
			if (nick != null)
				Call("auth/changeNick", new JObject { ["new_nick"] = nick });
		}

		public JObject Call(string route, JObject req)
		{
			if (Hash != null)
			{
				req["user_uid"] = Uid;
				req["login_hash"] = Hash;
			}
			var form = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("JSON", req.ToString()) });
			string text = s_http.PostAsync(m_url + route, form).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
			return JObject.Parse(text);
		}
	}
}
