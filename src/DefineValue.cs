using UnityEngine;
using System.Collections.Generic;
using static Net;
using System.Linq;
using System;

public class DefineValue : MonoBehaviour
{
		/// <summary>
		/// Returns null when SoulzMain.Instance is null, so callers must check the result before
		/// using it.
		/// </summary>
		public static DefineValue Instance
		{
				get
				{
						if (SoulzMain.Instance == null)
						{
								return null;
						}
						return SoulzMain.Instance.m_DefineValue;
				}
		}

		/// <summary>
		/// Checks run hero, then magic, then unit, and a later match overwrites an earlier one. The
		/// three ranges do not overlap, so at most one matches. Ids outside them, such as 0, 1000
		/// or 3000 and above, give None.
		/// </summary>
		public static CardCategory GetCardCategory(int card_tid)
		{
				CardCategory _cardCategory = CardCategory.None;

				if (IsHero(card_tid)) {
						_cardCategory = CardCategory.Hero;
				}
				if (IsMagic (card_tid)) {
						_cardCategory = CardCategory.Magic;
				}
				if (IsUnit (card_tid)) {
						_cardCategory = CardCategory.Unit;
				}
				return _cardCategory;
		}
		/// <summary>
		/// Hero card ids run from 101 to 999. 100 is a unit and 1000 matches no category.
		/// </summary>
		public static bool IsHero(int tid)
		{
				return (101 <= tid && tid < 1000);
		}
		/// <summary>
		/// A uint above int.MaxValue wraps to a negative int in the cast, so it fails the range
		/// check.
		/// </summary>
		public static bool IsHeroUnitTid(uint tid)
		{
				return IsHeroUnitTid((int)tid);
		}
		/// <summary>
		/// Hero unit ids run from DEFAULT_HERO_UNIT_TID (9001) to 9009 inclusive, which is nine
		/// ids.
		/// </summary>
		public static bool IsHeroUnitTid(int tid)
		{
				return (DefineValue.DEFAULT_HERO_UNIT_TID <= tid && tid <= 9009);
		}
		/// <summary>
		/// Magic card ids run from 1001 to 2999.
		/// </summary>
		public static bool IsMagic(int tid)
		{
				return (1001 <= tid && tid < 3000);
		}
		/// <summary>
		/// Unit ids run from 1 to 100 inclusive. This is the same span IsSkillTid accepts, so a tid
		/// in that range passes both checks.
		/// </summary>
		public static bool IsUnit(int tid)
		{
				return (0 < tid && tid <= 100);
		}
		public static bool IsSkillTid(int tid)
		{
				return (1 <= tid && tid <= 100);
		}
		/// <summary>
		/// The range is half open: 3001 is an item and ITEM_END_TID (4000) is not.
		/// </summary>
		public static bool IsItemTid(int tid)
		{
				return (ITEM_START_TID <= tid && tid < ITEM_END_TID);
		}
		/// <summary>
		/// An id missing from the cash shop table gives false.
		/// </summary>
		public static bool isUseCashItem (int tid)
		{
				var cash = TBL.Container<TBL.DataTable.CashShopManager, TBL.DataTable.CashShop, int>.GetData(tid);

				// This is true for price type 4000 with receive type 0, or for any entry whose
				// receive type is the cash currency.
				if (cash != null) {
						return ((cash.PriceType == 4000 && cash.RecvType == 0)
								|| cash.RecvType == (int)eCurrency.CASH);
				} 
				return false;
		}
		/// <summary>
		/// An id missing from the use item table gives false. Otherwise it is true only for the six
		/// charge types listed.
		/// </summary>
		public static bool IsItemBoxTid(int tid)
		{

				var useItem = TBL.Container<TBL.DataTable.UseItemManager, TBL.DataTable.UseItem, int>.GetData (tid);
				if (useItem != null) {
						if(useItem.Type == (int)ItemEffectType.CHARGE_ITEM
								|| useItem.Type == (int)ItemEffectType.CHARGE_SKILL
								|| useItem.Type == (int)ItemEffectType.CHARGE_BOX
								|| useItem.Type == (int)ItemEffectType.CHARGE_BOX_1
								|| useItem.Type == (int)ItemEffectType.CHARGE_BOX_2
								|| useItem.Type == (int)ItemEffectType.CHARGE_BOX_3)
						{
								return true;
						}
				}
				return false;

		}
		/// <summary>
		/// Every text field is string.Empty for a job class other than Rider, Spear or Archer.
		/// </summary>
		public ClassInfo GetJobClassInfo(eJobClass _jobClass)
		{
				ClassInfo _classInfo;
				_classInfo.color = TableUtil.GetJobClassColor(_jobClass);
				_classInfo.name = GetJobClassName(_jobClass);
				_classInfo.desc = GetJobClassDesc(_jobClass);
				_classInfo.general = GetJobClassGeneral(_jobClass);
				_classInfo.general_info = GetJobClassGeneralInfoText(_jobClass);
				_classInfo.activated = GetJobClassActivatedText(_jobClass);
				_classInfo.activated_info = GetJobClassActivatedInfoText(_jobClass);

				return _classInfo;
		}
		public static string GetClassName(TBL.DataTable.Card cd)
		{
				return GetJobClassName(cd.GetJobClass());
		}

