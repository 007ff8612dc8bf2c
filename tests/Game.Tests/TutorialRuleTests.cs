using System;
using System.Collections.Generic;
using TBL.TutorialTable;
using Xunit;

namespace Game.Tests
{
	// The rules of the lobby tutorial triggers (TutorialManager.CheckTutorialExcute): the rows of LobbyTrigger are read in
	// table order and the first one whose place and conditions hold starts its tutorial group.
	public class TutorialRuleTests
	{
		// A group of one end clip that saves the group's step when it plays.
		static Tutorial Clip(int id, int group)
		{
			return new Tutorial { ID = id, TutorialGroupID = group, SkipType = (int)eTutorialSkipType.TutorialEnd, TutorialSave = 1 };
		}

		// A trigger at the train panel that checks none of the state fields (-1 = not checked).
		static LobbyTrigger AtTrain(int id, int group)
		{
			return new LobbyTrigger { ID = id, TutorialGroupID = group, ActivateLocation = eTutorialActivateLocation.LobbyTrainPanel.ToString(),
				CraftSlot3_State = -1, TrainSlot1_State = -1 };
		}

		static Dictionary<Type, object[]> Rows()
		{
			var other = AtTrain(1, 7001);
			other.ActivateLocation = eTutorialActivateLocation.LobbyCraftPanel.ToString();
			var cleared = AtTrain(2, 3001);
			var grade = AtTrain(3, 8001);
			grade.NeedUserGrade = 99;
			var threeSlots = AtTrain(4, 5002);
			threeSlots.TrainSlotOpenCount = 3;
			var oneSlot = AtTrain(5, 6001);
			oneSlot.TrainSlotOpenCount = 1;
			var clips = new List<object>();
			foreach (int group in new[] { 7001, 3001, 8001, 5002, 6001 })
				clips.Add(Clip(clips.Count + 1, group));
			var grades = new List<object>();
			for (int i = 0; i <= 3; i++)
				grades.Add(new TBL.DataTable.Grade { ID = i });
			return new Dictionary<Type, object[]>
			{
				{ typeof(Tutorial), clips.ToArray() },
				{ typeof(LobbyTrigger), new object[] { other, cleared, grade, threeSlots, oneSlot } },
				{ typeof(TBL.DataTable.Grade), grades.ToArray() },
			};
		}

		static string ServerStep(World world)
		{
			lock (world.Servers.Lobby.Sync)
				return (string)world.Servers.Lobby.User((uint)Net.user_uid).Info["tutorial_step"];
		}

		[Fact]
		public void ATrainPanelTriggerStartsOnlyWhenItsPlaceAndConditionsHold()
		{
			using (var world = World.Start(Rows()))
			{
				// Lobby triggers run in the lobby, whose scene start makes the hand guides (the shipped views) the tutorial
				// hides at its end.
				Assert.True(world.LoginToLobby());
				var tutorial = TutorialManager.Instance;
				SoulzData.mainData.t_user.tutorial_step = Util.Int64ToHexString((long)eTutorialSaveFlag.INT_3001);
				// Two of the three train slots are open.
				SoulzData.mainData.t_train.state1 = (int)eTrainState.Empty;
				SoulzData.mainData.t_train.state2 = (int)eTrainState.Training;
				SoulzData.mainData.t_train.state3 = (int)eTrainState.Lock;

				// Skipped: another place, a cleared group, a grade not reached, more open slots than there are.
				// Started: the row asking for at least one open slot; its clip saves the group's step on the server.
				Assert.True(tutorial.CheckTutorialExcute(eTutorialActivateLocation.LobbyTrainPanel));
				Assert.True(world.RunUntil(() => tutorial.IsClearTutorial(6001)));
				Assert.Equal(Util.Int64ToHexString((long)(eTutorialSaveFlag.INT_3001 | eTutorialSaveFlag.INT_6001)), ServerStep(world));
				foreach (int skipped in new[] { 7001, 8001, 5002 })
					Assert.False(tutorial.IsClearTutorial(skipped));

				// Once cleared, nothing is left to start there.
				Assert.False(tutorial.CheckTutorialExcute(eTutorialActivateLocation.LobbyTrainPanel));
			}
		}
	}
}
