/*
 * Tests clan requests sent through Net against the in-process lobby server, often mixed with raw
 * calls from a second client. Server-side state (members with their role numbers, invites, join
 * requests) is read with reflection under the lobby's Sync lock. Client-side state is read from
 * SoulzData. World.LoginAs switches the current user, so a test acts as several users by logging
 * in again. CreateClan always founds the clan as whoever logged in last. Server pushes are applied
 * through TakeClanChange, which also checks that the client's clan fields and cached clan info
 * follow the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
	// The clan: Net's clan requests between two users of the lobby stand-in, the changes the server pushes back
	// (Net.ClanChangeInfo), and the clan rules the client applies (roles, join status, role names).
	public class ClanTests
	{
		/// <summary>
		/// Reads the lobby's private m_clans dictionary, holding the same Sync lock the tests use
		/// for every read of server clan state. Returns null when the uid is unknown.
		/// </summary>
		static GameServer.Lobby.LobbyClan ServerClan(World world, int clanUid)
		{
			// Found by name: if the field is renamed GetField returns null and the GetValue below
			// throws.
			var field = typeof(GameServer.Lobby.LobbyServer).GetField("m_clans", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			lock (world.Servers.Lobby.Sync)
			{
				var clans = (Dictionary<int, GameServer.Lobby.LobbyClan>)field.GetValue(world.Servers.Lobby);
				GameServer.Lobby.LobbyClan c;
				return clans.TryGetValue(clanUid, out c) ? c : null;
			}
		}

		/// <summary>
		/// The wait only proves anything if the current user had no clan before, since it passes on
		/// any positive clan_uid.
		/// </summary>
		static int CreateClan(World world, string title, int joinType)
		{
			Net.Instance.ClanCreate(title, joinType, 0, 1, 1, "about " + title, null);
			Assert.True(world.RunUntil(() => SoulzData.mainData.t_user.clan_uid > 0));
			return SoulzData.mainData.t_user.clan_uid;
		}

		// Applies what the server changed for this user, as the lobby does on the clan push (code 310).
		static void TakeClanChange(World world)
		{
			bool done = false;
			// The true argument is the one the lobby's clan push uses; done is set only by the
			// callback, so a missing reply fails the RunUntil.
			Net.Instance.ClanChangeInfo(true, () => done = true);
			Assert.True(world.RunUntil(() => done));
		}

		[Fact]
		public void AUserFoundsAClanAndAnotherFindsJoinsAndWritesOnItsBoard()
		{
			using (var world = World.Start())
			{
				uint bob = world.LoginAs("bob");
				// Ann logged in last and is the current user, so she founds the clan.
				uint ann = world.LoginAs("ann");
				int clanUid = CreateClan(world, "Wolves", (int)CLAN_JOIN_TYPE.OPEN);
				Assert.Equal("Wolves", SoulzData.mainData.t_user.clan_name);
				Assert.Equal((int)eClanRole.SuperMaster, SoulzData.mainData.t_user.clan_role);
				// The server stores the founder with role number 1.
				Assert.Equal(1, ServerClan(world, clanUid).Members[ann]);

				world.LoginAs("bob");
				List<Net.ClanInfoData> found = null;
				// The lowercase partial query "wol" finds "Wolves".
				Net.Instance.ClanSearch("wol", list => found = list);
				Assert.True(world.RunUntil(() => found != null));
				var wolves = Assert.Single(found);
				Assert.Equal(clanUid, wolves.clan_uid);
				Assert.Equal(ann, wolves.leader_uid);

				// The clan is open, so joining makes Bob a member at once rather than filing a
				// request.
				Net.Instance.ClanJoin(wolves.clan_uid, wolves.title, null);
				Assert.True(world.RunUntil(() => SoulzData.mainData.t_user.clan_uid == clanUid));
				Assert.Equal((int)eClanRole.Apprentice, SoulzData.mainData.t_user.clan_role);
				Assert.Equal("Wolves", SoulzData.mainData.t_user.clan_name);
				// The server stores a new member with role number 4.
				Assert.Equal(4, ServerClan(world, clanUid).Members[bob]);

				// The own clan's info is kept in myClanData.
				Net.ClanInfoData info = null;
				Net.Instance.ClanInfo(clanUid, x => info = x);
				Assert.True(world.RunUntil(() => info != null));
				// The callback receives the very object cached in myClanData.
				Assert.Same(info, SoulzData.myClanData);
				Assert.Equal(2, SoulzData.myClanData.member);

				List<Net.ClanBoardData> board = null;
				Net.Instance.ClanWrite(0, "hello", (int)CLAN_BOARD_TYPE.MESSAGE, (b, notice) => board = b);
				Assert.True(world.RunUntil(() => board != null));
				// Reset so the wait below needs a fresh board read, which proves the post was kept
				// by the server.
				board = null;
				Net.Instance.ClanBoard(0, (b, notice) => board = b);
				Assert.True(world.RunUntil(() => board != null));
				var post = Assert.Single(board);
				Assert.Equal("hello", post.msg);
				Assert.Equal(bob, post.user_uid);
			}
		}

		[Fact]
		public void RoleChangesAndAKickReachTheMemberAndHandingOverLeadershipDemotesTheLeader()
		{
			using (var world = World.Start(LobbySupport.PlainGameRows()))
			{
				world.LobbyScene();
				// Bob acts through raw server calls only, while Ann uses Net.
				var bobClient = new OtherPlayer(world, "bob", null);
				uint bob = bobClient.Uid;
				// In the lobby, where the clan panel that founding opens lives.
				Assert.True(world.LoginToLobby("ann"));
				uint ann = Net.user_uid;
				int clanUid = CreateClan(world, "Wolves", (int)CLAN_JOIN_TYPE.OPEN);
				// An ERRORCODE of 0 means the server accepted the call.
				Assert.Equal(0, (int)bobClient.Call("auth/clan/join", new JObject { ["clan_uid"] = clanUid })["ERRORCODE"]);
				var clan = ServerClan(world, clanUid);

				// The leader promotes him twice (apprentice -> elder -> co-leader), then hands the clan over: the
				// change list names her too, and she becomes a co-leader.
				foreach (int role in new[] { 3, 2 })
				{
					Net.Instance.ClanChangeRole(bob, true);
					world.Settle();
					lock (world.Servers.Lobby.Sync) Assert.Equal(role, clan.Members[bob]);
				}
				// A third promotion makes Bob leader; the server's change list also covers Ann,
				// who drops to co-leader.
				Net.Instance.ClanChangeRole(bob, true);
				world.Settle();
				Assert.Equal((int)eClanRole.CO_LEADER, SoulzData.mainData.t_user.clan_role);
				// Fetching the info fills myClanData, which the next steps check is kept on a
				// demotion and cleared on a kick.
				Net.ClanInfoData info = null;
				Net.Instance.ClanInfo(clanUid, x => info = x);
				Assert.True(world.RunUntil(() => info != null));

				// The new leader demotes her, and she takes the change the server pushes.
				Assert.Equal(0, (int)bobClient.Call("auth/clan/changeRole", new JObject { ["target_uid"] = ann, ["is_role_up"] = false })["ERRORCODE"]);
				TakeClanChange(world);
				Assert.Equal((int)eClanRole.ELDER, SoulzData.mainData.t_user.clan_role);
				Assert.Equal(clanUid, SoulzData.mainData.t_user.clan_uid);
				// A role change keeps the cached clan info object.
				Assert.Same(info, SoulzData.myClanData);

				// Then kicks her out: her clan and the cached clan info are gone.
				Assert.Equal(0, (int)bobClient.Call("auth/clan/kick", new JObject { ["target_uid"] = ann })["ERRORCODE"]);
				TakeClanChange(world);
				Assert.Equal(0, SoulzData.mainData.t_user.clan_uid);
				Assert.Equal((int)eClanRole.None, SoulzData.mainData.t_user.clan_role);
				Assert.Null(SoulzData.myClanData);
			}
		}

		[Fact]
		public void EachRoleHasItsNameAndUnknownRolesShareTheLowestRanksName()
		{
			var names = new object[]
			{
				new TBL.StringTable.StringTable { ID = 1100004038, Text = "Leader" },
				new TBL.StringTable.StringTable { ID = 1100004039, Text = "Co-leader" },
				new TBL.StringTable.StringTable { ID = 1100004040, Text = "Elder" },
				new TBL.StringTable.StringTable { ID = 1100004041, Text = "Member" },
			};
			using (var world = World.Start(new Dictionary<Type, object[]> { { typeof(TBL.StringTable.StringTable), names } }))
			{
				world.LoginAs("ann");	// see ClanSupport.Ready
				Assert.Equal("Leader", TableUtil.GetClanRoleString(eClanRole.LEADER));
				Assert.Equal("Co-leader", TableUtil.GetClanRoleString(eClanRole.CO_LEADER));
				Assert.Equal("Elder", TableUtil.GetClanRoleString(eClanRole.ELDER));
				Assert.Equal("Member", TableUtil.GetClanRoleString(eClanRole.REGULAR));
				// An unknown role gets the same text as REGULAR.
				Assert.Equal("Member", TableUtil.GetClanRoleString(eClanRole.None));
			}
		}

		// A row of the clan's waiting list, as the clan's invite page makes it from the shipped cell.
		static UICell_ClanInviteList WaitingRow()
		{
			// Each row is built from the shipped cell with a null parent.
			return SoulzFactory.Instance.CreateUICell_ClanInviteList(null);
		}

		[Fact]
		public void AnOfficerAcceptsAJoinRequestAndCanOnlyCancelAnInvitation()
		{
			var rows = new Dictionary<Type, object[]> { { typeof(TBL.ClientTable.Define), new object[] { new TBL.ClientTable.Define { ID = "1", AliveTerm = 30 } } } };
			using (var world = World.Start(rows))
			{
				uint bob = world.LoginAs("bob");
				uint carl = world.LoginAs("carl");
				world.LoginAs("ann");
				// The clan is invite-only, so Bob's later join becomes a request instead of
				// membership.
				int clanUid = CreateClan(world, "Wolves", (int)CLAN_JOIN_TYPE.INVITED_ONLY);
				var clan = ServerClan(world, clanUid);
				Net.Instance.ClanInvite(carl, null);
				Assert.True(world.RunUntil(() => { lock (world.Servers.Lobby.Sync) return clan.Invites.Contains(carl); }));
				world.LoginAs("bob");
				Net.Instance.ClanJoin(clanUid, "Wolves", null);
				Assert.True(world.RunUntil(() => { lock (world.Servers.Lobby.Sync) return clan.JoinRequests.Contains(bob); }));

				world.LoginAs("ann");
				List<Net.ClanMemberData> waiting = null;
				// The waiting list holds both Bob's request and Carl's invitation.
				Net.Instance.ClanPreMember(clanUid, list => waiting = list);
				Assert.True(world.RunUntil(() => waiting != null));
				var request = WaitingRow();
				request.SetData(waiting.Single(m => m.user_uid == bob), null);
				var invite = WaitingRow();
				invite.SetData(waiting.Single(m => m.user_uid == carl), null);

				// A request row offers Accept and Decline; an invitation row only offers
				// InviteCancel.
				Assert.True(request.transform.Find("Accept").gameObject.activeSelf);
				Assert.True(request.transform.Find("Decline").gameObject.activeSelf);
				Assert.False(request.transform.Find("InviteCancel").gameObject.activeSelf);
				Assert.False(invite.transform.Find("Accept").gameObject.activeSelf);
				Assert.False(invite.transform.Find("Decline").gameObject.activeSelf);
				Assert.True(invite.transform.Find("InviteCancel").gameObject.activeSelf);

				// Accepting makes Bob a member on the server; cancelling removes Carl's
				// invitation.
				request.OnClick_Accept();
				Assert.True(world.RunUntil(() => { lock (world.Servers.Lobby.Sync) return clan.Members.ContainsKey(bob); }));
				invite.OnClick_InviteCancel();
				Assert.True(world.RunUntil(() => { lock (world.Servers.Lobby.Sync) return !clan.Invites.Contains(carl); }));

				// A plain member sees no buttons at all.
				world.LoginAs("bob");
				// Bob is now a member; the row reuses the waiting list fetched while Ann was
				// logged in.
				var row = WaitingRow();
				row.SetData(waiting.Single(m => m.user_uid == carl), null);
				Assert.False(row.transform.Find("Accept").gameObject.activeSelf);
				Assert.False(row.transform.Find("InviteCancel").gameObject.activeSelf);
			}
		}
	}
}
