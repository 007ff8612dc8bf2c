using System;
using System.Collections.Generic;
using System.Linq;
namespace Game.Tests
{
	// How the social panels open where the plain lobby doesn't fit: the rank panel reads the battle grades, the user
	// info popup asks the server about another real player and shows his battle grade.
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
				Arguments = world => new object[] { new OtherPlayer(world, "bob", "Bob").Uid, null },
			};
		}

		static object[] BattleGrades()
		{
			return Enumerable.Range(1, 7).Select(id => (object)new TBL.MatchingTable.BattleGrade { ID = id }).ToArray();
		}
	}
}
