/*
 * Extension helpers that turn raw data-table rows (cards, skills and items, stages, buffs, boxes,
 * tutorials, quests, challenges, union buffs) into typed values, lookups and computed prices. Most
 * methods read only fields of the row they extend. GetJobClass and GetSoldierNum also read a
 * second row from CardManager.map, and the SkillAndItem price methods fetch a Price row with
 * PriceManager.GetData before handing it to the Price overload of GetPrice. Numbered columns such
 * as Grade1..Grade10, InBox01..InBox07 and HeroBuff1Lv..HeroBuff6Lv are picked by a 1-based index.
 * Most out-of-range indexes give 0, but LevelToGradeValue clamps high levels to the last grade.
 */
using System.Collections.Generic;

using System.Linq;
using UnityEngine;
using TBL;
using TBL.DataTable;
using eItemSectionType = eSectionType;

public static class DataTableExtention
{
	#region Card

	/// <summary>
	/// The three skill-class slots are compared in order against the enum's integer value, and the
	/// first match returns true.
	/// </summary>
	public static bool HasSkillClass(this Card thisCard, eSkillClass skill_type)
	{
		if (thisCard.SkillClass1 == (int)skill_type)
			return true;

		if (thisCard.SkillClass2 == (int)skill_type)
			return true;

		if (thisCard.SkillClass3 == (int)skill_type)
			return true;

		return false;
	}

	/// <summary>
	/// When IsHeroUnitTid accepts CardType, that value is used as a key into CardManager.map and
	/// the linked row's CardType decides the class. Otherwise the card's own CardType does. Types
	/// 1, 2 and 3 map to Spear, Rider and Archer, and any other type leaves None.
	/// </summary>
	public static eJobClass GetJobClass(this Card thisCard)
	{
		eJobClass JobClass = eJobClass.None;
		int cardType = 1;

		if( DefineValue.IsHeroUnitTid( thisCard.CardType ) )
		{
			int heroUnitTid = thisCard.CardType;
			cardType = CardManager.map[ heroUnitTid ].CardType;
		}
		else
		{
			cardType = thisCard.CardType;
		}

		switch( cardType )
		{
			case 1:	// 근접
			{
				JobClass = eJobClass.Spear;
			}
			break;

			case 2:	// 기마
			{
				JobClass = eJobClass.Rider;
			}
			break;

			case 3:	// 궁수
			{
				JobClass = eJobClass.Archer;
			}
			break;
		}

		return JobClass;
	}

	/// <summary>
	/// Uses the same indirection as GetJobClass: a hero-unit CardType returns the SoldierNum of the
	/// linked CardManager.map row instead of this card's own value.
	/// </summary>
	public static int GetSoldierNum(this Card thisCard)
	{
		int soldierNum = 0;

		if( DefineValue.IsHeroUnitTid( thisCard.CardType ) )
		{
			int heroUnitTid = thisCard.CardType;
			soldierNum = CardManager.map[ heroUnitTid ].SoldierNum;
		}
		else
		{
			soldierNum = thisCard.SoldierNum;
		}

		return soldierNum;
	}

	/// <summary>
	/// Only the item's SkillClass1 is checked, against all three card slots. For example, card
	/// slots {2, 0, 5} and item SkillClass1 5 give true, and item SkillClass1 3 gives false.
	/// </summary>
	public static bool CanEquip(this Card thisCard, SkillAndItem item)
	{
		int[] skillArray = new int[]{ thisCard.SkillClass1, thisCard.SkillClass2, thisCard.SkillClass3 }; 
		
		List<int> skillList = new List<int>(skillArray);
		
		bool result = skillList.Contains(item.SkillClass1);
		
		return result;
	}

	public static eUnion GetUnionType(this Card thisCard)
	{
		// IntToEnum returns an object, and a null result is replaced by eUnion.Olympus rather than
		// cast.
		object obj = Util.IntToEnum<eUnion>(thisCard.HeroCategory);

		if (obj == null) {
			return eUnion.Olympus;
		}

		return (eUnion)obj;
	}

	#endregion

	#region SkillAndItem

