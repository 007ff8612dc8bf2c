/*
 * Declares the game data rows for cards, unions, buffs, damage factors, skills and items, soul
 * items, markets, prices and usable items. Each row is a serializable record with an int key
 * exposed through TBL_ID, and each comes with a Container-derived manager over the same row and
 * key types. Every field is an int, float or string, so ShallowCopy, which uses MemberwiseClone,
 * returns a copy whose field assignments never affect the original.
 */
using System;

namespace TBL.DataTable
{
	[Serializable]
	public partial class Card : ITBL<int>
	{
		public int ID;
		public int SectionType;
		public string Path;
		public string Path2;
		public string Illustration;
		public string Illustration_icon;
		public string Illust_Full;
		public string SoulFX_card;
		public string SoulFX_illu;
		public string UnionColorDefine;
		/// <summary>
		/// The fields from CardActivate through TacticType are plain ints, and this class applies
		/// no range or enum check to them.
		/// </summary>
		public int CardActivate;
		public int HeroCategory;
		public int GetMethod;
		public int GetChallengeNum0;
		public int GetChallengeNum1;
		public int CardType;
		public int Cost;
		public int SoldierNum;
		public int StackCount;
		public int SkillClass1;
		public int SkillClass2;
		public int SkillClass3;
		public int DefaultSkill;
		public int DefaultSkill2;
		public int DefaultItem;
		public int SoulItemID;
		public int BirthGrade;
		public int Magic_TargetType;
		public int Magic_TargetAllyType;
		public int Magic_TargetTileType;
		public int Buff_ID;
		public int AI_Use_Jump;
		public int TargetMarkerType;
		public int SpellPower;
		public int TacticType;
		public int TBL_ID => ID; 
		public Card ShallowCopy()
		{
			return (Card)this.MemberwiseClone();
		}
	}
	public partial class CardManager : Container<CardManager, Card, int> {}

	[Serializable]
	public partial class Unions : ITBL<int>
	{
		public int ID;
		/// <summary>
		/// UnionNumber is separate from the ID key, so nothing here stops several rows from sharing
		/// a UnionNumber.
		/// </summary>
		public int UnionNumber;
		public int SerGrade;
		public int SetRequirement;
		public int AbilityType;
		public int AbilityValue;
		public string UnitModel;
		public string Portal;
		public string SimbolModel;
		public int TBL_ID => ID; 
		public Unions ShallowCopy()
		{
			return (Unions)this.MemberwiseClone();
		}
	}
	public partial class UnionsManager : Container<UnionsManager, Unions, int> {}

	[Serializable]
	public partial class Buff : ITBL<int>
	{
		public int ID;
		public string DevDesc;
		public int BuffType;
		/// <summary>
		/// AbilityType is a string in this row, whereas the field of the same name in SkillAndItem
		/// is an int.
		/// </summary>
		public string AbilityType;
		/// <summary>
		/// These are eleven separate fields, Grade0 to Grade10, with no indexer, so picking one by
		/// a grade number means naming the field directly.
		/// </summary>
		public int Grade0;
		public int Grade1;
		public int Grade2;
		public int Grade3;
		public int Grade4;
		public int Grade5;
		public int Grade6;
		public int Grade7;
		public int Grade8;
		public int Grade9;
		public int Grade10;
		public int RenewType;
		public int CoupleClearDebuff;
		public int CriticalRate;
		public int CriticalDefenseRate;
		public int AddResource;
		public int SpellPower;
		public int TurnActiveType;
		public int SpellResist;
		public int NonTacticTarget;
		public int AttackPower;
		public int Healing;
		public int Defense;
		public int PierceDefense;
		public int ClearDebuff;
		public int ClearBuff;
		public int SkillActivateRate;
		public int DoNotMove;
		public int DoNotAttack;
		public int DoNotSkill;
		public int HideAwaken;
		public int DoNotUnitBuff;
		public int DoNotGetResource;
		public int DoNotUnitDeBuff;
		public int ClearUnitDeBuff;
		public int ImmuneDamage;
		public int ImmuneHeal;
		public int NoneAttackTarget;
		public int DoNotTileBuff;
		public int ActivateSameClass;
		public int StealthHero;
		public int ClearStealth;
		public int SummonTile;
		public int BlockTile;
		public int ShowOnBuff;
		public int LifeType;
		public int LifeTurn;
		/// <summary>
		/// This is a string among mostly int fields, and it is stored as is, with no parsing in
		/// this class.
		/// </summary>
		public string TargetTrigger;
		public int EffectCastID;
		public int EffectAttachRoot;
		public int EffectAttachID;
		public int EffectActivateID;
		/// <summary>
		/// DelayAfterEffectActivate and ScaleByBuff are the only float fields in this row.
		/// </summary>
		public float DelayAfterEffectActivate;
		public int EffectDeactivateID;
		public int EffectRemoveID;
		public int EffectPlayAlly;
		public int AddType;
		public float ScaleByBuff;
		public int AddID1;
		public int AddID2;
		public int RemoveBuffID1;
		public int RemoveBuffID2;
		public string Icon;
		public int TBL_ID => ID; 
		public Buff ShallowCopy()
		{
			return (Buff)this.MemberwiseClone();
		}
	}
	public partial class BuffManager : Container<BuffManager, Buff, int> {}

