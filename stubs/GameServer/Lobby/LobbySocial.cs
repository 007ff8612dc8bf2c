// Stands in for the game's lobby server: the held auth/Alive request and its pushes, friends, friendly-battle invitations and clans.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace GameServer.Lobby
{
	public sealed partial class LobbyServer
	{
		// Alive pushes (the client's codes): 301 friend request, 302 friendly-battle invitation, 303 refused,
		// 304 cancelled, 305 the invited friend answered, 310 clan membership changed (see ClanChangeInfoType).
		const int PUSH_FRIEND_REQUEST = 301, PUSH_FREE_BATTLE = 302, PUSH_FREE_BATTLE_REFUSED = 303, PUSH_FREE_BATTLE_CANCELLED = 304,
			PUSH_FREE_BATTLE_ANSWERED = 305, PUSH_CLAN_CHANGE = 310;
		// clan_change_info_type: 1 banished, 2 approved, 3 refused, 4 role changed, 5 invited.
		const int CLAN_BANISHED = 1, CLAN_APPROVE = 2, CLAN_REFUSE = 3, CLAN_CHANGE_ROLE = 4, CLAN_INVITE = 5;

		void MapSocialRoutes()
		{
			var a = m_authRoutes;
			a["auth/AddFriend"] = AddFriend;
			a["auth/RequestFriendList"] = (u, req) => new JObject { ["ERRORCODE"] = 0, ["request_list"] = new JArray(
				m_users.Values.Where(x => x.SentFriendRequests.Contains(u.Uid)).Select(x => x.UserData(4, NowSeconds))) };
			a["auth/GetFriendList"] = (u, req) => new JObject { ["ERRORCODE"] = 0, ["friend_list"] = new JArray(
				u.Friends.Select(id => m_users[id].UserData(1, NowSeconds)).Concat(u.SentFriendRequests.Select(id => m_users[id].UserData(0, NowSeconds)))) };
			a["auth/AcceptFriend"] = AcceptFriend;
			a["auth/RefuseFriend"] = (u, req) => Other(req, "friend_uid", o => o.SentFriendRequests.Remove(u.Uid) ? Ok() : Error(ERR_NOT_FOUND, "no such request"));
			a["auth/CancelFriend"] = (u, req) => u.SentFriendRequests.Remove(U(req, "friend_uid")) ? Ok() : Error(ERR_NOT_FOUND, "no such request");
			a["auth/DeleteFriend"] = (u, req) => Other(req, "friend_uid", o =>
			{
				o.Friends.Remove(u.Uid);
				return u.Friends.Remove(o.Uid) ? Ok() : Error(ERR_NOT_FOUND, "not a friend");
			});
			a["auth/FreeBattle"] = (u, req) => Other(req, "friend_uid", o =>
			{
				if (!u.Friends.Contains(o.Uid))
					return Error(ERR_NOT_FOUND, "not a friend");
				Push(o, PUSH_FREE_BATTLE, u, S(req, "room_name"));
				return Ok();
			});
			a["auth/FreeBattleAck"] = (u, req) => Other(req, "friend_uid", o => { Push(o, PUSH_FREE_BATTLE_ANSWERED, u, null); return Ok(); });
			a["auth/RefuseFreeBattle"] = (u, req) => Other(req, "friend_uid", o => { Push(o, PUSH_FREE_BATTLE_REFUSED, u, null); return Ok(); });
			a["auth/CancelFreeBattle"] = (u, req) => Other(req, "friend_uid", o => { Push(o, PUSH_FREE_BATTLE_CANCELLED, u, null); return Ok(); });

			a["auth/clan/create"] = ClanCreate;
			a["auth/clan/join"] = ClanJoin;
			a["auth/clan/leave"] = (u, req) => { if (!LeaveClan(u)) return Error(ERR_NOT_FOUND, "not in a clan"); return Ok(); };
			a["auth/clan/info"] = (u, req) => WithClan(I(req, "clan_uid"), c => new JObject { ["ERRORCODE"] = 0, ["clan"] = ClanInfo(c) });
			a["auth/clan/edit"] = ClanEdit;
			a["auth/clan/find"] = (u, req) => Clans(m_clans.Values.Where(c => c.Title.IndexOf(S(req, "find_clan_name"), StringComparison.OrdinalIgnoreCase) >= 0));
			a["auth/clan/recommend"] = (u, req) => Clans(m_clans.Values.Where(c => !c.Members.ContainsKey(u.Uid)));
			a["auth/clan/rankingList"] = (u, req) => Clans(m_clans.Values.OrderByDescending(c => c.Point));
			a["auth/clan/member"] = (u, req) => WithClan(I(req, "clan_uid"), c => Members(c.Members.Keys, 0, c));
			a["auth/clan/preMember"] = (u, req) => WithClan(I(req, "clan_uid"), c =>
			{
				var ack = Members(c.JoinRequests, 1, c);
				foreach (var m in ((JArray)Members(c.Invites, 2, c)["members"]))
					((JArray)ack["members"]).Add(m);
				return ack;
			});
			a["auth/clan/acceptMember"] = (u, req) => AsOfficer(u, req, "member_uid", (c, o) =>
			{
				if (!c.JoinRequests.Remove(o.Uid) || ClanOf(o) != null)
					return Error(ERR_NOT_FOUND, "no such request");
				JoinClan(o, c, 4);
				ClanChanged(o, CLAN_APPROVE);
				return Ok();
			});
			a["auth/clan/refuseMember"] = (u, req) => AsOfficer(u, req, "member_uid", (c, o) =>
			{
				if (!c.JoinRequests.Remove(o.Uid))
					return Error(ERR_NOT_FOUND, "no such request");
				o.Set("pre_clan_uid", 0);
				ClanChanged(o, CLAN_REFUSE);
				return Ok();
			});
			a["auth/clan/cancelPreMember"] = (u, req) =>
			{
				LobbyClan c;
				if (m_clans.TryGetValue(u.Int("pre_clan_uid"), out c))
					c.JoinRequests.Remove(u.Uid);
				u.Set("pre_clan_uid", 0);
				return Ok();
			};
			a["auth/clan/invite"] = (u, req) => AsOfficer(u, req, "member_uid", (c, o) =>
			{
				if (ClanOf(o) != null)
					return Error(ERR_EXISTS, "already in a clan");
				if (!c.Invites.Contains(o.Uid))
					c.Invites.Add(o.Uid);
				o.Set("invite_clan_uid", c.Uid);
				ClanChanged(o, CLAN_INVITE);
				return Ok();
			});
			a["auth/clan/cancelInvite"] = (u, req) => AsOfficer(u, req, "member_uid", (c, o) =>
			{
				c.Invites.Remove(o.Uid);
				if (o.Int("invite_clan_uid") == c.Uid)
					o.Set("invite_clan_uid", 0);
				return Ok();
			});
			a["auth/clan/acceptInvite"] = (u, req) => WithClan(I(req, "clan_uid"), c =>
			{
				if (!c.Invites.Remove(u.Uid) || ClanOf(u) != null)
					return Error(ERR_NOT_FOUND, "no such invitation");
				JoinClan(u, c, 4);
				return new JObject
				{
					["ERRORCODE"] = 0, ["clan_uid"] = c.Uid, ["clan_name"] = c.Title, ["clan_role"] = 4, ["clan_cards"] = new JArray(),
				};
			});
			a["auth/clan/refuseInvite"] = (u, req) =>
			{
				LobbyClan c;
				if (m_clans.TryGetValue(I(req, "clan_uid"), out c))
					c.Invites.Remove(u.Uid);
				u.Set("invite_clan_uid", 0);
				return Ok();
			};
			a["auth/clan/kick"] = (u, req) => AsOfficer(u, req, "target_uid", (c, o) =>
			{
				int role;
				if (!c.Members.TryGetValue(o.Uid, out role) || role <= c.Members[u.Uid])
					return Error(ERR_NOT_ALLOWED, "cannot kick this member");
				LeaveClan(o);
				ClanChanged(o, CLAN_BANISHED);
				return Ok();
			});
			a["auth/clan/changeRole"] = ClanChangeRole;
			a["auth/clan/board"] = (u, req) => WithMyClan(u, c => Board(c, U(req, "board_id")));
			a["auth/clan/write"] = (u, req) => WithMyClan(u, c =>
			{
				c.Board.Add(new JObject
				{
					["board_id"] = m_nextBoardId++, ["user_uid"] = u.Uid, ["nick"] = u.Nick, ["msg_type"] = I(req, "msg_type"),
					["msg"] = S(req, "msg"), ["tid"] = 0, ["donated_cnt"] = 0, ["args"] = string.Empty, ["created_at"] = NowSeconds,
				});
				return Board(c, U(req, "board_id"));
			});
			a["auth/clan/getCards"] = (u, req) => new JObject { ["ERRORCODE"] = 0, ["cards"] = new JArray() };
			a["auth/clan/resetBasic"] = ClanReset;
			a["auth/clan/resetRequest"] = ClanReset;
			a["auth/clanChangeInfo"] = (u, req) =>
			{
				var ack = Ok();
				foreach (var f in new[] { "clan_uid", "pre_clan_uid", "invite_clan_uid", "clan_name", "clan_role" })
					ack[f] = u.Info[f];
				ack["clan_change_info_type"] = u.ClanChangeInfoType;
				ack["clan_cards"] = new JArray();
				u.ClanChangeInfoType = 0;
				return ack;
			};
		}

		// auth/Alive: held until a push for the user arrives or AlivePeriodMs passes; it also records where the user is.
		async Task<JObject> Alive(JObject req, CancellationToken aborted)
		{
			LobbyUser u;
			TaskCompletionSource<bool> waiter = null;
			lock (m_lock)
			{
				u = Session(req);
				if (u == null)
					return Error(ERR_SESSION, "session expired");
				u.BattleMode = S(req, "battle_mode");
				u.BattleRoomName = S(req, "battle_room_name");
				u.BattleTeam = I(req, "battle_team");
				u.AliveTime = NowSeconds;
				if (u.Events.Count == 0)
				{
					waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
					u.AliveWaiter = waiter;
				}
			}
			if (waiter != null)
			{
				using (var cts = CancellationTokenSource.CreateLinkedTokenSource(aborted, m_stopping.Token))
					await Task.WhenAny(waiter.Task, Task.Delay(AlivePeriodMs, cts.Token));
			}
			lock (m_lock)
			{
				if (u.AliveWaiter == waiter)
					u.AliveWaiter = null;
				var ack = u.Events.Count > 0 ? u.Events.Dequeue() : Ok();
				ack["server_time"] = NowMs;
				ack["alive_period"] = AlivePeriodMs;
				u.AliveTime = NowSeconds;
				return ack;
			}
		}

		JObject Other(JObject req, string field, Func<LobbyUser, JObject> then)
		{
			LobbyUser o;
			return m_users.TryGetValue(U(req, field), out o) ? then(o) : Error(ERR_NOT_FOUND, "no such user");
		}

		JObject AddFriend(LobbyUser u, JObject req)
		{
			string vid = S(req, "vid");
			var o = vid.Length > 0 ? m_users.Values.FirstOrDefault(x => x.Vid == vid) : User(U(req, "friend_uid"));
			if (o == null || o == u)
				return Error(ERR_NOT_FOUND, "no such user");
			if (u.Friends.Contains(o.Uid) || u.SentFriendRequests.Contains(o.Uid))
				return Error(ERR_EXISTS, "already a friend or asked");
			u.SentFriendRequests.Add(o.Uid);
			Push(o, PUSH_FRIEND_REQUEST, u, null);
			var ack = Ok();
			ack["user_data"] = o.UserData(0, NowSeconds);
			return ack;
		}

		JObject AcceptFriend(LobbyUser u, JObject req)
		{
			return Other(req, "friend_uid", o =>
			{
				if (!o.SentFriendRequests.Remove(u.Uid))
					return Error(ERR_NOT_FOUND, "no such request");
				u.SentFriendRequests.Remove(o.Uid);
				u.Friends.Add(o.Uid);
				o.Friends.Add(u.Uid);
				var ack = Ok();
				ack["user_data"] = o.UserData(1, NowSeconds);
				return ack;
			});
		}

		LobbyClan ClanOf(LobbyUser u)
		{
			LobbyClan c;
			return m_clans.TryGetValue(u.Int("clan_uid"), out c) && c.Members.ContainsKey(u.Uid) ? c : null;
		}

		JObject WithClan(int clanUid, Func<LobbyClan, JObject> then)
		{
			LobbyClan c;
			return m_clans.TryGetValue(clanUid, out c) ? then(c) : Error(ERR_NOT_FOUND, "no such clan");
		}

		JObject WithMyClan(LobbyUser u, Func<LobbyClan, JObject> then)
		{
			var c = ClanOf(u);
			return c != null ? then(c) : Error(ERR_NOT_FOUND, "not in a clan");
		}

		// For the clan's leader and co-leaders only, about the user named by field.
		JObject AsOfficer(LobbyUser u, JObject req, string field, Func<LobbyClan, LobbyUser, JObject> then)
		{
			return WithMyClan(u, c => c.Members[u.Uid] > 2 ? Error(ERR_NOT_ALLOWED, "not a clan officer") : Other(req, field, o => then(c, o)));
		}

		void ClanChanged(LobbyUser u, int type)
		{
			u.ClanChangeInfoType = type;
			Push(u, PUSH_CLAN_CHANGE, null, null);
		}

		JObject ClanInfo(LobbyClan c)
		{
			uint leader = c.LeaderUid;
			return new JObject
			{
				["clan_uid"] = c.Uid, ["title"] = c.Title, ["leader_uid"] = leader, ["leader_nick"] = m_users.ContainsKey(leader) ? m_users[leader].Nick : string.Empty,
				["join_type"] = c.JoinType, ["req_point"] = c.ReqPoint, ["point"] = c.Point, ["battle_win"] = c.BattleWin, ["battle_cnt"] = c.BattleCount,
				["flag"] = c.Flag, ["description"] = c.Description, ["lang_code"] = c.LangCode, ["member"] = c.Members.Count,
			};
		}

		JObject Clans(IEnumerable<LobbyClan> clans)
		{
			return new JObject { ["ERRORCODE"] = 0, ["clans"] = new JArray(clans.Take(50).Select(ClanInfo)) };
		}

		JObject Members(IEnumerable<uint> uids, int joinStatus, LobbyClan c)
		{
			var list = new JArray();
			foreach (var uid in uids.ToList())
			{
				LobbyUser m;
				if (!m_users.TryGetValue(uid, out m))
					continue;
				int role;
				c.Members.TryGetValue(uid, out role);
				list.Add(new JObject
				{
					["user_uid"] = uid, ["nick"] = m.Nick, ["user_grade"] = m.Info["user_grade"], ["role"] = role, ["point"] = 0,
					["alive_time"] = m.AliveTime, ["last_login_at"] = m.LastLoginAt, ["battle_mode"] = m.BattleMode,
					["battle_room_name"] = m.BattleRoomName, ["battle_team"] = m.BattleTeam, ["join_status"] = joinStatus,
				});
			}
			return new JObject { ["ERRORCODE"] = 0, ["members"] = list };
		}

		void JoinClan(LobbyUser u, LobbyClan c, int role)
		{
			c.Members[u.Uid] = role;
			c.JoinRequests.Remove(u.Uid);
			c.Invites.Remove(u.Uid);
			u.Set("clan_uid", c.Uid);
			u.Set("clan_name", c.Title);
			u.Set("clan_role", role);
			u.Set("pre_clan_uid", 0);
			u.Set("invite_clan_uid", 0);
		}

		// Takes the user out of their clan; a leaving leader hands over to the next officer, and an empty clan closes.
		bool LeaveClan(LobbyUser u)
		{
			var c = ClanOf(u);
			u.Set("clan_uid", 0);
			u.Set("clan_name", string.Empty);
			u.Set("clan_role", 0);
			if (c == null)
				return false;
			int role = c.Members[u.Uid];
			c.Members.Remove(u.Uid);
			if (c.Members.Count == 0)
			{
				m_clans.Remove(c.Uid);
				foreach (var x in m_users.Values.Where(x => x.Int("pre_clan_uid") == c.Uid || x.Int("invite_clan_uid") == c.Uid))
				{
					x.Set("pre_clan_uid", 0);
					x.Set("invite_clan_uid", 0);
				}
			}
			else if (role == 1)
			{
				var next = c.Members.OrderBy(m => m.Value).First().Key;
				c.Members[next] = 1;
				m_users[next].Set("clan_role", 1);
			}
			return true;
		}

		JObject ClanCreate(LobbyUser u, JObject req)
		{
			string title = S(req, "clan_name").Trim();
			if (ClanOf(u) != null)
				return Error(ERR_EXISTS, "already in a clan");
			if (title.Length == 0 || m_clans.Values.Any(c => string.Equals(c.Title, title, StringComparison.OrdinalIgnoreCase)))
				return Error(ERR_EXISTS, "this clan name is taken");
			var clan = new LobbyClan
			{
				Uid = m_nextClanUid++, Title = title, Description = S(req, "description"), JoinType = I(req, "join_type"),
				ReqPoint = I(req, "req_point"), Flag = I(req, "flag"), LangCode = I(req, "lang_code"),
			};
			m_clans[clan.Uid] = clan;
			LobbyClan pending;
			if (m_clans.TryGetValue(u.Int("pre_clan_uid"), out pending))
				pending.JoinRequests.Remove(u.Uid);
			JoinClan(u, clan, 1);
			return new JObject { ["ERRORCODE"] = 0, ["clan_uid"] = clan.Uid, ["soul_gold"] = u.Info["soul_gold"], ["clan_cards"] = new JArray() };
		}

		JObject ClanJoin(LobbyUser u, JObject req)
		{
			if (ClanOf(u) != null)
				return Error(ERR_EXISTS, "already in a clan");
			return WithClan(I(req, "clan_uid"), c =>
			{
				var ack = Ok();
				ack["clan_cards"] = new JArray();
				if (c.JoinType == 0)
				{
					JoinClan(u, c, 4);
					ack["pre_join"] = false;
					return ack;
				}
				if (!c.JoinRequests.Contains(u.Uid))
					c.JoinRequests.Add(u.Uid);
				u.Set("pre_clan_uid", c.Uid);
				ack["pre_join"] = true;
				return ack;
			});
		}

		JObject ClanEdit(LobbyUser u, JObject req)
		{
			return WithMyClan(u, c =>
			{
				var info = req["clan"] as JObject;
				if (c.Members[u.Uid] > 2 || info == null)
					return Error(ERR_NOT_ALLOWED, "not a clan officer");
				c.Description = (string)info["description"] ?? c.Description;
				c.JoinType = (int?)info["join_type"] ?? c.JoinType;
				c.ReqPoint = (int?)info["req_point"] ?? c.ReqPoint;
				c.Flag = (int?)info["flag"] ?? c.Flag;
				c.LangCode = (int?)info["lang_code"] ?? c.LangCode;
				return Ok();
			});
		}

		JObject ClanChangeRole(LobbyUser u, JObject req)
		{
			return AsOfficer(u, req, "target_uid", (c, o) =>
			{
				int role;
				bool up = (bool)(req["is_role_up"] ?? false);
				if (!c.Members.TryGetValue(o.Uid, out role) || role <= c.Members[u.Uid])
					return Error(ERR_NOT_ALLOWED, "cannot change this member");
				int newRole = up ? role - 1 : role + 1;
				if (newRole > 4 || (newRole == 1 && c.Members[u.Uid] != 1))
					return Error(ERR_NOT_ALLOWED, "cannot change this member");
				var changes = new JArray();
				if (newRole == 1)
				{
					// The leader hands the clan over and becomes a co-leader.
					c.Members[u.Uid] = 2;
					u.Set("clan_role", 2);
					changes.Add(new JObject { ["user_uid"] = u.Uid, ["is_role_up"] = false, ["role"] = 2, ["role_string_id"] = 0, ["nick"] = u.Nick });
				}
				c.Members[o.Uid] = newRole;
				o.Set("clan_role", newRole);
				changes.Add(new JObject { ["user_uid"] = o.Uid, ["is_role_up"] = up, ["role"] = newRole, ["role_string_id"] = 0, ["nick"] = o.Nick });
				ClanChanged(o, CLAN_CHANGE_ROLE);
				return new JObject { ["ERRORCODE"] = 0, ["change_list"] = changes };
			});
		}

		// The board's entries after board_id, and the latest notice (msg_type 3; board_id 0 when there is none, as the
		// client reads it).
		static JObject Board(LobbyClan c, uint afterId)
		{
			var notice = c.Board.LastOrDefault(b => (int)b["msg_type"] == 3);
			return new JObject
			{
				["ERRORCODE"] = 0, ["board"] = new JArray(c.Board.Where(b => (uint)b["board_id"] > afterId).Select(b => b.DeepClone())),
				["notice"] = notice != null ? notice.DeepClone() : new JObject { ["board_id"] = 0 },
			};
		}

		static JObject ClanReset(LobbyUser u, JObject req)
		{
			var ack = Ok();
			foreach (var f in new[] { "clan_ticket_reset_time", "clan_ticket", "clan_donation_cnt", "clan_card_reset_time", "clan_card_donation" })
				ack[f] = u.Info[f];
			return ack;
		}
	}
}
