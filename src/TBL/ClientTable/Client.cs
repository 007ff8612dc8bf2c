/*
 * Declares the client-side table rows. Each row is a serializable record whose TBL_ID returns its
 * key, and each comes with a manager deriving from Container over the same row and key types. A
 * Loader fills all of them from one binary asset. Load turns the asset's bytes into a
 * BinaryReader, and LoadBinary reads a leading 32-bit integer and then asks the 23 managers to
 * load, in the same order the rows are declared. Every manager shares that reader, so each one
 * starts where the previous one stopped, and the first manager that returns false stops the rest
 * from loading.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace TBL.ClientTable
{
	[Serializable]
	public partial class Define : ITBL<string>
	{
		/// <summary>
		/// This string key is what TBL_ID returns, and it matches the string key type that
		/// DefineManager declares.
		/// </summary>
		public string ID;
		/// <summary>
		/// Colours and icon names are stored as raw strings, and nothing in this class parses or
		/// validates them.
		/// </summary>
		public string Team_1_Base_Color;
		public string Team_2_Base_Color;
		public string EmptyIcon_Weapon;
		public string EmptyIcon_Sheild;
		public string EmptyIcon_Accessory;
		public string JobClassColor_Rider;
		public string JobClassColor_Archer;
		public string JobClassColor_Spear;
		public string GradeColor_1;
		public string GradeColor_2;
		public string GradeColor_3;
		public string GradeColor_4;
		public string GradeColor_5;
		public string ItemBGColor;
		public string SkillClassColor_Honor;
		public string SkillClassColor_Defence;
		public string SkillClassColor_Attack;
		public string SkillClassColor_Agility;
		public string SkillClassColor_Intelligence;
		public string SkillClassColor_Legend;
		public string ClassColor_SoulItem;
		public string CardCostColor_Origin;
		public string CardCostColor_Low;
		public string CardCostColor_High;
		public string TextColor_Low;
		public string TextColor_High;
		public string TextColor_Up;
		public string TextColor_TrainUp;
		/// <summary>
		/// From here on the timing and scale values use int for some fields and float for others,
		/// for example AutoGuideDelay and ItemGetDelay, so keep each field's type when editing.
		/// </summary>
		public int PointAlram_Act;
		public int AliveTerm;
		public int AutoGuideDelay;
		public float HandCardOffSet;
		public int TutorialGuideWait;
		public int WinEffectDelayDuration;
		public float ItemGetDelay;
		public float WinQuestRewardDuration;
		public int MinimumTroop;
		public int TroopPerModel;
		public float ModelScale;
		public int MaxModel;
		public float CenterModelScale;
		public float AutoBattleDelay;
		public float CameraPositionTune;
		public float TimeScaleBase;
		public int UnitCashing;
		/// <summary>
		/// Because this is expression-bodied, TBL_ID always reflects the current ID, so changing ID
		/// on a row also changes its key.
		/// </summary>
		public string TBL_ID => ID; 
		/// <summary>
		/// MemberwiseClone copies every field, and all fields here are strings, ints or floats, so
		/// assigning a field on the copy never alters the original.
		/// </summary>
		public Define ShallowCopy()
		{
			return (Define)this.MemberwiseClone();
		}
	}
	public partial class DefineManager : Container<DefineManager, Define, string> {}

	[Serializable]
	public partial class ClassDefine : ITBL<int>
	{
		/// <summary>
		/// This is an integer key, unlike Define's string key, and ClassDefineManager declares int
		/// as its key type to match.
		/// </summary>
		public int ID;
		public string IconAtlas_path;
		public string IconName_path;
		public int TBL_ID => ID; 
		public ClassDefine ShallowCopy()
		{
			return (ClassDefine)this.MemberwiseClone();
		}
	}
	public partial class ClassDefineManager : Container<ClassDefineManager, ClassDefine, int> {}

	[Serializable]
	public partial class SkillCategory : ITBL<string>
	{
		public string ID;
		public string Category_Color;
		public string Category_BG_ing;
		public string TBL_ID => ID; 
		public SkillCategory ShallowCopy()
		{
			return (SkillCategory)this.MemberwiseClone();
		}
	}
	public partial class SkillCategoryManager : Container<SkillCategoryManager, SkillCategory, string> {}

	[Serializable]
	public partial class DefineNotify : ITBL<string>
	{
		public string ID;
		public int HiveLoginDelay;
		public int RateLinkDelay;
		public string TBL_ID => ID; 
		public DefineNotify ShallowCopy()
		{
			return (DefineNotify)this.MemberwiseClone();
		}
	}
	public partial class DefineNotifyManager : Container<DefineNotifyManager, DefineNotify, string> {}

	[Serializable]
	public partial class MenuTitle : ITBL<int>
	{
		/// <summary>
		/// Every field except TitleIconAtlas and TitleIcon is an int, and the fields from BGAct to
		/// ViewEtcCurrency get no range check in this class.
		/// </summary>
		public int ID;
		public string TitleIconAtlas;
		public string TitleIcon;
		public int TitleText;
		public int HelpID;
		public int TitleInfoID;
		public int BGAct;
		public int CurrencyAct;
		public int TimerAct;
		public int ResetAct;
		public int QuickBTAct;
		public int UserInfo;
		public int Back_button;
		public int Exit_button;
		public int Title;
		public int MapOnOff;
		public int NoQuickButton;
		public int ViewEtcCurrency;
		public int TBL_ID => ID; 
		public MenuTitle ShallowCopy()
		{
			return (MenuTitle)this.MemberwiseClone();
		}
	}
	public partial class MenuTitleManager : Container<MenuTitleManager, MenuTitle, int> {}

	[Serializable]
	public partial class DefineArena : ITBL<int>
	{
		public int ID;
		/// <summary>
		/// The list is initialized at construction, so a newly created row starts with an empty,
		/// non-null list.
		/// </summary>
		public List<int> PickText = new List<int>();
		public int TBL_ID => ID; 
		/// <summary>
		/// MemberwiseClone copies the list reference, not the list itself, so adding to PickText on
		/// the copy also changes the original's list.
		/// </summary>
		public DefineArena ShallowCopy()
		{
			return (DefineArena)this.MemberwiseClone();
		}
	}
	public partial class DefineArenaManager : Container<DefineArenaManager, DefineArena, int> {}

	[Serializable]
	public partial class MapFactor : ITBL<int>
	{
		public int ID;
		public string BattleScene;
		public string Map_Path;
		public string UnitBaseColor;
		public string UnitLightColor;
		public float UnitLightPower;
		public float UnitEmission;
		public string ShadowName_Hero;
		public string ShadowName_Soldier;
		public string MapBGM_Folder;
		public string MapBGM;
		public string UIColor_A;
		public string UIColor_B;
		public string BlurBG_A;
		public string BlurBG_B;
		public int TBL_ID => ID; 
		public MapFactor ShallowCopy()
		{
			return (MapFactor)this.MemberwiseClone();
		}
	}
	public partial class MapFactorManager : Container<MapFactorManager, MapFactor, int> {}

	[Serializable]
	public partial class LoadingPath : ITBL<int>
	{
		public int ID;
		public int Type;
		public string StringPath;
		public int LoadingString;
		public string PrefabPath;
		public string LoadingImage;
		public int TBL_ID => ID; 
		public LoadingPath ShallowCopy()
		{
			return (LoadingPath)this.MemberwiseClone();
		}
	}
	public partial class LoadingPathManager : Container<LoadingPathManager, LoadingPath, int> {}

	[Serializable]
	public partial class DefineEffect : ITBL<string>
	{
		public string ID;
		/// <summary>
		/// EffectTid_Recovery is an int while the other EffectTid fields are strings, so code
		/// cannot treat them all through one type.
		/// </summary>
		public int EffectTid_Recovery;
		public string EffectTid_VectoryTeam_1;
		public string EffectTid_VectoryTeam_2;
		public string EffectTid_Craft_HammerSpark;
		public string EffectTid_ResourceFarming_FromTeamBaseTile;
		public string EffectTid_ResourceFarming_FromAddResTile;
		public string EffectTid_ResourceFarming_FromUnit;
		public string TBL_ID => ID; 
		public DefineEffect ShallowCopy()
		{
			return (DefineEffect)this.MemberwiseClone();
		}
	}
	public partial class DefineEffectManager : Container<DefineEffectManager, DefineEffect, string> {}

	[Serializable]
	public partial class DefineSound : ITBL<int>
	{
		public int ID;
		public string CardDrow;
		public string TaticSelect;
		public string SpearSelect;
		public string ArcherSelect;
		public string RiderSelect;
		public string TroopSummon;
		public string LobbyBGM;
		public string TransitionSound;
		public string WinSound;
		public string LoseSound;
		public string ClickSound;
		public int TBL_ID => ID; 
		public DefineSound ShallowCopy()
		{
			return (DefineSound)this.MemberwiseClone();
		}
	}
	public partial class DefineSoundManager : Container<DefineSoundManager, DefineSound, int> {}

	[Serializable]
	public partial class DefineName : ITBL<int>
	{
		public int ID;
		public int MyTeamName;
		public int OpponentTeamName;
		public int TBL_ID => ID; 
		public DefineName ShallowCopy()
		{
			return (DefineName)this.MemberwiseClone();
		}
	}
	public partial class DefineNameManager : Container<DefineNameManager, DefineName, int> {}

	[Serializable]
	public partial class GoldEffect : ITBL<int>
	{
		public int ID;
		public int MinAmount;
		public int GoldStoreID;
		public int EffectID;
		public int TBL_ID => ID; 
		public GoldEffect ShallowCopy()
		{
			return (GoldEffect)this.MemberwiseClone();
		}
	}
	public partial class GoldEffectManager : Container<GoldEffectManager, GoldEffect, int> {}

	[Serializable]
	public partial class StoneEffect : ITBL<int>
	{
		/// <summary>
		/// This has the same fields as GoldEffect but is a separate type with its own manager, so a
		/// row of one type cannot be stored in the other's container.
		/// </summary>
		public int ID;
		public int MinAmount;
		public int GoldStoreID;
		public int EffectID;
		public int TBL_ID => ID; 
		public StoneEffect ShallowCopy()
		{
			return (StoneEffect)this.MemberwiseClone();
		}
	}
	public partial class StoneEffectManager : Container<StoneEffectManager, StoneEffect, int> {}

	[Serializable]
	public partial class FlowDefine : ITBL<int>
	{
		public int ID;
		public int ContentID;
		public int Type;
		public int RewardCompleteQuestID;
		public int CompletedQuestID;
		/// <summary>
		/// This is kept as a raw string next to the int CompletedQuestID, and this class does not
		/// split or parse it, nor HasNot_TutorialID_List.
		/// </summary>
		public string CompletedQuestIDAdd;
		public string HasNot_TutorialID_List;
		public int HasTutorialID;
		public int SoulLV;
		public int BattleGrade;
		public int BattleGradeUnder;
		public int SubContentID_1;
		public int SubContentID_2;
		public int LockedMessage;
		public int OpenMessage;
		public string OpenContents_Icon;
		public int TBL_ID => ID; 
		public FlowDefine ShallowCopy()
		{
			return (FlowDefine)this.MemberwiseClone();
		}
	}
	public partial class FlowDefineManager : Container<FlowDefineManager, FlowDefine, int> {}

	[Serializable]
	public partial class DefineCard : ITBL<string>
	{
		public string ID;
		public float Card3d_Scale_Factor;
		public float BattleHandCard_Scale_XY;
		public string TBL_ID => ID; 
		public DefineCard ShallowCopy()
		{
			return (DefineCard)this.MemberwiseClone();
		}
	}
	public partial class DefineCardManager : Container<DefineCardManager, DefineCard, string> {}

	[Serializable]
	public partial class DefineDuration : ITBL<string>
	{
		/// <summary>
		/// Most durations are floats, but LoadingText_Duration, PointAlram_Duration and
		/// Waiting_Duration are ints.
		/// </summary>
		public string ID;
		public float UIBattleStart_Duration;
		public float UIBattleTurnoverNew_Duration;
		public int LoadingText_Duration;
		public int PointAlram_Duration;
		public int Waiting_Duration;
		public float UIBattleWinDefualt_Duration;
		public float UIBattleWinLoseCount_Duration;
		public float UIBattleWinLoseGradeUp_Duration;
		public float UIBattleWinLoseClose_Duration;
		public float UIBattleLoseDefualt_Duration;
		public float GoogleSplashDuration;
		public float CIDuration;
		public string TBL_ID => ID; 
		public DefineDuration ShallowCopy()
		{
			return (DefineDuration)this.MemberwiseClone();
		}
	}
	public partial class DefineDurationManager : Container<DefineDurationManager, DefineDuration, string> {}

	[Serializable]
	public partial class DefineAutoDeck : ITBL<string>
	{
		public string ID;
		public int IdealHeroCardCount;
		public int IdealTacticCardCount;
		public string TBL_ID => ID; 
		public DefineAutoDeck ShallowCopy()
		{
			return (DefineAutoDeck)this.MemberwiseClone();
		}
	}
	public partial class DefineAutoDeckManager : Container<DefineAutoDeckManager, DefineAutoDeck, string> {}

	[Serializable]
	public partial class DefineEventSystem : ITBL<string>
	{
		public string ID;
		public float DragThreshold;
		public string TBL_ID => ID; 
		public DefineEventSystem ShallowCopy()
		{
			return (DefineEventSystem)this.MemberwiseClone();
		}
	}
	public partial class DefineEventSystemManager : Container<DefineEventSystemManager, DefineEventSystem, string> {}

	[Serializable]
	public partial class DefineGuideSequence : ITBL<int>
	{
		public int ID;
		public int GuideQuestID;
		public int ContentID;
		public string Icon_Path;
		public int SequenceQuestID;
		public int SequenceQuest_num;
		public int TBL_ID => ID; 
		public DefineGuideSequence ShallowCopy()
		{
			return (DefineGuideSequence)this.MemberwiseClone();
		}
	}
	public partial class DefineGuideSequenceManager : Container<DefineGuideSequenceManager, DefineGuideSequence, int> {}

	[Serializable]
	public partial class DefineTacticRecommend : ITBL<int>
	{
		public int ID;
		public int Last_Order;
		public int AllyType;
		public int UnitCount;
		/// <summary>
		/// These are four independent lists, each starting empty, and nothing here ties the length
		/// of Type1 to Value1 or of Type2 to Value2.
		/// </summary>
		public List<string> Type1 = new List<string>();
		public List<int> Value1 = new List<int>();
		public List<string> Type2 = new List<string>();
		public List<int> Value2 = new List<int>();
		public int TBL_ID => ID; 
		public DefineTacticRecommend ShallowCopy()
		{
			// The clone shares all four lists with the original, so any list edit made through
			// either one shows in both.
			return (DefineTacticRecommend)this.MemberwiseClone();
		}
	}
	public partial class DefineTacticRecommendManager : Container<DefineTacticRecommendManager, DefineTacticRecommend, int> {}

	[Serializable]
	public partial class DefineTacticTarget : ITBL<int>
	{
		public int ID;
		public int AllyType;
		public List<string> Type1 = new List<string>();
		/// <summary>
		/// Unlike in DefineTacticRecommend, Value1 here holds strings, not ints.
		/// </summary>
		public List<string> Value1 = new List<string>();
		public int TBL_ID => ID; 
		public DefineTacticTarget ShallowCopy()
		{
			// The copy shares Type1 and Value1 with the original row.
			return (DefineTacticTarget)this.MemberwiseClone();
		}
	}
	public partial class DefineTacticTargetManager : Container<DefineTacticTargetManager, DefineTacticTarget, int> {}

	[Serializable]
	public partial class DefineFieldUnitGuide : ITBL<int>
	{
		public int ID;
		public int FirstOrder;
		public List<string> Type1 = new List<string>();
		/// <summary>
		/// This follows the same Type1 and Value1 string-list shape as DefineTacticTarget, and
		/// ShallowCopy shares both lists by reference.
		/// </summary>
		public List<string> Value1 = new List<string>();
		public int TBL_ID => ID; 
		public DefineFieldUnitGuide ShallowCopy()
		{
			return (DefineFieldUnitGuide)this.MemberwiseClone();
		}
	}
	public partial class DefineFieldUnitGuideManager : Container<DefineFieldUnitGuideManager, DefineFieldUnitGuide, int> {}

	[Serializable]
	public partial class DefineGuideUnitSelect : ITBL<int>
	{
		public int ID;
		public int Points;
		public int TBL_ID => ID; 
		public DefineGuideUnitSelect ShallowCopy()
		{
			return (DefineGuideUnitSelect)this.MemberwiseClone();
		}
	}
	public partial class DefineGuideUnitSelectManager : Container<DefineGuideUnitSelectManager, DefineGuideUnitSelect, int> {}

	public partial class Loader
	{
		/// <summary>
		/// The using blocks dispose the stream and the reader when LoadBinary returns or throws, so
		/// no manager can keep using the reader after Load finishes.
		/// </summary>
		public static bool Load(UnityEngine.TextAsset _textAsset)
		{
			using (Stream stream = new MemoryStream(_textAsset.bytes))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				return LoadBinary(reader);
			}
		}

		/// <summary>
		/// This has the same name as the Loader in TBL.ClanTable but is a separate class, because
		/// it lives in the TBL.ClientTable namespace.
		/// </summary>
		public static bool LoadBinary(BinaryReader _br)
		{
			// This consumes the first four bytes, so the first manager starts reading right after
			// them.
			int version = _br.ReadInt32();

			// The calls must stay in this order, because all managers read from one reader and
			// moving a call would shift the data seen by every later table.
			if (!DefineManager.Instance.Load(_br)) return false;

			if (!ClassDefineManager.Instance.Load(_br)) return false;

			if (!SkillCategoryManager.Instance.Load(_br)) return false;

			if (!DefineNotifyManager.Instance.Load(_br)) return false;

			if (!MenuTitleManager.Instance.Load(_br)) return false;

			if (!DefineArenaManager.Instance.Load(_br)) return false;

			if (!MapFactorManager.Instance.Load(_br)) return false;

			if (!LoadingPathManager.Instance.Load(_br)) return false;

			if (!DefineEffectManager.Instance.Load(_br)) return false;

			if (!DefineSoundManager.Instance.Load(_br)) return false;

			if (!DefineNameManager.Instance.Load(_br)) return false;

			if (!GoldEffectManager.Instance.Load(_br)) return false;

			if (!StoneEffectManager.Instance.Load(_br)) return false;

			if (!FlowDefineManager.Instance.Load(_br)) return false;

			if (!DefineCardManager.Instance.Load(_br)) return false;

			if (!DefineDurationManager.Instance.Load(_br)) return false;

			if (!DefineAutoDeckManager.Instance.Load(_br)) return false;

			if (!DefineEventSystemManager.Instance.Load(_br)) return false;

			if (!DefineGuideSequenceManager.Instance.Load(_br)) return false;

			if (!DefineTacticRecommendManager.Instance.Load(_br)) return false;

			if (!DefineTacticTargetManager.Instance.Load(_br)) return false;

			if (!DefineFieldUnitGuideManager.Instance.Load(_br)) return false;

			if (!DefineGuideUnitSelectManager.Instance.Load(_br)) return false;

			// This is reached only when all 23 managers have returned true.
			return true;
		}
	}
}