	[Serializable]
	public partial class DamageFactor : ITBL<int>
	{
		/// <summary>
		/// Every factor in this row is a float except MinDamage, which is an int.
		/// </summary>
		public int ID;
		public float Attack;
		public float AttributeAttack;
		public float StrongAttack_Rider;
		public float StrongAttack_Spear;
		public float StrongAttack_Archer;
		public float WeakAttack_Archer;
		public float Critical;
		public float Defence;
		public float AttributeDefence;
		public float SpearDefense;
		public float MaxDefenseRate;
		public float MaxAttackRate;
		public float MaxCriticalRate;
		public float MaxCriticalDefenseRate;
		public int MinDamage;
		public float TacticPowerMin;
		public float TacticPowerMax;
		public float MaxTacticDefenseRate;
		public int TBL_ID => ID; 
		public DamageFactor ShallowCopy()
		{
			return (DamageFactor)this.MemberwiseClone();
		}
	}
	public partial class DamageFactorManager : Container<DamageFactorManager, DamageFactor, int> {}

	[Serializable]
	public partial class SkillAndItem : ITBL<int>
	{
		public int ID;
		public int SectionType;
		public string ItemTypeDec;
		public int ReferType;
		public int ReferTID;
		public int CardTID;
		public int Slot;
		public int ActivatedItem;
		public int SkillClass1;
		public int Grade;
		public int MarketID;
		public int Able2Craft;
		public string Icon;
		public string ItemIllust;
		public string SoulFX_item;
		public int HeroTID;
		public int EquippedHero0;
		public int EquippedHero1;
		public int ItemFunctionType;
		public int ItemAbility;
		public int AdditionalCost;
		public int Jump2Price;
		public int PiecePriceByGold;
		public int PiecePriceBySoulStone;
		public int PiecePriceBySoulMedal;
		public int TargetAllyType;
		public int Buff_ID;
		public int SpellPower;
		public int SkillDuration;
		public int ActiveType;
		public int AbilityType;
		public int AreaType;
		/// <summary>
		/// Grade1 to Grade10 are ten fields apart from the single Grade field above, and unlike
		/// Buff there is no Grade0.
		/// </summary>
		public int Grade1;
		public int Grade2;
		public int Grade3;
		public int Grade4;
		public int Grade5;
		public int Grade6;
		public int Grade7;
		public int Grade8;
		public int Grade9;
		public int Grade10;
		public int PercentText;
		public int TBL_ID => ID; 
		public SkillAndItem ShallowCopy()
		{
			return (SkillAndItem)this.MemberwiseClone();
		}
	}
	public partial class SkillAndItemManager : Container<SkillAndItemManager, SkillAndItem, int> {}

	[Serializable]
	public partial class SoulItem : ITBL<int>
	{
		public int HeroTID;
		public int MyClassLimit;
		public int TargetClassLimit;
		public int ClassLimit1;
		public int ClassLimit2;
		public int MyUnitStatus;
		public int TargetUnitStatus;
		public int ActiveTime;
		public int BuffDebuff;
		public int SkillLimit;
		public int ItemFunctionType;
		public int ActiveBuff;
		public int ValueType;
		public int ActiveValue;
		public int ValueCaculation;
		public int ActiveStringID;
		/// <summary>
		/// This table has no ID field, so TBL_ID returns HeroTID and the hero id serves as the
		/// row's key, which means two rows with the same HeroTID share a key.
		/// </summary>
		public int TBL_ID => HeroTID; 
		public SoulItem ShallowCopy()
		{
			return (SoulItem)this.MemberwiseClone();
		}
	}
	public partial class SoulItemManager : Container<SoulItemManager, SoulItem, int> {}

