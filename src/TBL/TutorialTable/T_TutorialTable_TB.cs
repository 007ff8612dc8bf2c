/*
 * Defines five row types for tutorial data, each keyed by an integer ID exposed through TBL_ID,
 * plus a Container-derived manager for each. Loader reads all five tables from one binary stream
 * in a fixed order: Tutorial, LobbyTrigger, ChallengeTrigger, TutorialStep, then
 * TutorialStratDefine. Every manager advances the shared reader, so reordering the calls would
 * misalign every later table. If a manager returns false, loading ends with false and the later
 * managers are not loaded by this call.
 */
using UnityEngine;
using System.IO;
using System;




using TBL;



namespace TBL.TutorialTable
{
	[System.Serializable]
	public class Tutorial : ITBL<int>
	{
		/// <summary>
		/// ID is the value returned by TBL_ID, so it identifies this row through the
		/// ITBL&lt;int&gt; interface.
		/// </summary>
		public int ID;
		public int TutorialType;
		public int TutorialGroupID;
		public int FlowGroup_1;
		public int FlowGroup_2;
		public int TutorialSave;
		public int SkipType;
		public int StopSkip;
		public int checkNetwork;
		public int enableEscKey;
		public int isActiveBlock;
		public int useLockInput;
		public string GuideType;
		public string Masking_Arrow;
		public float SkipTimer;
		public string ScriptCommand;
		public string ScriptCommand_Value;
		public float TouchGuide_RotZ;
		public float TouchGuide_OffsetX;
		public float TouchGuide_OffsetY;
		public int UIHandGuide_Type;
		public string TouchCommand_Key;
		public string TouchCommand_Value_0;
		public string TouchCommand_Value_1;
		public string TouchCommand_Value_2;
		public string Arrow_UI_Begin_Key;
		public string Arrow_UI_Begin_Value;
		public string Arrow_UI_End_Key;
		public string Arrow_UI_End_Value;
		public string WebEventName;
		public string NetEventName;
		public int Tooltip_Type;
		public int NPCTooltip_Type;
		public string ToolTip_StageName;
		public string Tooltip_Name;
		public string Tooltip_Image;
		public int Tooltip_ResType;
		public int Tooltip_ResPos;
		public int Tooltip_NpcName;
		public int CamUseType;
		public int TargetTileID;
		public float ZoomDistance;
		public float MoveSpeed;
		public float OffsetPosX;
		public float OffsetPosZ;
		public string SmallTip_Path;
		public int ImgGuide_Type;
		public string ImgGuide_Path;
		public string StringID;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		/// <summary>
		/// Copies value fields and string references. Because strings are immutable, the copy can
		/// be edited without changing the original row.
		/// </summary>
		public Tutorial ShallowCopy()
		{
			return (Tutorial)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TutorialTable
{
	public class TutorialManager : Container<TutorialManager, Tutorial, int>
	{
	}

}



namespace TBL.TutorialTable
{
	[System.Serializable]
	public class LobbyTrigger : ITBL<int>
	{
		public int ID;
		public int TutorialGroupID;
		public string ActivateLocation;
		public int UnlockedContentsID;
		public int ClearedTutorialID;
		public int BattleGameCount_Rank;
		public int NeedUserGrade;
		public int NeedSoulTime;
		public int NeedSoulStone;
		public int NeedTrainableCardTid;
		public int IsCompleteQuestReward;
		public int HasCompleteQuestID;
		public int HasNotCompleteQuestID;
		public int CraftSlotOpenCount;
		public int CraftSlot3_State;
		public int TrainSlotOpenCount;
		public int TrainSlot1_State;
		public int TrainSlot1_RemainTimeSec_Min;
		public int TrainSlot1_RemainTimeSec_Max;
		public int HasNotActivatedHeroPieceCount;
		public int CanAddFriendCount;
		public int CanLevelUpEquipment;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		/// <summary>
		/// LobbyTrigger holds only ints and one string, so a shallow copy is fully independent of
		/// the original.
		/// </summary>
		public LobbyTrigger ShallowCopy()
		{
			return (LobbyTrigger)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TutorialTable
{

	public class LobbyTriggerManager : Container<LobbyTriggerManager, LobbyTrigger, int>
	{
	}

}



namespace TBL.TutorialTable
{
	[System.Serializable]
	public class ChallengeTrigger : ITBL<int>
	{
		public int ID;
		public int TutorialMulligun;
		public int Battle_End_Prev;
		public int Battle_End_Post;
		public int Battle_Win;
		public int Battle_Fail;
		public int Start_Tutorial;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		public ChallengeTrigger ShallowCopy()
		{
			return (ChallengeTrigger)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TutorialTable
{

	public class ChallengeTriggerManager : Container<ChallengeTriggerManager, ChallengeTrigger, int>
	{
	}

}



namespace TBL.TutorialTable
{
	[System.Serializable]
	public class TutorialStep : ITBL<int>
	{
		public int ID;
		public int ForceTutorial;
		public int TutorialBitShiftID;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		public TutorialStep ShallowCopy()
		{
			return (TutorialStep)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TutorialTable
{

	public class TutorialStepManager : Container<TutorialStepManager, TutorialStep, int>
	{
	}

}



namespace TBL.TutorialTable
{
	[System.Serializable]
	public class TutorialStratDefine : ITBL<int>
	{
		public int ID;
		public string PrefabPath;
		public string Stage_Num;
		public int Title_text;

		#region ITBL
		//	FROM ITBL
		public int TBL_ID { get { return ID; } }
		public TutorialStratDefine ShallowCopy()
		{
			return (TutorialStratDefine)this.MemberwiseClone();
		}
		#endregion
	}
}

namespace TBL.TutorialTable
{

	public class TutorialStratDefineManager : Container<TutorialStratDefineManager, TutorialStratDefine, int>
	{
	}

}



namespace TBL.TutorialTable
{
	public class Loader
	{
		/// <summary>
		/// Wraps the asset bytes in an in-memory reader and parses every table through LoadBinary.
		/// It then closes the stream and the reader and returns LoadBinary's result.
		/// </summary>
		public static bool Load(TextAsset _textAsset)
		{
			Stream stream = new MemoryStream(_textAsset.bytes);
			BinaryReader br = new BinaryReader(stream);

			// The result is held in ret so that the stream and reader are closed before returning,
			// including when the result is false.
			bool ret = LoadBinary(br);

			stream.Close();
			br.Close();

			return ret;
		}

		public static bool LoadBinary(BinaryReader _br)
		{
			// Reads past the 4-byte leading integer so that TutorialManager begins at its own
			// data.
			int check = _br.ReadInt32();

			// Each Load consumes its table from the shared reader, so this sequence must follow
			// the order of the tables in the binary.
			if (TBL.TutorialTable.TutorialManager.Instance.Load(_br) == false)
			{
				return false;
			}
			if (TBL.TutorialTable.LobbyTriggerManager.Instance.Load(_br) == false)
			{
				return false;
			}
			if (TBL.TutorialTable.ChallengeTriggerManager.Instance.Load(_br) == false)
			{
				return false;
			}
			if (TBL.TutorialTable.TutorialStepManager.Instance.Load(_br) == false)
			{
				return false;
			}
			// Last table; reaching the return below means all five loaded.
			if (TBL.TutorialTable.TutorialStratDefineManager.Instance.Load(_br) == false)
			{
				return false;
			}

			return true;
		}

	}
}
