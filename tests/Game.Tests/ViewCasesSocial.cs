using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
namespace Game.Tests
{
	// How the social panels open where the plain lobby doesn't fit: the rank panel reads the battle grades, the user
	// info popup asks the server about another real player and shows his battle grade, another player's clan shows
	// as the clan search finds it and its members as the server lists them; all open once
	// the lobby's start-up is over (ViewCasesLobby.cs).
	public partial class ViewTests
	{
		static partial void SocialCases(Dictionary<string, Case> cases)
		{
			cases["UIRankPannel_renew"] = new Case
			{
				Rows = { { typeof(TBL.MatchingTable.BattleGrade), BattleGrades() } },
			};
			cases["UIPopUp_UserInfoNew"] = new Case
			{
				Rows = { { typeof(TBL.MatchingTable.BattleGrade), BattleGrades() } },
				Open = world =>
				{
					UIPopUp_UserInfoNew.ShowUIHelper(new OtherPlayer(world, "bob", "Bob").Uid);
					Answered<UIPopUp_UserInfoNew>(world);
				},
			};
			cases["UIPopUp_ClanInfo_other"] = new Case
			{
				Arguments = world =>
				{
					OthersClan(world);
					List<Net.ClanInfoData> found = null;
					Net.Instance.ClanSearch("Kni", list => found = list);
					world.RunUntil(() => found != null);
					return new object[] { found[0] };
				},
			};
			cases["UIPopUp_ClanMemberList"] = new Case
			{
				Open = world =>
				{
					Net.Instance.ClanMember(OthersClan(world), "Knights");
					Answered<UIPopUp_ClanMemberList>(world);
				},
			};
		}

		// Bob founds the clan Knights.
		static int OthersClan(World world)
		{
			var bob = new OtherPlayer(world, "bob", "Bob");
			return (int)bob.Call("auth/clan/create", new JObject { ["clan_name"] = "Knights", ["join_type"] = 0 })["clan_uid"];
		}

		// Runs frames until the server's answer has opened the panel.
		static void Answered<T>(World world) where T : UIBase
		{
			world.RunUntil(() => UIManager.Instance.IsActiveUI<T>());
		}

		static object[] BattleGrades()
		{
			return Enumerable.Range(1, 7).Select(id => (object)new TBL.MatchingTable.BattleGrade { ID = id }).ToArray();
		}
	}
}