	/// <summary>
	/// The level is 1-based over Grade1..Grade10. Level 3 returns Grade3, and level 0 or below
	/// returns 0. Level 12 exceeds the ten entries, so it returns Grade10 through Last().
	/// </summary>
	public static int LevelToGradeValue(this SkillAndItem thisSkill, int _level)
	{
		List<int> gradeValue = 
			new List<int>(new int[]{
				thisSkill.Grade1,
				thisSkill.Grade2,
				thisSkill.Grade3,
				thisSkill.Grade4,
				thisSkill.Grade5,
				thisSkill.Grade6,
				thisSkill.Grade7,
				thisSkill.Grade8,
				thisSkill.Grade9,
				thisSkill.Grade10,
				}
		);

		int value = 0;

		if( _level <= 0 )
			value = 0;
		else if( gradeValue.Count >= _level )
			value = gradeValue[_level - 1];
		else
			value = gradeValue.Last();

		return value;
	}

	public static eItemSectionType SectionTypeToEnum(this SkillAndItem thisSkill)
	{
		// A plain cast through the eItemSectionType alias, so a SectionType with no named member
		// comes back as an unnamed enum value.
		return (eItemSectionType)thisSkill.SectionType;
	}
	#endregion

	#region Stage

	public static TILE_POS GetTilePos_Base(this Stage thisObj, int team)
	{
		int[,] type_pos =
		{
			{ thisObj.Team1BaseX, thisObj.Team1BaseZ },
			{ thisObj.Team2BaseX, thisObj.Team2BaseZ }
		};

		// Only team 1 selects row 0, so any other value, including 0 or 3, gets team 2's base.
		int teamIndex = team == 1 ? 0 : 1;

		return new TILE_POS(){x = type_pos[teamIndex, 0], z = type_pos[teamIndex, 1]};
	}

	/// <summary>
	/// Always returns four tiles in column order 1..4, copying the coordinates exactly as stored.
	/// </summary>
	public static List<TILE_POS> GetTilePos_ForwardBaseList(this Stage thisObj)
	{
		int[,] type_pos =
		{
			{ thisObj.ForwardBase1X, thisObj.ForwardBase1Z },
			{ thisObj.ForwardBase2X, thisObj.ForwardBase2Z },
			{ thisObj.ForwardBase3X, thisObj.ForwardBase3Z },
			{ thisObj.ForwardBase4X, thisObj.ForwardBase4Z }
		};

		List<TILE_POS> result = new List<TILE_POS>();

		for( int i=0; i<4; ++i )
		{
			TILE_POS tile = new TILE_POS();
			tile.x = type_pos[i, 0];
			tile.z = type_pos[i, 1];
			
			result.Add( tile );
		}
		
		return result;
	}

	/// <summary>
	/// Always returns four tiles in column order 1..4, with the same layout as the forward-base
	/// list.
	/// </summary>
	public static List<TILE_POS> GetTilePos_AddResouceList(this Stage thisObj)
	{
		int[,] type_pos =
		{
			{ thisObj.AddResource1X, thisObj.AddResource1Z },
			{ thisObj.AddResource2X, thisObj.AddResource2Z },
			{ thisObj.AddResource3X, thisObj.AddResource3Z },
			{ thisObj.AddResource4X, thisObj.AddResource4Z }
		};

		List<TILE_POS> result = new List<TILE_POS>();

		for( int i=0; i<4; ++i )
		{
			TILE_POS tile = new TILE_POS();
			tile.x = type_pos[i, 0];
			tile.z = type_pos[i, 1];
			
			result.Add( tile );
		}
		
		return result;
	}

	public static int GetStartResource(this Stage thisObj, int team)
	{
		// Team 1 gets Team1StartResource, and every other value gets team 2's amount.
		int resource = team == 1 ? thisObj.Team1StartResource : thisObj.Team2StartResource;

		return resource;
	}

	/// <summary>
	/// Builds both teams' base tiles through GetTilePos_Base and tests (x, z) against each with
	/// TILE_POS.Equals. A match on either team's base returns true.
	/// </summary>
	public static bool IsBaseTile(this Stage thisObj, int x, int z)
	{
		List<TILE_POS> basePosList = new List<TILE_POS>();

		basePosList.Add( thisObj.GetTilePos_Base( 1 ) );
		basePosList.Add( thisObj.GetTilePos_Base( 2 ) );

		TILE_POS targetTilePos = new TILE_POS( x, z );

		foreach( TILE_POS value in basePosList )
		{
			if( value.Equals( targetTilePos ) )
				return true;
		}

		return false;
	}

