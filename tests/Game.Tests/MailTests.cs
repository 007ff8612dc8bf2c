using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using Item = TBL.DataTable.SkillAndItem;

namespace Game.Tests
{
	// The mailbox: the lobby stand-in's mail listed, claimed one by one or all at once through Net, the rewards
	// reaching the user, clan mail claimed as it is listed, and the mail icons.
	public class MailTests
	{
		static World StartWithMailbox()
		{
			var world = World.Start();
			world.LoginAs("ann");
			return world;
		}

		static long Send(World world, int itemTid, int count, int subType)
		{
			var lobby = world.Servers.Lobby;
			var u = lobby.User(Net.user_uid);
			long id = lobby.SendMail(u, itemTid, count, "mail " + itemTid);
			lock (lobby.Sync)
				u.Mails[id]["mail_sub_type"] = subType;
			return id;
		}

		static void List(World world)
		{
			bool? ok = null;
			Net.Instance.MailList(x => ok = x);
			Assert.True(world.RunUntil(() => ok.HasValue));
			Assert.True(ok.Value);
		}

		const int NotClan = (int)eMailType.Clan + 1;

		[Fact]
		public void MailIsListedNewestFirstAndItsRewardsReachTheUser()
		{
			using (var world = StartWithMailbox())
			{
				long gold = Send(world, 4001, 100, NotClan);
				long item = Send(world, 3005, 2, NotClan);
				long stone = Send(world, 4002, 7, NotClan);
				List(world);
				Assert.Equal(new[] { stone, item, gold }, SoulzData.mail_list.Select(m => m.mail_id));

				// (The gold's coin effect is not in the test's tables: the answer stops after the gold is added.)
				Net.Instance.MailReward(gold, false, null);
				Assert.True(world.RunUntil(() => SoulzData.mainData.t_user.soul_gold == 100));
				world.Settle();
				Net.MailRewardAck ack = null;
				Net.Instance.MailReward(item, false, a => ack = a);
				Assert.True(world.RunUntil(() => ack != null));
				Assert.Equal(2, SoulzData.GetItemCount(3005));

				// Claiming all: the server takes every mail; the rewards come back to be applied by the panel.
				Net.MailRewardAllAck all = null;
				Net.Instance.MailRewardAll(a => all = a);
				Assert.True(world.RunUntil(() => all != null));
				var reward = Assert.Single(all.rewards);
				Assert.Equal(stone, reward.mail_id);
				Assert.Equal(7, reward.reward_count);
				List(world);
				Assert.Empty(SoulzData.mail_list);
			}
		}

		[Fact]
		public void ClanMailIsClaimedAsSoonAsItIsListed()
		{
			using (var world = StartWithMailbox())
			{
				long other = Send(world, 3005, 1, NotClan);
				Send(world, 3006, 4, (int)eMailType.Clan);
				List(world);
				Assert.True(world.RunUntil(() => SoulzData.mail_list.Count == 1));
				Assert.Equal(4, SoulzData.GetItemCount(3006));
				Assert.Equal(other, SoulzData.mail_list[0].mail_id);
				Assert.Equal(new[] { other }, world.Servers.Lobby.User(Net.user_uid).Mails.Keys);
			}
		}

		[Fact]
		public void AMailIconIsItsItemsOrItsKindsOrTheOneAskedFor()
		{
			var items = new object[]
			{
				new Item { ID = UserItemID.Skill, Icon = "skills" }, new Item { ID = UserItemID.Item, Icon = "items" },
				new Item { ID = 4001, Icon = "gold" }, new Item { ID = 4007, Icon = "card" },
			};
			using (var world = World.Start(new Dictionary<Type, object[]> { { typeof(Item), items } }))
			{
				world.LoginAs("ann");	// see ClanSupport.Ready
				Assert.Equal("gold", SoulzData.GetMailIconPath(4001));
				Assert.Equal("skills", SoulzData.GetMailIconPath(42));
				Assert.Equal("items", SoulzData.GetMailIconPath(3005));
				Assert.Equal("card", SoulzData.GetMailIconPath(42, 4007));
			}
		}
	}
}
