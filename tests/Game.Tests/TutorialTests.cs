using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
	// The tutorial: the first challenge played at the first start (SoulzMain.TryExcutePlayFirstTutorial), the steps
	// saved with Net.SaveTutorialStep as bits of the hex tutorial_step, and the battle clips waiting for a reply.
	public class TutorialTests
	{
		const int FirstChallenge = 12;

		static Dictionary<Type, object[]> Rows()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.ChallengeTable.Challenge), new object[] {
					new TBL.ChallengeTable.Challenge { ID = 10, ModeType = (int)eSingleModeType.Basic, ChallengeType = 0, DisplayNum = 1 },
					new TBL.ChallengeTable.Challenge { ID = 11, ModeType = (int)eSingleModeType.Challenge, ChallengeType = 1, DisplayNum = 1 },
					new TBL.ChallengeTable.Challenge { ID = FirstChallenge, ModeType = (int)eSingleModeType.Challenge, ChallengeType = 0, DisplayNum = 2 } } },
				{ typeof(TBL.TutorialTable.Tutorial), new object[] {
					// Group 2001 saves its step when its clip plays.
					new TBL.TutorialTable.Tutorial { ID = 1, TutorialGroupID = 2001, TutorialSave = 1, SkipType = -1 },
					// Group 3001: battle clips that go on when the named reply arrives (SkipType 2).
					new TBL.TutorialTable.Tutorial { ID = 2, TutorialGroupID = 3001, SkipType = 2, NetEventName = "Move" },
					new TBL.TutorialTable.Tutorial { ID = 3, TutorialGroupID = 3001, SkipType = 2, NetEventName = "UseCard" },
					new TBL.TutorialTable.Tutorial { ID = 4, TutorialGroupID = 3001, SkipType = 2, NetEventName = "EndTurn" },
					new TBL.TutorialTable.Tutorial { ID = 5, TutorialGroupID = 3001, SkipType = -1 } } },
			};
		}

		static string ServerStep(World world)
		{
			lock (world.Servers.Lobby.Sync)
				return (string)world.Servers.Lobby.User((uint)Net.user_uid).Info["tutorial_step"];
		}

		[Fact]
		public void TheFirstChallengeStartsUntilTheIntroStageIsSavedAndStepsAreSavedAsHexBits()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.Login());
				var tutorial = TutorialManager.Instance;
				Assert.Equal(FirstChallenge, SoulzMain.Instance.m_TutorialManager.GetPlayFirstChallengeTid());

				// Not yet cleared: the first challenge is asked for and its single battle starts.
				Assert.True(SoulzMain.Instance.TryExcutePlayFirstTutorial());
				Assert.True(world.RunUntil(() => BattleNet.Instance.m_IsStartBattle));
				Assert.Equal(FirstChallenge, BattleNet.Instance.GetChallengeTid());
				Assert.True(BattleNet.Instance.IsSingleMode());
				BattleNet.Instance.Disconnect();

				// A clip that saves its group's step, then the intro stage: both bits reach the server.
				Assert.True(tutorial.Init(2001, null));
				tutorial.PlayNextClip();
				bool? saved = null;
				Assert.True(world.RunUntil(() => tutorial.IsClearTutorial(2001)));
				Assert.Equal("20", ServerStep(world));
				tutorial.SaveTutorialStep_IntroStage(ok => saved = ok);
				Assert.True(world.RunUntil(() => saved.HasValue));
				Assert.Equal(((1L << 36) | (1L << 5)).ToString("X"), ServerStep(world));
				Assert.True(tutorial.IsClearTutorial_IntroStage());
				Assert.False(tutorial.IsClearTutorial_FirstBattle());

				// Cleared: nothing starts again.
				Assert.False(SoulzMain.Instance.TryExcutePlayFirstTutorial());
			}
		}

		[Fact]
		public void ABattleClipGoesOnOnlyWhenItsReplyArrives()
		{
			using (var world = World.Start(Rows()))
			{
				Assert.True(world.Login());
				var tutorial = TutorialManager.Instance;
				var battle = BattleNet.Instance;
				Assert.True(tutorial.Init(3001, null));

				tutorial.PlayNextClip();	// Move
				Assert.True(battle.TutorialCondition_CanNextClip(BattleNetPacketReply.Move));
				Assert.False(battle.TutorialCondition_CanNextClip(BattleNetPacketReply.Attack));
				tutorial.PlayNextClip();	// UseCard: either card reply
				Assert.True(battle.TutorialCondition_CanNextClip(BattleNetPacketReply.UseMagicCard));
				Assert.False(battle.TutorialCondition_CanNextClip(BattleNetPacketReply.Move));
				tutorial.PlayNextClip();	// EndTurn: the next turn's start
				Assert.True(battle.TutorialCondition_CanNextClip(BattleNetPacketReply.OpponentTurn));
				tutorial.PlayNextClip();	// the end clip
				Assert.False(tutorial.IsPlaying());
				Assert.False(battle.TutorialCondition_CanNextClip(BattleNetPacketReply.YourTurn));
			}
		}
	}
}