	public static bool IsForwardTile(this Stage thisObj, int x, int z)
	{
		// Checks the four forward-base tiles from GetTilePos_ForwardBaseList the same way
		// IsBaseTile checks the two bases.
		List<TILE_POS> ForwardPosList = thisObj.GetTilePos_ForwardBaseList();
		
		TILE_POS targetTilePos = new TILE_POS( x, z );
		
		foreach( TILE_POS value in ForwardPosList )
		{
			if( value.Equals( targetTilePos ) )
				return true;
		}
		
		return false;
	}


	/// <summary>
	/// Unlike GetStartResource, only teams 1 and 2 are recognised here, and any other team gets 0.
	/// </summary>
	public static int GetTeamTurnResource(this Stage thisObj, int team)
	{
		if( team == 1 )
			return thisObj.Team1TurnResource;
		else if( team == 2 )
			return thisObj.Team2TurnResource;

		return 0;
	}

	#endregion

	#region Item&Skill

	/// <summary>
	/// The row's ItemFunctionType must equal the requested type, or the result is 0. On a match,
	/// _grade is used as a level for LevelToGradeValue, so its 0 and clamping rules apply.
	/// </summary>
	public static int GetFuntionGrade(this SkillAndItem thisObj, ItemFunctionType _type, int _grade)
	{
		int result = 0;

		ItemFunctionType type = (ItemFunctionType)thisObj.ItemFunctionType;

		if( type == _type )
		{
			result = thisObj.LevelToGradeValue( _grade );
		}

		return result;
	}

	public static PriceType GetPriceType(this SkillAndItem thisObj)
	{
		Price price = PriceManager.GetData( thisObj.Jump2Price );

		// A missing Price row and a PriceType of 0 both map to PriceType.None.
		if( price == null || price.PriceType == 0 )
		{
			return PriceType.None;
		}
		return (PriceType)price.PriceType;
	}

	public static int GetPrice(this SkillAndItem thisObj, int _preBuyCount, int _count)
	{
		Price price = PriceManager.GetData( thisObj.Jump2Price );

		// With no Price row behind Jump2Price, the cost is 0.
		if( price == null )
		{
			return 0;
		}

		return price.GetPrice( _preBuyCount, _count );
	}

	/// <summary>
	/// Sums the unit prices of purchases preBuy+1 through preBuy+count. The unit price starts at
	/// PriceNum, rises by PriceUpByTime on every purchase after the first, and is capped at
	/// PriceUpMax when that is positive. Example: PriceNum 100, step 10, no cap, preBuy 2, count 2.
	/// The loop runs i = 1..4 with unit prices 100, 110, 120, 130 and adds only i = 3 and 4, giving
	/// 250. With cap 115 the prices are 100, 110, 115, 115, giving 230. A count of 0 returns 0.
	/// </summary>
	public static int GetPrice(this Price thisObj, int _preBuyCount, int _count)
	{
		int buyCount = _preBuyCount + 1;

		int priceGold = 0;
		int baseValue = thisObj.PriceNum;

		// The earlier purchases are still iterated so that the price increases they caused are
		// already applied when counting starts.
		for (int i = 1; i < buyCount + _count; ++i)
		{
			// 1개 구매(2회차)부터 가격 증가
			if( i > 1 )
			{
				baseValue += thisObj.PriceUpByTime;
			}

			// value up 맥스치가 정해져있는경우 맥스치보다 커지지 않도록.
			if( thisObj.PriceUpMax > 0 &&
			   baseValue > thisObj.PriceUpMax )
			{
				baseValue = thisObj.PriceUpMax;
			}

			// 이전에 구매한 회수만큼 넘어온경우 가격을
			// 산정한다.
			if(i >= buyCount)
			{
				priceGold += baseValue;
			}
		}	

		return priceGold;
	}

	public static bool IsSkillTid(this SkillAndItem thisObj)
	{
		return DefineValue.IsSkillTid( thisObj.ID );
	}

	public static bool IsItemTid(this SkillAndItem thisObj)
	{
		return DefineValue.IsItemTid( thisObj.ID );
	}

	/// <summary>
	/// The IDs 4002, 4001 and 4004 tested by these three checks are also among those that GetInBox
	/// gives their own count columns.
	/// </summary>
	public static bool IsSoulStoneTid(this SkillAndItem thisObj)
	{
		return thisObj.ID == 4002;
	}