		/// <summary>
		/// The string ids follow a pattern of 2x for Rider, 3x for Spear and 4x for Archer. The
		/// last digit picks the field: 1 is desc, 2 is name, 3 is general, 4 is general info, 5 is
		/// activated and 6 is activated info.
		/// </summary>
		public static string GetJobClassName(eJobClass job_class)
		{
				string result = string.Empty;
				switch (job_class)
				{
						case eJobClass.Rider: result = TableUtil.GetString(22); break;
						case eJobClass.Spear: result = TableUtil.GetString(32); break;
						case eJobClass.Archer: result = TableUtil.GetString(42); break;
				}
				return result;
		}

		private static string GetJobClassDesc(eJobClass job_class)
		{
				string result = string.Empty;
				switch (job_class)
				{
						case eJobClass.Rider: result = TableUtil.GetString(21); break;
						case eJobClass.Spear: result = TableUtil.GetString(31); break;
						case eJobClass.Archer: result = TableUtil.GetString(41); break;
				}
				return result;
		}

		/// <summary>
		/// Any other class gives an empty sprite name.
		/// </summary>
		public static string GetJobIconName(eJobClass job_class)
		{
				string result = string.Empty;
				if (job_class == eJobClass.Spear)
						result = "SpearIcon_HPbar";
				if (job_class == eJobClass.Rider)
						result = "HorseIcon_HPbar";
				if (job_class == eJobClass.Archer)
						result = "ArcherIcon_HPbar";
				return result;
		}

		private static string GetJobClassGeneral(eJobClass job_class)
		{
				string result = string.Empty;
				switch (job_class)
				{
						case eJobClass.Rider: result = TableUtil.GetString(23); break;
						case eJobClass.Spear: result = TableUtil.GetString(33); break;
						case eJobClass.Archer: result = TableUtil.GetString(43); break;
				}
				return result;
		}

		public static string GetClassGeneralInfoText(TBL.DataTable.Card cd)
		{
				return GetJobClassGeneralInfoText(cd.GetJobClass());
		}

		public static string GetJobClassGeneralInfoText(eJobClass job_class)
		{
				string result = string.Empty;
				switch (job_class)
				{
						case eJobClass.Rider: result = TableUtil.GetString(24); break;
						case eJobClass.Spear: result = TableUtil.GetString(34); break;
						case eJobClass.Archer: result = TableUtil.GetString(44); break;
				}
				return result;
		}

		public static string GetJobClassActivatedText(eJobClass job_class)
		{
				string result = string.Empty;
				switch (job_class)
				{
						case eJobClass.Rider: result = TableUtil.GetString(25); break;
						case eJobClass.Spear: result = TableUtil.GetString(35); break;
						case eJobClass.Archer: result = TableUtil.GetString(45); break;
				}
				return result;
		}

		public static string GetJobClassActivatedInfoText(eJobClass job_class)
		{
				string result = string.Empty;
				switch (job_class)
				{
						case eJobClass.Rider: result = TableUtil.GetString(26); break;
						case eJobClass.Spear: result = TableUtil.GetString(36); break;
						case eJobClass.Archer: result = TableUtil.GetString(46); break;
				}
				return result;
		}