	[Serializable]
	public partial class SoulItemActive : ITBL<int>
	{
		public int ID;
		public int TrainRequierment;
		public int ItemLVRequierment;
		/// <summary>
		/// Requirement0 to Requirement2 and Amount0 to Amount2 are six separate ints, and this
		/// class ties each pair together only through their names.
		/// </summary>
		public int Requirement0;
		public int Amount0;
		public int Requirement1;
		public int Amount1;
		public int Requirement2;
		public int Amount2;
		public int TBL_ID => ID; 
		public SoulItemActive ShallowCopy()
		{
			return (SoulItemActive)this.MemberwiseClone();
		}
	}
	public partial class SoulItemActiveManager : Container<SoulItemActiveManager, SoulItemActive, int> {}

	[Serializable]
	public partial class Market : ITBL<int>
	{
		public int ID;
		public int MarketFreeSlot;
		public int ExposeEmotionCount;
		public float BuyAllBonusMin;
		public float BuyAllBonusMax;
		public string UnactivatedHeroColor;
		public int ItemMarketList;
		public int SkillMarketList;
		public int SpecialMarketMax;
		public int TBL_ID => ID; 
		public Market ShallowCopy()
		{
			return (Market)this.MemberwiseClone();
		}
	}
	public partial class MarketManager : Container<MarketManager, Market, int> {}

	[Serializable]
	public partial class Price : ITBL<int>
	{
		public int ID;
		public int MarketType;
		public string IconPath;
		public int PriceType;
		public int PriceNum;
		public int PriceUpByTime;
		public int PriceUpMax;
		public int CountType;
		public int StockCount;
		public int TBL_ID => ID; 
		public Price ShallowCopy()
		{
			return (Price)this.MemberwiseClone();
		}
	}
	public partial class PriceManager : Container<PriceManager, Price, int> {}

	[Serializable]
	public partial class UseItem : ITBL<int>
	{
		public int ID;
		public int Type;
		public int Amount;
		public int Double;
		public int TotalValue;
		public int PriceType;
		public int GachaID;
		/// <summary>
		/// There are seven InBox fields numbered from 01, and they are separate from the Min and
		/// Max ranges that follow.
		/// </summary>
		public int InBox01;
		public int InBox02;
		public int InBox03;
		public int InBox04;
		public int InBox05;
		public int InBox06;
		public int InBox07;
		/// <summary>
		/// Each Min and Max pair is stored as two independent ints, and whether Min is the smaller
		/// one is left to the table data.
		/// </summary>
		public int InBoxGoldMin;
		public int InBoxGoldMax;
		public int InBoxStoneMin;
		public int InBoxStoneMax;
		public int InBoxHolyMin;
		public int InBoxHolyMax;
		public int InBoxEssenceMin;
		public int InBoxEssenceMax;
		public int InBoxHeroMin;
		public int InBoxHeroMax;
		public int InBoxItemMin;
		public int InBoxItemMax;
		public int InBoxSkillMin;
		public int InBoxSkillMax;
		public int InBoxChangerMin;
		public int InBoxChangerMax;
		public int InBoxTimeTicketMin;
		public int InBoxTimeTicketMax;
		public int InBoxEmotionMin;
		public int InBoxEmotionMax;
		/// <summary>
		/// LegendSkillRate is the only float in this row, while LegendSkillMin and LegendSkillMax
		/// are ints.
		/// </summary>
		public float LegendSkillRate;
		public int LegendSkillMin;
		public int LegendSkillMax;
		public int OpenFX;
		public int TBL_ID => ID; 
		public UseItem ShallowCopy()
		{
			return (UseItem)this.MemberwiseClone();
		}
	}
	public partial class UseItemManager : Container<UseItemManager, UseItem, int> {}

	[Serializable]
	public partial class UseItem_Gacha : ITBL<int>
	{
		public int ID;
		public int PriceType;
		/// <summary>
		/// This field shares its name with the Price table class in the same namespace, and in
		/// expressions inside this class the simple name Price refers to this int field.
		/// </summary>
		public int Price;
		public int InBox01;
		public int SpecialAmount;
		/// <summary>
		/// There are nine Amount fields, Amount0 to Amount8, in addition to SpecialAmount, with no
		/// array or count field.
		/// </summary>
		public int Amount0;
		public int Amount1;
		public int Amount2;
		public int Amount3;
		public int Amount4;
		public int Amount5;
		public int Amount6;
		public int Amount7;
		public int Amount8;
		public int TBL_ID => ID; 
		public UseItem_Gacha ShallowCopy()
		{
			return (UseItem_Gacha)this.MemberwiseClone();
		}
	}
	public partial class UseItem_GachaManager : Container<UseItem_GachaManager, UseItem_Gacha, int> {}
}
