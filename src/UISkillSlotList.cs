/*
 * Shows a card's skill and item slots (through the UIHeroSlotWrapper base) next to three
 * class-specialty cells, and fills one shared Detail panel with whichever entry is selected.
 * InitOnce must run before SetData, because it creates the cells and registers OnClick_HeroSlot
 * with the base. SetData takes a hero or non-hero path, then sets the three class icons from the
 * ClassGuide row for the card's job class. Selection is exclusive both ways: picking a specialty
 * passes None to clear the slot selection, and picking a slot passes -1 to clear the specialty
 * marks.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.DataTable;
using TBL.StringTable;
using GeneralCard = TBL.GeneralCard;
using Grade = TBL.StringTable.Grade;
using GradeManager = TBL.StringTable.GradeManager;

/// <summary>
/// 스킬 슬롯 리스트 와 선택 된 슬롯의 스킬 정보 표시 합니다
/// </summary>
public class UISkillSlotList : UIHeroSlotWrapper
{
	/// <summary>
	/// Last card given to SetData; SetClassSpecialty and OnClick_HeroSlot read it, so both depend
	/// on SetData having run with non-null data.
	/// </summary>
	private Net.CardData m_data;
	/// <summary>
	/// Assigned only on the hero path of SetData; for a non-hero card it keeps whatever value it
	/// held before.
	/// </summary>
	private HeroSlotWrapperData m_heroSlotWrapper;

	// 직업 클래스 아이템
	private UICell_ClassSpecialty m_ClassSpecialty_Basic;
	private UICell_ClassSpecialty m_ClassSpecialty_Active;
	private UICell_ClassSpecialty m_ClassSpecialty_Condition;

	// 스킬 정보 출력
	private GameObject m_detail;
	private GameObject m_detailItem;
	private Text m_detailItemText;
	private GameObject m_detailSkill;
	private Text m_detailName;
	private Text m_detailDesc;
	private Text m_detailSkillLevel;

	private bool m_inited;

	public void InitOnce(string _slotPath)
	{
		if (m_inited)
		{
			return;
		}

		// Hands OnClick_HeroSlot to the two-argument InitOnce overload as the slot click callback.
		this.InitOnce(_slotPath, OnClick_HeroSlot);

		Transform classAbility0 = this.transform.Find("ClassAbility0");
		Transform classAbility1 = this.transform.Find("ClassAbility1");
		Transform classAbility2 = this.transform.Find("ClassAbility2");

		// Each cell's delegate captures a fixed index, and 0, 1 and 2 match the branches in
		// SetClassSpecialty and the IconPath0-2 order in SetData.
		this.m_ClassSpecialty_Basic = UICell_ClassSpecialty.Create(classAbility0, delegate ()
		{
			this.OnClick_ClassSpecialty(0);
		});
		this.m_ClassSpecialty_Active = UICell_ClassSpecialty.Create(classAbility1, delegate ()
		{
			this.OnClick_ClassSpecialty(1);
		});
		this.m_ClassSpecialty_Condition = UICell_ClassSpecialty.Create(classAbility2, delegate ()
		{
			this.OnClick_ClassSpecialty(2);
		});

		// 스킬 정보
		this.m_detail = this.gameObject.transform.Find("Detail").gameObject;
		this.m_detailItem = this.gameObject.transform.Find("Detail/Item").gameObject;
		Transform detailItemText = this.gameObject.transform.Find("Detail/Item/Item_text");
		// Item_text is optional; when it is missing the field stays null and the item branch
		// checks for null before writing the grade name.
		if (detailItemText != null)
		{
			this.m_detailItemText = detailItemText.GetComponent<Text>();
		}
		this.m_detailSkill = this.gameObject.transform.Find("Detail/SkillLV").gameObject;
		this.m_detailName = this.transform.FindChild<Text>("Detail/SkillDetail/Title_text");
		this.m_detailDesc = this.transform.FindChild<Text>("Detail/SkillDetail/Detail_text");
		this.m_detailSkillLevel = this.transform.FindChild<Text>("Detail/SkillLV/SkillLevel_text");

		this.m_inited = true;
	}

	public void SetData(Net.CardData _data)
	{
		if (_data == null)
		{
			return;
		}

		this.m_data = _data;
		if (DefineValue.IsHero(this.m_data.tid))
		{
			// 선택 슬롯에 대한 스킬 정보 출력 활성화
			this.m_detail.SetActive(true);

			// 영웅 슬롯 세팅
			this.m_heroSlotWrapper = HeroSlotWrapperData.Create(this.m_data);
			// Pushes the card's ids and tier plus the freshly built wrapper into the base slot row
			// before the first slot is shown.
			this.SetData(this.m_data.uid, this.m_data.tid, this.m_data.tier, this.m_heroSlotWrapper);

			// 상세 슬롯에 첫 번째 슬롯의 정보를 출력
			this.OnClick_HeroSlot(eHeroSlotIndex.Skill_1);

			// A skill slot is active only when both its tid and its level are positive, e.g.
			// skill2_tid 7 with skill2_level 0 leaves Skill_2 inactive; the item slot checks only
			// item_level.
			if (m_data.skill1_tid > 0 && m_data.skill1_level > 0)
			{
				SetSlotActive(eHeroSlotIndex.Skill_1, true);
			}
			else
			{
				SetSlotActive(eHeroSlotIndex.Skill_1, false);
			}

			if (m_data.skill2_tid > 0 && m_data.skill2_level > 0)
			{
				SetSlotActive(eHeroSlotIndex.Skill_2, true);
			}
			else
			{
				SetSlotActive(eHeroSlotIndex.Skill_2, false);
			}

			if (m_data.skill3_tid > 0 && m_data.skill3_level > 0)
			{
				SetSlotActive(eHeroSlotIndex.Skill_3, true);
			}
			else
			{
				SetSlotActive(eHeroSlotIndex.Skill_3, false);
			}

			if (m_data.item_level > 0)
			{
				SetSlotActive(eHeroSlotIndex.Item, true);
			}
			else
			{
				SetSlotActive(eHeroSlotIndex.Item, false);
			}
		}
		else
		{
			// 영웅이 아니면

			// 선택 슬롯에 대한 스킬 정보 출력 활성화
			this.m_detail.SetActive(true);

			// 클래스 설명 출력
			this.SetClassSpecialty(0);

			// 스킬과 소울 슬롯의 상태를 비활성화(애니메이션)
			this.SetSlotActive(eHeroSlotIndex.Skill_1, false);
			this.SetSlotActive(eHeroSlotIndex.Skill_2, false);
			this.SetSlotActive(eHeroSlotIndex.Skill_3, false);
			this.SetSlotActive(eHeroSlotIndex.Item, false);
		}

		// 직업에 대한 클래스 아이콘 설정

		eJobClass heroJob = SoulzData.GetJobClass(this.m_data);

		// Runs for both paths; the job class enum is cast to int and used as the ClassGuide key.
		GeneralCard.ClassGuide classGuide = Container<GeneralCard.ClassGuideManager, GeneralCard.ClassGuide, int>.GetData((int)heroJob);
		m_ClassSpecialty_Basic.SetIcon(classGuide.IconPath0);
		m_ClassSpecialty_Active.SetIcon(classGuide.IconPath1);
		m_ClassSpecialty_Condition.SetIcon(classGuide.IconPath2);
	}

	/// <summary>
	/// Shows the chosen specialty's text, then passes None so only the base slot selection is
	/// cleared and the detail text just written stays.
	/// </summary>
	private void OnClick_ClassSpecialty(int _index)
	{
		this.SetClassSpecialty(_index);

		this.OnClick_HeroSlot(eHeroSlotIndex.None);
	}

	/// <summary>
	/// Index -1 deselects all three cells, since none matches it, and skips the text update so the
	/// slot branch can own the panel. Index 0 to 2 hides the item and skill-level parts and writes
	/// a fixed title string plus that class's description, e.g. 1 selects only the Active cell with
	/// title 102 and DetailString1.
	/// </summary>
	private void SetClassSpecialty(int _index)
	{
		this.m_ClassSpecialty_Basic.SetSelect(_index == 0);
		this.m_ClassSpecialty_Active.SetSelect(_index == 1);
		this.m_ClassSpecialty_Condition.SetSelect(_index == 2);

		if (_index >= 0)
		{
			this.m_detailItem.SetActive(false);
			this.m_detailSkill.SetActive(false);

			eJobClass heroJob = SoulzData.GetJobClass(this.m_data);
			GeneralCard.ClassGuide classGuide = Container<GeneralCard.ClassGuideManager, GeneralCard.ClassGuide, int>.GetData((int)heroJob);

			// 0 - 기본 특성, 1 - 원소특성, 2 - 전투특성
			if (_index == 0)
			{
				this.m_detailName.text = TableUtil.GetString(101);
				this.m_detailDesc.text = TableUtil.GetString(classGuide.DetailString0);
			}

			if (_index == 1)
			{
				this.m_detailName.text = TableUtil.GetString(102);
				this.m_detailDesc.text = TableUtil.GetString(classGuide.DetailString1);
			}

			if (_index == 2)
			{
				this.m_detailName.text = TableUtil.GetString(103);
				this.m_detailDesc.text = TableUtil.GetString(classGuide.DetailString2);
			}
		}
	}

	private void OnClick_HeroSlot(eHeroSlotIndex _index)
	{
		if (_index == eHeroSlotIndex.None)
		{
			this.SetSelect(_index);

			return;
		}

		// The specialty marks are cleared before CanShowDetail, so a rejected slot still deselects
		// them while leaving the previous detail text in place.
		this.SetClassSpecialty(-1);

		if (!this.CanShowDetail(_index, this.m_heroSlotWrapper))
		{
			return;
		}

		// _index 슬롯에 대하여 선택 슬롯 표시
		this.SetSelect(_index);

		// Both item descriptions use the same slot level; the default item's line is always shown,
		// and when the soul item is activated the upgraded item's line is appended on a new line
		// and its name becomes the title.
		if (_index == eHeroSlotIndex.Item)                                             // 소울 슬롯
		{
			this.m_detailItem.SetActive(true);
			this.m_detailSkill.SetActive(false);

			// 아이템
			ItemSlotData itemSlotWrapper = this.m_heroSlotWrapper.ItemSlotData;

			TBL.DataTable.Card card = TBL.Container<TBL.DataTable.CardManager, TBL.DataTable.Card, int>.GetData(m_data.tid);
			TBL.DataTable.SkillAndItem itemUpgrade = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(card.SoulItemID);
			TBL.DataTable.SkillAndItem itemDefault = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(card.DefaultItem);

			StringBuilder sb = new StringBuilder();
			sb.Append(GameUtil.GetItemAbillityDesc(itemDefault.ID, itemDefault.LevelToGradeValue(itemSlotWrapper.Level)));

			if (SoulzData.IsActivatedSoulItem(m_data))
			{
				sb.AppendLine();
				sb.Append(GameUtil.GetItemAbillityDesc(itemUpgrade.ID, itemUpgrade.LevelToGradeValue(itemSlotWrapper.Level)));

				this.m_detailName.text = TableLocalize.Text_Name(itemUpgrade);
				this.m_detailDesc.text = sb.ToString();
			}
			else
			{
				this.m_detailName.text = TableLocalize.Text_Name(itemDefault);
				this.m_detailDesc.text = sb.ToString();
			}

			// The grade row is keyed by the item slot level; the grade name is written only when
			// that row exists and Item_text was found.
			Grade detailItemGrade = Container<GradeManager, Grade, int>.GetData(itemSlotWrapper.Level);
			if (this.m_detailItemText != null && detailItemGrade != null)
			{
				this.m_detailItemText.text = detailItemGrade.GradeName;
			}
		}
		else                                                                             // 스킬 슬롯
		{
			this.m_detailItem.SetActive(false);
			this.m_detailSkill.SetActive(true);

			// 스킬
			SkillSlotData skillSlotData = this.m_heroSlotWrapper.GetSkillSlotData(_index);

			// As in the item branch, the grade may be null; the level text is only written when
			// the grade exists.
			Grade skill_grade = Container<GradeManager, Grade, int>.GetData(skillSlotData.Level);
			if (skill_grade != null)
			{
				this.m_detailSkillLevel.text = skill_grade.GradeName;
			}
			// The skill row is keyed by the slot tid, and its description uses the grade value the
			// skill derives from the slot level.
			TBL.DataTable.SkillAndItem skill = Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(skillSlotData.Tid);

			this.m_detailName.text = TableLocalize.Text_Name(skill);
			this.m_detailDesc.text = GameUtil.GetItemAbillityDesc(skillSlotData.Tid, skill.LevelToGradeValue(skillSlotData.Level));
		}
	}
}
