/*
 * Hero card widget that adds a class icon, illustration, unit count, tier numeral, three skill
 * slots and a clan marker to the base card. When owned card data is present, SetUI draws from it
 * and gates each skill by the tier thresholds in the init table. Without that data, it shows tier
 * 1 with only the table's default skill. Cost, unit count, colors and the deactivated cover come
 * from the same inputs, and GetCost repeats the cost calculation used for the displayed number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using eGRAPHIC = eGraphicOption;

public class UICardHero_N : UICardBase_N
{
	private TBL.DataTable.Card m_tblJobData;

	List<Transform> m_skillList = new List<Transform>();
	Image m_classIcon;
	Image m_illust;
	Text m_heroName_text;
	Text m_unitCount;
	Image m_gradeRoman;
	GameObject m_ClanCard;

	public override CardCategory GetCardCategory() { return CardCategory.Hero; }

	/// <summary>
	/// Returns early once set up. base.InitOnce sets m_init only at its end, so the hero lookups
	/// below still run on the first call.
	/// </summary>
	protected override void InitOnce()
	{
		if (m_init) { return; }

		base.InitOnce();

		m_classIcon = transform.FindChild<Image>("root/Class_icon");
		m_illust = transform.FindChild<Image>("root/HeroIllust_root/HeroIllustration_image");

		Transform heroNameTransform = transform.Find("root/HeroName_text");
		if (heroNameTransform != null)
		{
			m_heroName_text = heroNameTransform.GetComponent<Text>();
		}
		m_unitCount = transform.FindChild<Text>("root/UnitCount_text");
		m_gradeRoman = transform.FindChild<Image>("root/SkillSlotList/TierSlot/Icon/Roman_icon");

		// Skill slots 0 to 2 are added in order, with null for a missing one. SetSkillSlot indexes
		// this list by slot number.
		for (int i = 0; i < 3; ++i)
		{
			Transform tr = transform.Find("root/SkillSlotList/SkillSlot_" + i);
			if (tr != null)
			{
				m_skillList.Add(tr);
			}
			else
			{
				m_skillList.Add(null);
			}
		}

		// The clan marker starts hidden; SetUI shows it only for owned cards whose gid is 10.
		m_ClanCard = transform.Find("root/ClanCard").gameObject;
		m_ClanCard.SetActive(false);

	}

	public override void SetUI()
	{
		if (m_tblData == null) { return; }

		TBL.DataTable.Card	structData = null;

		int	tier = 1;
		int	training = 0;
		int	firstSkill = 0;
		int	secondSkill = 0;
		int	thirdSkill = 0;
		int	firstLevel = 0;
		int	secondLevel = 0;
		int	thirdLevel = 0;
		int	costValue = 0;

		if (m_baseData != null)
		{
			// Owned card: the structure row comes from base_id, and a tier of 0 or less is treated
			// as 1.
			structData = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_baseData.base_id);
			tier = m_baseData.tier;
			if (tier <= 0) { tier = 1; }
			training = m_baseData.training_cnt;

			// A skill counts only once the tier reaches its threshold. For example, if SkillAct2
			// were 3, a tier 2 card would show slot 2 as unactivated even with skill2_tid set.
			if (tier < TableUtil.InitData.SkillAct1)
			{
				firstSkill = 0;
			}
			else
			{
				firstSkill = m_baseData.skill1_tid;
			}

			if (tier < TableUtil.InitData.SkillAct2)
			{
				secondSkill = 0;
			}
			else
			{
				secondSkill = m_baseData.skill2_tid;
			}

			if (tier < TableUtil.InitData.SkillAct3)
			{
				thirdSkill = 0;
			}
			else
			{
				thirdSkill = m_baseData.skill3_tid;
			}

			// Levels are copied without the tier gate; SetSkillSlot ignores the level when the tid
			// is 0.
			firstLevel = m_baseData.skill1_level;
			secondLevel = m_baseData.skill2_level;
			thirdLevel = m_baseData.skill3_level;

			costValue = GameUtil.CalCost(m_baseData);

			m_ClanCard.SetActive(m_baseData.gid == 10);
		}
		else
		{

			m_ClanCard.SetActive(false);

			// Table-only card: the structure row named by CardType is read by key with no presence
			// check.
			structData = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.map[m_tblData.CardType];

			tier = 1;
			training = 0;
			firstSkill = m_tblData.DefaultSkill;
			secondSkill = 0;
			thirdSkill = 0;
			firstLevel = 1;
			secondLevel = 0;
			thirdLevel = 0;

			// Cost of a fresh card: tier 1, the default item, and the default skill at level 1,
			// with the other skills empty.
			costValue = GameUtil.CalCost(m_tid, tier, m_tblData.DefaultItem, 0, firstSkill, 1, secondSkill, 0, thirdSkill, 0);


		}

		eJobClass jobClass = eJobClass.None;
		if (m_baseData != null)
		{
			jobClass = SoulzData.GetJobClass(m_baseData);
		}
		else
		{
			jobClass = structData.GetJobClass();
		}

		if (m_heroName_text != null)
		{
			TBL.StringTable.Card modifyData = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(m_tid);
			m_heroName_text.text = modifyData.Name;
		}

		m_illust.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card_illust, m_tblData.Illustration);

		Transform root = transform.Find("root/HeroIllust_root/Hero6T_root");

		UIBase.RemoveChildren(root);
		// The soul effect is attached only for owned cards with a soul item, with graphics not LOW
		// and card effects on. Old children are removed first, so effects don't pile up across
		// SetUI calls.
		if (m_baseData != null
			&& m_baseData.soul_item > 0
			&& SoulzMain.s_graphic != eGRAPHIC.LOW
			&& SoulzMain.m_cardEffect == true)
		{
			root.gameObject.SetActive(true);
			TBL.DataTable.Card tblCardData = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_baseData.tid);
			GameObject effObj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui_HeroIllustFX6TA, tblCardData.SoulFX_card);
			effObj.transform.SetParent(root, false);
		}
		else
		{
			root.gameObject.SetActive(false);
		}

		m_classIcon.sprite = GameUtil.GetClassIcon(AtlasType.Card, jobClass);

		// The unit count shown is the trained HP computed from the structure row's SoldierNum, the
		// tier and the training count.
		int hpValue = GameUtil.CalTrainHP(structData.SoldierNum, tier, training);

		m_unitCount.text = hpValue.ToString();

		HeroGrade grade = HeroGradeManager.GetData(tier);
		// The cost text is written only when a grade row exists for the tier; otherwise it keeps
		// its previous text.
		if (grade != null)
		{
			string iconRoman = grade.GradeIcon;
			m_gradeRoman.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, iconRoman);

			m_costCount.text = costValue.ToString();
		}

		DefineValue.ClassInfo classInfo = DefineValue.Instance.GetJobClassInfo(jobClass);
		m_costCount.color = classInfo.color;
		m_titleBG.color = classInfo.color;
		if (m_botBG != null)
		{
			m_botBG.color = classInfo.color;
		}

		SetSkillSlot(0, firstSkill, firstLevel);
		SetSkillSlot(1, secondSkill, secondLevel);
		SetSkillSlot(2, thirdSkill, thirdLevel);

		// A table-only card uses uid 0. The cover is hidden for arena cards, other users' cards,
		// or cards GameUtil reports as activated, and shown otherwise.
		ulong cardUID = 0;
		if (m_baseData != null)
		{
			cardUID = m_baseData.uid;
		}

		//비활성화 마크.
		if (SoulzData.IsArenaCard(m_baseData) || SoulzData.IsOtherUserCard(cardUID) || GameUtil.IsActivateCard(cardUID, m_tid))
		{
			m_deactiveCover.SetActive(false);
		}
		else
		{
			m_deactiveCover.SetActive(true);
		}
	}

	private void SetSkillSlot(int _index, int _tid, int _level)
	{
		// Slots missing from the prefab are skipped. A tid of 0 or less shows the unactivated
		// mark. A known skill at level 0 is drawn gray; any other level is drawn white.
		if (m_skillList[_index] == null) { return; }

		if (_tid <= 0)
		{
			m_skillList[_index].Find("UnactivatedMark").gameObject.SetActive(true);
			m_skillList[_index].Find("Icon").gameObject.SetActive(false);
		}
		else
		{
			m_skillList[_index].Find("UnactivatedMark").gameObject.SetActive(false);
			m_skillList[_index].Find("Icon").gameObject.SetActive(true);
			Image image = m_skillList[_index].FindChild<Image>("Icon/icon");
			TBL.DataTable.SkillAndItem tblSkill = null;
			TBL.DataTable.SkillAndItemManager.map.TryGetValue(_tid, out tblSkill);
			// An unknown skill tid leaves the icon visible with its previous sprite and color.
			if (tblSkill != null)
			{
				image.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Card, tblSkill.Icon);
				if (_level == 0)
				{
					image.color = UnityEngine.Color.gray;
				}
				else
				{
					image.color = UnityEngine.Color.white;
				}
			}
		}
	}

	public override int GetCost()
	{
		int costValue = 0;

		if (m_baseData != null)
		{
			costValue = GameUtil.CalCost(m_baseData);
		}
		else
		{
			m_tblJobData = TBL.DataTable.CardManager.GetData(m_tblData.CardType);
			costValue = GameUtil.CalCost(m_tid, 1, m_tblData.DefaultItem, 0, m_tblData.DefaultSkill, 1, 0, 0, 0, 0);
		}

		return costValue;
	}

}
