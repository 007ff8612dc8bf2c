/*
 * Defines four challenge table row types, each keyed by ID through ITBL and held in its own
 * Container manager. Loader reads all four from one binary stream in a fixed order: after one
 * leading Int32 it loads the single cards, then the challenges, the unit placements and the AI
 * orders. Loading stops at the first manager that reports failure. Because the managers share one
 * reader, each must consume exactly its own block so that the next one starts at the right offset.
 */
using System.IO;
using TBL;
using UnityEngine;

namespace TBL.ChallengeTable
{
	[System.Serializable]
	public class SingleCard : ITBL<int>
	{
		public int ID;

		public int HeroBaseID;

		public int CardType;

		public int UnionCard;

		public int AddSkill1;

		public int AddSkill2;

		public int AddSkill3;

		public int Tier;

		public int Training_cnt;

		public int skill1_level;

		public int skill2_level;

		public int skill3_level;

		public int item_level;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		/// <summary>
		/// The copy shares nothing mutable with the source, since every field of this row is a
		/// value type.
		/// </summary>
		public SingleCard ShallowCopy()
		{
			return (SingleCard)MemberwiseClone();
		}
	}

	public class SingleCardManager : Container<SingleCardManager, SingleCard, int>
	{
	}

	[System.Serializable]
	public class Challenge : ITBL<int>
	{
		public int ID;

		public int NextChallengeID;

		public int ChallengeType;

		public int ChallengeTypeValue;

		public int ModeType;

		public int DisplayNum;

		public int BattleStageNum;

		public int Award0;

		public int Award0Count;

		public int Award1;

		public int Award1Count;

		public int Award2;

		public int Award2Count;

		public int GoldAward;

		public int StoneAward;

		public int ExpGet;

		public string UserSetCard;

		public string ComSetCard;

		public string UserCardUseOrder;

		public string ComCardUseOrder;

		public int AIFirstCards;

		public int TurnResource;

		public int ResourceValue;

		public int CardPool;

		public int Muligan;

		public int StartingTurn;

		public int TurnLimitWin;

		public int TurnLimitFail;

		public int PlayType;

		public int ClearCondition;

		public int FailCondition;

		public string TutorialTooltipEvent;

		public string TutorialTooltipID;

		public int AISetting;

		public int MapType;

		public int ResourceTile;

		public int ForwardBaseTile;

		public int WinPoint;

		public int ChanceSkill;

		public int ChaneCriDmg;

		public int UserStartScore;

		public int AIStartScore;

		public int UserUnitUnion;

		public int ComUnitUnion;

		public int UIOn;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		/// <summary>
		/// The int fields are copied, while strings such as UserSetCard and ComSetCard stay shared
		/// with the source.
		/// </summary>
		public Challenge ShallowCopy()
		{
			return (Challenge)MemberwiseClone();
		}
	}

	public class ChallengeManager : Container<ChallengeManager, Challenge, int>
	{
	}

	[System.Serializable]
	public class UnitPlacement : ITBL<int>
	{
		public int ID;

		public int ChallengeID;

		public int Tile;

		public int Team;

		public int CardID;

		public int HP;

		public string Buff;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		public UnitPlacement ShallowCopy()
		{
			return (UnitPlacement)MemberwiseClone();
		}
	}

	public class UnitPlacementManager : Container<UnitPlacementManager, UnitPlacement, int>
	{
	}

	[System.Serializable]
	public class AIOrder : ITBL<int>
	{
		public int ID;

		public int ChallengeID;

		public int Turn;

		public int UserAI;

		public int ActionType;

		public int TargetTID;

		public int TargetTileID;

		public int AimTileID;

		public string ValueString;

		public float Delay;

		public float ActionValue;

		public int ActionValueInt;

		public int TBL_ID
		{
			get
			{
				return ID;
			}
		}

		public AIOrder ShallowCopy()
		{
			return (AIOrder)MemberwiseClone();
		}
	}

	public class AIOrderManager : Container<AIOrderManager, AIOrder, int>
	{
	}

	public class Loader
	{
		/// <summary>
		/// Closes both the stream and the reader after loading and returns LoadBinary's result
		/// unchanged.
		/// </summary>
		public static bool Load(TextAsset _textAsset)
		{
			Stream input = new MemoryStream(_textAsset.bytes);
			BinaryReader binaryReader = new BinaryReader(input);
			bool result = LoadBinary(binaryReader);
			input.Close();
			binaryReader.Close();
			return result;
		}

		/// <summary>
		/// The call order must match the layout of the binary data; reordering these calls would
		/// make a manager parse another table's bytes.
		/// </summary>
		public static bool LoadBinary(BinaryReader _br)
		{
			_br.ReadInt32();
			if (!SingleCardManager.Instance.Load(_br))
			{
				return false;
			}
			if (!ChallengeManager.Instance.Load(_br))
			{
				return false;
			}
			if (!UnitPlacementManager.Instance.Load(_br))
			{
				return false;
			}
			// A false from the last manager also fails the whole load, even though the earlier
			// tables are already filled.
			if (!AIOrderManager.Instance.Load(_br))
			{
				return false;
			}
			return true;
		}
	}
}