		// 종족카드 수가 가장 많은 종족을 찾고 (같으면 훈련 횟수 합이 큰 종족)
		// 만약 5개 미만이면 기본 소울, 5개 이상이면 훈련 종족 타입 넘겨줌
		public static TBL.DataTable.Unions GetUnionInfo_N(List<CardData> hero_list)
		{
				List<UnionCardData> cdList = new List<UnionCardData>();

				// Non-hero ids are skipped. Each hero tid is then read with the map indexer, so a
				// hero tid missing from the card table throws.
				foreach (var item in hero_list) 
				{
						if(DefineValue.IsHero(item.tid) == false)
								continue;

						var cd = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[item.tid];

						int heroCategory = cd.HeroCategory;

						// Heroes are grouped by HeroCategory, which adds up the card count and
						// training count for each category.
						int find = cdList.FindIndex(union => (union.heroCategory == heroCategory));

						if (find == -1) {
								// 종족이 없는 경우.
								UnionCardData data = new UnionCardData ();
								data.heroCategory = heroCategory;
								// The first card of a category sets cardCnt to 1 here, and the
								// same card's training_cnt starts the total.
								data.totalTrainningCnt = item.training_cnt;
								data.cardCnt++;
								cdList.Add (data);
						} else {
								// 종족이 있는 경우.
								cdList [find].totalTrainningCnt += item.training_cnt;
								cdList [find].cardCnt++;
						}
				}

				int selectHeroCat = 0;

				int maxCount = 0;
				int cardCount = 0;

				// With no heroes, maxCount stays 0 and the code falls through to the ALL union.
				if (cdList.Count > 0) {
						maxCount = cdList.Max (item => item.cardCnt);
				}
				// A category needs at least 5 cards. Below that cardCount stays 0 and the default
				// ALL union is returned.
				if (maxCount >= 5) {
						//카드 수가 겹칠 경우 훈련시간이 높은 종족.
						var maxTrainInit = cdList.FindAll (item => (item.cardCnt == maxCount));
						if (maxTrainInit.Count > 1) {
								var maxTrain = maxTrainInit.Max (item => item.totalTrainningCnt);
								// Only the categories tied on card count take part in the training tie-break.
								var maxTrainAll = maxTrainInit.FindAll (item => (item.totalTrainningCnt == maxTrain));

								if (maxTrainAll.Count > 1) {
										// Any remaining tie goes to the smallest heroCategory
										// value, which makes the result deterministic.
										selectHeroCat = maxTrainAll.Min (item => item.heroCategory);
										cardCount = maxTrainAll.Find (item => item.heroCategory == selectHeroCat).cardCnt;
								} else {
										selectHeroCat = maxTrainAll [0].heroCategory;
										cardCount = maxTrainAll [0].cardCnt;
								}
						} else {
								selectHeroCat = maxTrainInit [0].heroCategory;
								cardCount = maxTrainInit [0].cardCnt;
						}
				}

				// cardCount is nonzero only when a category was chosen.
				if (cardCount != 0) {
						return TableUtil.SelectUnions (selectHeroCat, cardCount);
				} else {
						return TBL.Container<TBL.DataTable.UnionsManager, TBL.DataTable.Unions, int>.map [(int)eOPS_HeroCategory.ALL];
				}
		}

		/// <summary>
		/// This is a class rather than a struct, so the in-place updates through cdList[find]
		/// change the stored element.
		/// </summary>
		public class UnionCardData {
				public int heroCategory = -1;
				public int totalTrainningCnt = 0;
				public int cardCnt = 0;
		}

		public struct ClassInfo
		{
				public Color color;
				public string name;
				public string desc;
				public string general;
				public string general_info;
				public string activated;
				public string activated_info;
		}

		public const int REWARD_VIEW_MAX = 7;//승리자 보상 셀 수

		private const float HIVE_CONNECT_TIMEOUT = 10f;
		private const float HIVE_READ_TIMEOUT = 15f;
		public const float HIVE_TIME_OUT = 30f;

		public const float CHANGE_EFFECT_DURATION = 1.1f;                   // 장착 효과 시간
		public Vector3 skillStatusBarOffset = new Vector3(-1.9f, 0.7f, -2.5f);
		public Vector3 buffStatusBarOffset = new Vector3(-1.9f, 0.7f, -2.8f);   // 지형 상태 표현 이펙트 보정

		/* fov */
		/* 싱글 */
		[Range(0.0f, 30)]
		public float fovDistanceOffset_Single = 13.0f;                      // 배틀 중일때 카메라 줌인
		/* 멀티 */
		[Range(0, 30)]
		public float fovDistanceOffset = 13f;                      // 배틀 중일때 카메라 줌인
		[Range(0, 30)]
		public float LobbyFovDistanceOffset = 13f;                      // 배틀 중일때 카메라 줌인