	public static bool IsSoulTimeTid(this SkillAndItem thisObj)
	{
		return thisObj.ID == 4001;
	}

	public static bool IsSoulMedalTid(this SkillAndItem thisObj)
	{
		return thisObj.ID == 4004;
	}

	#endregion

	#region Buff

	public static int GetGradeValue(this TBL.DataTable.Buff thisObj, int _grade)
	{
		// Grades 1..10 map to Grade1..Grade10, and any other grade returns 0 instead of clamping
		// as LevelToGradeValue does.
		switch( _grade )
		{
			case 1:  return thisObj.Grade1;
			case 2:  return thisObj.Grade2;
			case 3:  return thisObj.Grade3;
			case 4:  return thisObj.Grade4;
			case 5:  return thisObj.Grade5;
			case 6:  return thisObj.Grade6;
			case 7:  return thisObj.Grade7;
			case 8:  return thisObj.Grade8;
			case 9:  return thisObj.Grade9;
			case 10: return thisObj.Grade10;
			default: return 0;
		}
	}

	#endregion UseItem

	/// <summary>
	/// Index 1..7 picks InBox01..InBox07. The count range is then chosen by testing the item ID
	/// against the ranges below from top to bottom, and the first match wins. Example: ID 10050
	/// takes the InBoxHero bounds, while 4003 reaches the final InBoxItem branch.
	/// </summary>
	public static void GetInBox(this UseItem thisObj, int _inBoxIndex, out int _itemID, out int _itemCount_Min, out int _itemCount_Max)
	{
		_itemID = 0;
		_itemCount_Min = 1;
		_itemCount_Max = 1;

		switch( _inBoxIndex )
		{
			case 1:_itemID = thisObj.InBox01;break;
			case 2:_itemID = thisObj.InBox02;break;
			case 3:_itemID = thisObj.InBox03;break;
			case 4:_itemID = thisObj.InBox04;break;
			case 5:_itemID = thisObj.InBox05;break;
			case 6:_itemID = thisObj.InBox06;break;
			case 7:_itemID = thisObj.InBox07;break;
		}

		// An unknown index or an empty slot returns ID 0 with the 1..1 defaults.
		if( _itemID <= 0 )
			return;

		// 감정
		if( _itemID >= 11100 && _itemID < 11200 )
		{
			_itemCount_Min = thisObj.InBoxEmotionMin;
			_itemCount_Max = thisObj.InBoxEmotionMax;
		}
		// 개꿈
		else if( _itemID == 4001 )
		{
			_itemCount_Min = thisObj.InBoxGoldMin;
			_itemCount_Max = thisObj.InBoxGoldMax;
		}
		// 영혼석
		else if( _itemID == 4002 )
		{
			_itemCount_Min = thisObj.InBoxStoneMin;
			_itemCount_Max = thisObj.InBoxStoneMax;
		}
		// 신성
		else if( _itemID == 4004 )
		{
			_itemCount_Min = thisObj.InBoxHolyMin;
			_itemCount_Max = thisObj.InBoxHolyMax;
		}
		// 은하석 추가
		else if( _itemID == 4005 )
		{
			_itemCount_Min = thisObj.InBoxEssenceMin;
			_itemCount_Max = thisObj.InBoxEssenceMax;
		}
		// 전송권
		else if( _itemID == 5011 || _itemID == 5012 )
		{
			_itemCount_Min = thisObj.InBoxChangerMin;
			_itemCount_Max = thisObj.InBoxChangerMax;
		}
		//영웅
		else if( _itemID >= 10001 && _itemID < 10200 )
		{
			_itemCount_Min = thisObj.InBoxHeroMin;
			_itemCount_Max = thisObj.InBoxHeroMax;
		}
		//영웅 조각
		else if( _itemID == 4007 || _itemID == 4101 || _itemID == 4102 || _itemID == 4103 || _itemID == 4104 || _itemID == 4105)
		{
			// These fixed IDs share the InBoxHero bounds with the 10001..10199 range.
			_itemCount_Min = thisObj.InBoxHeroMin;
			_itemCount_Max = thisObj.InBoxHeroMax;
		}
		//소울 아이템
		else if( _itemID == 4009 )
		{
			_itemCount_Min = thisObj.InBoxItemMin;
			_itemCount_Max = thisObj.InBoxItemMax;
		}
		// 보석
		else if( _itemID == 4010 )
		{
			_itemCount_Min = thisObj.InBoxSkillMin;
			_itemCount_Max = thisObj.InBoxSkillMax;
		}
		//시간권
		else if( _itemID == 5001 || _itemID == 5002 || _itemID == 5003 || _itemID == 5004 )
		{
			_itemCount_Min = thisObj.InBoxTimeTicketMin;
			_itemCount_Max = thisObj.InBoxTimeTicketMax;
		}
		//기타 아이템 (마석 : 4003 / 일의우물증서 : 4006 / 맞춤제작 오브젝트 타입의 일의우물증서 : 4008 / 영웅스킨타입의 일의우물증서 : 4011)
		else if( thisObj.InBoxItemMin > 0 && thisObj.InBoxItemMax > 0 )
		{
			// Reached by any positive ID not matched above. If either InBoxItem bound is zero or
			// negative, the 1..1 default stays.
			_itemCount_Min = thisObj.InBoxItemMin;
			_itemCount_Max = thisObj.InBoxItemMax;
		}
	}


