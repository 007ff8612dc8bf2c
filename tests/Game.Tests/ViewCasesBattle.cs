using System;
using System.Collections.Generic;
using Xunit;
namespace Game.Tests
{
	// How the battle's panels open: in a battle started from the lobby (TbattleSupport.StartBattle), whose set-up builds
	// the HUD and the battle's parts.
	public partial class ViewTests
	{
		static partial void BattleCases(Dictionary<string, Case> cases)
		{
			cases["UIBattleHudNew"] = new Case
			{
				Rows = TbattleSupport.Rows(),
				Open = world => { world.StartBattle(); world.TakeMulligan(); },
			};
			cases["UIBattleCardSelectNew"] = new Case
			{
				Rows = TbattleSupport.Rows(),
				Open = world => { world.StartBattle(); Assert.True(world.RunUntil(() => TbattleSupport.Shown<UIBattleCardSelectNew>() != null)); },
			};
		}
	}
}