		public const int ITEM_SLOT_INDEX = 4;                               // 아이템 슬롯 인덱스
		public const int DESELECT_INDEX = -1;
		public const float TILE_WIDTH = 5f;
		public const int DEFAULT_TIER_NOT_ACTIVATED = 1;                    // 기본 비활성화
		public const int DEFAULT_TIER = 1;                                  // 기본으로 설정할 티어
		public const int DEFAULT_SKILL_LEVEL = 1;                           // 기본으로 설정할 스킬 레벨
		public const int DEFAULT_ITEM_LEVEL = 1;                            // 기본으로 설정할 아이템 레벨
		public const int DEFAULT_HERO_UNIT_TID = 9001;                      // 히어로 유닛 타입아이디
		public const eUnion DEFAULT_UNION_TID = eUnion.Olympus;             // 기본 종족 타입
		public const int DEFAULT_HAND_COUNT = 4;                            // 기본 손패 개수 - 서버에서 시뮬레이션 시간에 오류가 발생 할 경우 이값으로 통신을 해야함.
		public const int MAX_HERO_LEVEL = 6;                                // 영웅 훈련소 레벨
		public const int SOUL_ITEM_TIER = 6;                                // 합성소울 티어
		public const int MAX_CRAFT_LEVEL = 6;                               // 합성소울 최대치
		public const int MAX_RES_COUNT = 10;                                // 보상 최대치..
		public const int MAX_USER_GRADE = 30;                               // 유저 최대 레벨
		public const int MAX_EMOTICON_SLOT = 6;                             // 이모티콘 슬롯 수
		public const int USE_ITEM_EMOTICON_PACK_START = 11100;
		public const int USE_ITEM_EMOTICON_PACK_END = 11200;
		public const int UICARD_SIZE_X = 150;
		public const int UICARD_SIZE_Y = 280;
		public const int MAX_HERO_CARD_BASE = 9;                            // 기본 히어로 카드 수
		public const int MAX_DECK_SLOT = 25;                                // 덱 최대값
		public const int MAX_TURN = 50;                 // 50턴 넘기면 1:1 강제 종료.
		/* 챌린지 */
		public const int MAX_SINGLE_CHALLENGE_COUNT = 20;                   // 타임슬롯 최대 수
		public const int MAX_BATTLE_CHALLENGE_COUNT = 4;                    // 타임슬롯 최대 수

		public const int HERO_SOLDIER_COUNT_2K = 2000;                      // 2천 병사수
		public const int HERO_SOLDIER_COUNT_4k = 4000;                      // 4천 병사수
		public const int HERO_SOLDIER_COUNT_6k = 6000;                      // 6천 병사수

		/* 아이템 */
		public const int ITEM_BOX = 4008;                                   // 상자 아이템
		public const int ITEM_ALL = 4009;                                   // 아무 아이템
		public const int SKILL_ALL = 4010;                                  // 아무 스킬

		/* 영혼 */
		public const int HERO_SOUL_ALL = 4007;                              // 아무 영웅 영혼 - 도감개발중 사용하는 데이터는 아직 개발중 사용 안함.
		public const int HERO_SOUL_WEST = 4101;                             // 서방 영혼 - 사용단계인지 체크
		public const int HERO_SOUL_EAST = 4102;                             // 동방 영혼 - 사용단계인지 체크
		public const int HERO_SOUL_OLYMPUS = 4103;                          // 올림푸스 영혼 - 사용단계인지 체크
		public const int HERO_SOUL_FANTASY = 4104;                          // 판타지 영혼 - 사용단계인지 체크
		public const int HERO_SOUL_DARK = 4105;                             // 이계 영혼 - 사용단계인지 체크
		/* 영혼 범위값 */
		public const int HERO_SOUL_START = 10001;                           // 영웅 영혼 시작값
		public const int HERO_SOUL_END = 10200;                             // 영웅 영혼 끝값
		/* 일반 아이템 범위값 */
		public const int ITEM_START_TID = 3001;                             // 아이템 시작값
		public const int ITEM_END_TID = 4000;                               // 아이템 끝값
		/* 시간 */
		public const int SOUL_TIME_1H = 5001;                               // 영웅검 1시간
		public const int SOUL_TIME_6H = 5002;                               // 영웅검 6시간
		public const int SOUL_TIME_12H = 5003;                              // 영웅검 12시간
		public const int SOUL_TIME_24H = 5004;                              // 영웅검 24시간
		/* 변경 */
		public const int ITEM_CHANGE_CLASS_TID = 5011;                      // 직업 교체 아이템	- 없당 사용안함
		public const int ITEM_CHANGE_TROOPS_TID = 5012;                     // 병력 교체 아이템	- 없당	사용안함
		public const int ITEM_CHANGE_TIER_1 = 5901;                         // 티어 교체 1성	- 없당	사용안함
		public const int ITEM_CHANGE_TIER_2 = 5902;                         // 티어 교체 2성	- 없당	사용안함
		public const int ITEM_CHANGE_TIER_3 = 5903;                         // 티어 교체 3성	- 없당	사용안함
		public const int ITEM_CHANGE_TIER_4 = 5904;                         // 티어 교체 4성	- 없당	사용안함
		public const int ITEM_CHANGE_TIER_5 = 5905;                         // 티어 교체 5성	- 없당	사용안함