	#region Union

	/// <summary>
	/// A Comparison for sorting Unions by SetRequirement in descending order, where equal
	/// requirements compare as 0. Example: requirements 3 and 5 return 1, so 5 sorts first.
	/// </summary>
	public static int Sorter_HighToLow_With_Requirement(Unions a, Unions b)
	{
		int a_requirement = a.SetRequirement;
		int b_requirement = b.SetRequirement;
		
		if( a_requirement < b_requirement )
			return 1;
		else if( a_requirement > b_requirement )
			return -1;
		
		return 0;
	}
	
	/// <summary>
	/// The ascending counterpart, which returns 1 when a's requirement is larger.
	/// </summary>
	public static int Sorter_LowToHigh_With_Requirement(Unions a, Unions b)
	{
		int a_requirement = a.SetRequirement;
		int b_requirement = b.SetRequirement;
		
		if( a_requirement > b_requirement )
			return 1;
		else if( a_requirement < b_requirement )
			return -1;
		
		return 0;
	}



	#endregion

	#region Tutorial

	/// <summary>
	/// Each of these tutorial flags treats any value of 1 or more as true, and 0 or a negative
	/// value as false.
	/// </summary>
	public static bool CheckNetwork(this TBL.TutorialTable.Tutorial thisObj)
	{
		return thisObj.checkNetwork >= 1;
	}

	public static bool EnableEscKey(this TBL.TutorialTable.Tutorial thisObj)
	{
		return thisObj.enableEscKey >= 1;
	}

	public static bool IsActiveBlock(this TBL.TutorialTable.Tutorial thisObj)
	{
		return thisObj.isActiveBlock >= 1;
	}

	public static bool UseInputLock(this TBL.TutorialTable.Tutorial thisObj)
	{
		return thisObj.useLockInput >= 1;
	}

	/// <summary>
	/// Tutorial step n maps to bit n-1 of a long mask. Step 1 gives 1, and step 5 gives 1L &lt;&lt;
	/// 4 = 16.
	/// </summary>
	public static long GetTutorialBitShiftValue(this TBL.TutorialTable.TutorialStep thisObj)
	{
		long bitValue = 0;

		if( thisObj.TutorialBitShiftID == 1 )
			bitValue = 1;
		else
			bitValue = 1L << ( thisObj.TutorialBitShiftID - 1 );

		return bitValue;
	}

	#endregion

	#region SoulItemActive

	/// <summary>
	/// These three accessors give names to the Amount0, Amount1 and Amount2 columns.
	/// </summary>
	public static int NeedUpgradeGold(this SoulItemActive thisObj)
	{
		return thisObj.Amount0;
	}

	public static int NeedEssence(this SoulItemActive thisObj)
	{
		return thisObj.Amount1;
	}

	public static int NeedHeroSoul(this SoulItemActive thisObj)
	{
		return thisObj.Amount2;
	}

	#endregion

	#region MenuTitle