		public const int ITEM_EMOTICON_TID = 5013;                          // 이모티콘 아이템 (5001~5010은 웅들접수)
		public const int MAX_HERO_IN_CATEGORY = 10;
		public const int MAX_CHALLENG_MISSION_COUNT = 50;
		public const int CURRENT_OPEN_CHALLENGE_SINGLE = 20;
		public const int CURRENT_OPEN_CHALLENGE_BASIC = 4;
		public const int MAX_SOUL_STONE_GEN = 6;
		public const int MAX_ARENA_DECK = 7;
		public const int MAX_ARENA_SOURCE = 4;
		public const int MAX_ARENA_TICKET = 5;

		// 통신값과 맞길래 그냥 사용해볼까!
		public const int NORMAL_CARD_GID = 0;
		public const int ARENA_CARD_GID = 1;
		public const int ARENA_CANDIDATE_CARD_GID = 2;
		public const int CLAN_CARD_GID = 10;

		public const int FOREVER_ALONE_QUEST_TID = -1;	// id not known; -1 matches no quest

		// currency item tids
		public static class eSpecialItem
		{
				public const int SoulGold = 4001;
				public const int SoulStone = 4002;
				public const int SoulTime = 4003;
				public const int SoulMedal = 4004;
				public const int SoulEXP = 4006;
		}

		// SkillAndItem.SectionType values
		public static class ItemType
		{
				public const int EmotionTicket = 0;	// value not known
				public const int Character = (int)eSectionType.HERO;
		}

		// CashShop ListingType values, in the order of SoulzFactory.Create_UICell_CashItemGrid
		public static class CashItemType
		{
				public const int Stone = 1;
				public const int Gold = 2;
				public const int Special = 3;
				public const int Gacha = 4;
				public const int Gacha10 = 5;
				public const int Package = 6;
				public const int SpecialPackage = 7;
				public const int PeriodlPackage = 8;	// ListingType 8 is the 14-day pack
		}

		public enum HotTime
		{
				NONE = -1,                  // none
				ANY = 0,                    // anycase
				BATTLE_GOLD = 1,            // 기본 자원 수확량 업
				TRAIN_COST = 2,             // 훈련 자원 할인
				ARENA_COST = 3,             // 일일던전 입장권 무료
				WIN_QUEST_DOUBLE_RATE = 4,  // 승리보상 2배 확률
				TEMPLE_ALL_BUY_RATE = 5,    // 신전 횟수 제한 해제
		}

		public const int ALL_DEAD = 1;			// 전멸 시키시오
		public const int OCCUPATION = 2;		// 요충지를 점령하시오
		public const int WIN_POINT = 3;			// 승점을 획득하시오
		public const int TURN_LIMIT = 4;		// 규정 턴수내에 승리하시오

		public const float victoryEndDelay = 4f;

		public const string HORSE_BONE_PATH = "Bip001/Bip001 Pelvis/Bip001 Spine/seat";			// 기승에 사용되는 본

		public const int MAX_INVITE_FRIEND_LIMIT = 25;      // 초대 친구 수 제한
}

public struct NotifiableUpgradeCardSkillAndItem
{
		public int card_tid;
		public int card_soul_item;
		public Dictionary<eHeroSlotIndex, HeroSlotBase> upgradableSlotList;

		/// <summary>
		/// Only keys present in _other are checked. If this side has extra slots, that alone does
		/// not count as different. card_tid is never compared.
		/// </summary>
		public bool IsDifferent(NotifiableUpgradeCardSkillAndItem _other)
		{
				if (card_soul_item != _other.card_soul_item)
						return true;

				foreach (var pair in _other.upgradableSlotList)
				{
						HeroSlotBase slot = null;
						// A slot that _other has but this side lacks counts as a change.
						if (upgradableSlotList.TryGetValue(pair.Key, out slot) == false)
						{
								return true;
						}

						if (slot.Level != pair.Value.Level)
						{
								return true;
						}
				}
				return false;
		}
};

public struct NotifiableHeroTier
{
		public int card_tid;
		public int card_tier;

		/// <summary>
		/// Only the tier is compared; card_tid is ignored.
		/// </summary>
		public bool IsDifferent(NotifiableHeroTier _other)
		{
				if (card_tier != _other.card_tier)
						return true;

				return false;
		}
};