	public static eEtcCurrency GetEtcCurrency(this TBL.ClientTable.MenuTitle thisObj)
	{
		// Values 1, 2 and 3 select Medal, Essen and HeroSoul, and every other value, including 0,
		// falls back to Medal.
		switch( thisObj.ViewEtcCurrency )
		{
			case 1:  return eEtcCurrency.Medal;
			case 2:  return eEtcCurrency.Essen;
			case 3:  return eEtcCurrency.HeroSoul;
			default: return eEtcCurrency.Medal;
		}
	}

	#endregion

	#region Quest

	public static int RequirementTotal(this Quest thisObj)
	{
		// RequirementType 1 scales the requirement, so Requirement 5 with RequirementRefValue 100
		// gives 500. Other types return Requirement unchanged.
		if( thisObj.RequirementType == 1 )
			return thisObj.Requirement * thisObj.RequirementRefValue;

		return thisObj.Requirement;
	}

	#endregion

	#region Challenge

	public static eSingleModeType ModeTypeToEnum(this TBL.ChallengeTable.Challenge thisObj)
	{
		// Both conversions are unchecked casts of the stored integer.
		return (eSingleModeType)thisObj.ModeType;
	}

	public static eChallengeType ChallengeTypeToEnum(this TBL.ChallengeTable.Challenge thisObj)
	{
		return (eChallengeType)thisObj.ChallengeType;
	}

	public static bool IsReplayFromFile(this TBL.ChallengeTable.Challenge thisObj)
	{
		// Challenge types 1, 3 and 4 count as replay-from-file, and all others do not.
		if( thisObj.ChallengeType == 1 || thisObj.ChallengeType == 3 || thisObj.ChallengeType == 4 )
			return true;

		return false;
	}

	#endregion

	#region UseItem_Gacha

	/// <summary>
	/// Finds the smallest and largest positive values among Amount0..Amount8, skipping zero and
	/// negative values. Example: {0, 3, 0, 7, 5, 0, 0, 0, 0} gives min 3 and max 7. The
	/// int.MaxValue sentinel detects when no value was positive, and then both outputs are 0.
	/// </summary>
	public static void GetAmountMinMax(this UseItem_Gacha thisObj, out int _min, out int _max)
	{
		int[] amounts = new int[]{
			thisObj.Amount0,
			thisObj.Amount1,
			thisObj.Amount2,
			thisObj.Amount3,
			thisObj.Amount4,
			thisObj.Amount5,
			thisObj.Amount6,
			thisObj.Amount7,
			thisObj.Amount8,
		};

		int minAmount = int.MaxValue;
		int maxAmount = 0;

		foreach( int amount in amounts )
		{
			if( amount <= 0 )
				continue;

			if( amount < minAmount )
				minAmount = amount;

			if( amount > maxAmount )
				maxAmount = amount;
		}

		if( minAmount != int.MaxValue )
		{
			_min = minAmount;
			_max = maxAmount;
		}
		else
		{
			_min = 0;
			_max = 0;
		}
	}

	#endregion

	#region UnionBuff

	/// <summary>
	/// Levels 1..6 select HeroBuff1Lv..HeroBuff6Lv, and any other level gives 0.
	/// </summary>
	public static int GetHeroBuff(this TBL.UnionTable.UnionBuff thisObj, int _level)
	{
		int buff = 0;

		switch( _level )
		{
			case 1:buff = thisObj.HeroBuff1Lv;break;
			case 2:buff = thisObj.HeroBuff2Lv;break;
			case 3:buff = thisObj.HeroBuff3Lv;break;
			case 4:buff = thisObj.HeroBuff4Lv;break;
			case 5:buff = thisObj.HeroBuff5Lv;break;
			case 6:buff = thisObj.HeroBuff6Lv;break;
		}

		return buff;
	}

	/// <summary>
	/// Levels 1..6 select UnitBuff1Lv..UnitBuff6Lv, and any other level gives 0.
	/// </summary>
	public static int GetUnitBuff(this TBL.UnionTable.UnionBuff thisObj, int _level)
	{
		int buff = 0;

		switch( _level )
		{
			case 1:buff = thisObj.UnitBuff1Lv;break;
			case 2:buff = thisObj.UnitBuff2Lv;break;
			case 3:buff = thisObj.UnitBuff3Lv;break;
			case 4:buff = thisObj.UnitBuff4Lv;break;
			case 5:buff = thisObj.UnitBuff5Lv;break;
			case 6:buff = thisObj.UnitBuff6Lv;break;
		}

		return buff;
	}

	#endregion
}
