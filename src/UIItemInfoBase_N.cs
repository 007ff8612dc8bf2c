/*
 * Fills an item or skill info panel from the skill-and-item data and string tables for the current
 * tid, and is the base for the market info panels. InitOnce looks up child widgets once by path
 * and adds optional parts only when their node exists. SetData stores the tid and owned ItemData,
 * then calls the virtual SetUI, which runs InitOnce itself. SetUI picks the icon, category and
 * description layout by whether the tid is a skill, an item or neither, and for the first two
 * fills the hero strip through SetAvailHeroImg. Closing raises m_Close_Event before hiding the
 * panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using static Net;

public class UIItemInfoBase_N : MonoBehaviour
{
	/// <summary>
	/// Table id shown by the panel; set by SetData and also passed to the in-chest popup.
	/// </summary>
	public int m_tid = 0;

	/// <summary>
	/// Owned item record, may be null; its cnt feeds the stack count and the level-up hero lookup.
	/// </summary>
	public ItemData m_itemData = null;

	public System.Action m_Close_Event;

	/// <summary>
	/// Number of hero slots; InitOnce expects children Hero1 through Hero5 under AvailHerosImg and
	/// dereferences each one.
	/// </summary>
	protected const int AvailItemHeroViewCount = 5;
	protected Text m_ItemName;

	protected UISkillEquipItemIconPack m_IconPack;

	protected Text m_StackCount;

	protected Text m_ability;
	protected Text m_desc;
	protected UISkillInfo m_descSkillInfo;

	protected GameObject m_descRoot;

	protected GameObject m_availItemHero;
	protected Text m_availItemHeroNum;
	public class AVAILITEM_HERO
	{
		public GameObject availItemHero;
		public Image availItemHeroImg;
	}
	protected List<AVAILITEM_HERO> m_availItemHeros = new List<AVAILITEM_HERO>();

	protected GameObject m_availSkill;
	protected Text m_availSkill_Text;
	protected Image m_availSkill_BG;

	protected UIItemInfoChestInBox m_chestInbox;

	/// <summary>
	/// Kept out of Unity serialization, so an instantiated copy starts false and runs its own
	/// lookups and listener wiring; derived InitOnce overrides check it too.
	/// </summary>
	[System.NonSerialized]
	protected bool is_inited = false;
	/// <summary>
	/// Guarded so listeners are added only once, since SetUI calls this on every refresh. Optional
	/// nodes are checked with Find first; Close_button and its btnClose child are looked up without
	/// a check, so every panel needs them.
	/// </summary>
	public virtual void InitOnce()
	{
		if (is_inited)
		{
			return;
		}
		m_ItemName = transform.FindChild<Text>("NameClass/ItemName_text");
		m_IconPack = gameObject.AddComponent<UISkillEquipItemIconPack>();

		if (transform.Find("InChest") != null)
		{ transform.Find("InChest").gameObject.SetActive(false); }

		m_StackCount = transform.FindChild<Text>("NameClass/ItemStock/Count_num");
		m_ability = transform.FindChild<Text>("NameClass/Ability_text");
		Transform t_description = transform.Find("Description");
		if (t_description != null)
		{
			m_descRoot = t_description.gameObject;
			m_desc = transform.FindChild<Text>("Description/Description_text");
			if (transform.Find("Description/Skill_Info") != null)
			{
				m_descSkillInfo = transform.Find("Description/Skill_Info").gameObject.AddComponent<UISkillInfo>();
			}
			// Wired only inside this branch because OnClick_Detail toggles m_descRoot, which is
			// set only when Description exists.
			transform.FindChild<UISoulzButton>("Detail_button/btn_Area").onClick.AddListener(OnClick_Detail);
		}

		if (transform.Find("NameClass/AvailHerosImg") != null)
		{
			m_availItemHero = transform.Find("NameClass/AvailHerosImg").gameObject;
			for (int i = 1; i <= AvailItemHeroViewCount; ++i)
			{
				AVAILITEM_HERO hero = new AVAILITEM_HERO();

				Transform t = transform.Find("NameClass/AvailHerosImg/Hero" + i);
				hero.availItemHero = t.gameObject;
				hero.availItemHeroImg = t.FindChild<Image>("HeroImage/Image");

				m_availItemHeros.Add(hero);
			}
			m_availItemHeroNum = transform.FindChild<Text>("NameClass/AvailHerosImg/Avail_Text");
		}
		
		if (transform.Find("NameClass/AvailClass") != null)
		{
			m_availSkill = transform.Find("NameClass/AvailClass").gameObject;
			m_availSkill_Text = transform.FindChild<Text>("NameClass/AvailClass/Category/HeroName_text");
			if (transform.Find("NameClass/AvailClass/Category/CategoryBG") != null)
			{
				m_availSkill_BG = transform.FindChild<Image>("NameClass/AvailClass/Category/CategoryBG");
			}
		}

		if (transform.Find("InChest") != null)
		{
			// The in-chest popup is initialized here and kept hidden until btn_Info opens it for
			// the current m_tid.
			m_chestInbox = transform.Find("InChest").gameObject.AddComponent<UIItemInfoChestInBox>();
			m_chestInbox.InitOnce();
			m_chestInbox.gameObject.SetActive(false);
			transform.FindChild<UISoulzButton>("btn_Info").onClick.AddListener(OnClick_InChestView);
		}

		transform.Find("Close_button").gameObject.SetActive(true);
		transform.FindChild<UISoulzButton>("Close_button/btnClose").onClick.AddListener(OnClick_Close);

		is_inited = true;
	}

	private void OnClick_Detail()
	{
		m_descRoot.SetActive(!m_descRoot.activeSelf);
	}

	private void OnClick_InChestView()
	{
		if (m_chestInbox != null)
		{
			m_chestInbox.ShowUI(m_tid);
		}
	}

	public void SetData(ItemData _data)
	{
		SetData(_data.tid, _data);
	}
	
	public void SetData(int _tid, ItemData _data)
	{
		m_tid = _tid;
		m_itemData = _data;
		SetUI();
	}

	/// <summary>
	/// Returns before InitOnce when the tid has no data-table row, which leaves the panel
	/// unchanged. Overrides call this first and then fill their own fields.
	/// </summary>
	public virtual void SetUI()
	{

		TBL.DataTable.SkillAndItem skillAndItemTbl = TBL.DataTable.SkillAndItemManager.GetData(m_tid);
		if (skillAndItemTbl == null)
		{ return; }
		TBL.StringTable.SkillAndItem skillAndItemTblStr = TBL.StringTable.SkillAndItemManager.GetData(m_tid);

		InitOnce();

		if (m_chestInbox != null)
		{ m_chestInbox.gameObject.SetActive(false); }

		m_ItemName.text = TableLocalize.Text_Name(skillAndItemTbl);
		int stackNum = 0;
		if (m_itemData != null)
		{ stackNum = m_itemData.cnt; }
		m_StackCount.text = stackNum.ToString();
		// A zero Grade1 shows the string as is; otherwise Grade1 fills its format slots. For
		// example, a text containing {0} with Grade1 3 shows 3 there.
		if (skillAndItemTbl.Grade1 == 0)
		{
			m_ability.text = skillAndItemTblStr.AbillityDesc;
		}
		else
		{
			m_ability.text = string.Format(skillAndItemTblStr.AbillityDesc, skillAndItemTbl.Grade1);
		}
		if (m_descRoot != null)
		{
			// The description starts collapsed on each refresh; the detail button toggles it.
			m_descRoot.SetActive(false);
			// Skills with a Skill_Info node use the skill layout. Everything else, including
			// skills without that node, uses the plain description text.
			if (DefineValue.IsSkillTid(m_tid) && m_descSkillInfo != null)
			{
				m_desc.gameObject.SetActive(false);
				m_descSkillInfo.gameObject.SetActive(true);
				m_descSkillInfo.SetData(skillAndItemTbl);
			}
			else
			{
				if (m_descSkillInfo != null)
				{
					m_descSkillInfo.gameObject.SetActive(false);
				}
				m_desc.gameObject.SetActive(true);
				if (skillAndItemTbl.Grade1 == 0)
				{
					m_desc.text = skillAndItemTblStr.ItemDetailText;
				}
				else
				{
					m_desc.text = string.Format(skillAndItemTblStr.ItemDetailText, skillAndItemTbl.Grade1);
				}
			}
		}

		// Skill tids load from the skill icon bundle and flag ultimate skills. Item tids and other
		// tids both load from the item illustration bundle but use different icon setters, and
		// only skills and items touch the category and hero strip.
		if (DefineValue.IsSkillTid(m_tid))
		{
			Sprite skillIconSprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, skillAndItemTbl.ItemIllust);
			m_IconPack.SetSkillImage(skillIconSprite, skillAndItemTbl.SkillClass1 == (int)eSkillClass.UltSkill);

			if (m_availSkill != null)
			{
				m_availSkill.SetActive(true);
				m_availSkill_Text.text = TableUtil.GetSkillCategoryTextShot((eSkillClass)skillAndItemTbl.SkillClass1);
				if (m_availSkill_BG != null)
				{
					m_availSkill_BG.color = TableUtil.GetSkillClassColor((eSkillClass)skillAndItemTbl.SkillClass1);
				}
			}
			if (m_availItemHero != null)
			{
				SetAvailHeroImg();
			}
		}
		else if (DefineValue.IsItemTid(m_tid))
		{
			Sprite _sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, skillAndItemTbl.ItemIllust);
			m_IconPack.SetEquipImage(_sprite);
			if (m_availSkill != null)
			{
				m_availSkill.SetActive(false);
			}
			if (m_availItemHero != null)
			{
				SetAvailHeroImg();
			}
		}
		else
		{
			Sprite _sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_Itemillust, skillAndItemTbl.ItemIllust);
			m_IconPack.SetItemImage(_sprite);
		}
	}

	/// <summary>
	/// Builds two lists: m_heros_Lvup, shown in white, and m_heros_Noup, shown in gray. It then
	/// fills the fixed slots with level-up heroes first and the others after.
	/// </summary>
	void SetAvailHeroImg()
	{
		List<CardData> m_heros_Lvup = new List<CardData>();
		List<CardData> m_heros_Noup = new List<CardData>();
		// For an ultimate skill, the gray list is every hero with a positive tier whose grade
		// allows a skill change and who holds this skill in none of the three slots. The white
		// list stays empty.
		if (DefineValue.IsSkillTid(m_tid)
			&& TBL.DataTable.SkillAndItemManager.GetData(m_tid).SkillClass1 == (int)eSkillClass.UltSkill)
		{
			m_heros_Noup = SoulzData.GetCards(CardCategory.Hero).FindAll(x => x.tier > 0
																			&& TBL.DataTable.HeroGradeManager.GetData(x.tier).ChangeSkill > 0
																			&& x.skill1_tid != m_tid
																			&& x.skill2_tid != m_tid
																			&& x.skill3_tid != m_tid);
		}
		else
		{
			if (m_itemData != null)
			{
				m_heros_Lvup = SoulzData.GetLevelUpSkillAndItemHasHeros(m_tid, m_itemData.cnt);
			}

			m_heros_Noup = SoulzData.GetSkillAndItemHasHeros(m_tid);
			List<CardData> heros_ChangeSkill = SoulzData.GetChangeSkillHeros(m_tid);
			// Change-skill heroes already among the holders are dropped before merging, so no hero
			// is listed twice. Anyone in the level-up list is then removed, so each hero is in
			// only one list.
			heros_ChangeSkill.RemoveAll(x => m_heros_Noup.Exists(y => y.tid == x.tid) == true);
			m_heros_Noup.AddRange(heros_ChangeSkill);
			m_heros_Noup.RemoveAll(x => m_heros_Lvup.Exists(y => y.tid == x.tid) == true);
		}

		// The count text uses the full total even when there are more heroes than the five slots
		// can show.
		int total = m_heros_Noup.Count + m_heros_Lvup.Count;

		if (total <= 0)
		{
			m_availItemHero.SetActive(false);
		}
		else
		{
			m_availItemHero.SetActive(true);
		}
		m_availItemHeroNum.text = TableUtil.GetString(1000011014) + "X" + total;
		// Slot i takes m_heros_Lvup[i] while it exists, otherwise it pops the front of
		// m_heros_Noup. E.g. with 2 level-up and 4 other heroes, slots 0-1 show level-up heroes,
		// slots 2-4 show three others, and the text ends X6. Slots with nothing left are hidden.
		for (int i = 0; i < m_availItemHeros.Count; ++i)
		{
			TBL.DataTable.Card hTbl = null;
			if (m_heros_Lvup.Count > i)
			{
				hTbl = TBL.DataTable.CardManager.GetData(m_heros_Lvup[i].tid);
			}
			else if (m_heros_Noup.Count > 0)
			{
				hTbl = TBL.DataTable.CardManager.GetData(m_heros_Noup[0].tid);
				m_heros_Noup.RemoveAt(0);
			}

			if (hTbl != null)
			{
				m_availItemHeros[i].availItemHero.SetActive(true);
				m_availItemHeros[i].availItemHeroImg.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, hTbl.Illustration_icon); ;
				// White marks a hero found in the level-up list; all others are grayed.
				m_availItemHeros[i].availItemHeroImg.color = (m_heros_Lvup.Exists(x => x.tid == hTbl.ID) == true) ? Color.white : Color.gray;
			}
			else
			{
				m_availItemHeros[i].availItemHero.SetActive(false);
			}
		}
	}

	void OnClick_Close()
	{
		if (m_Close_Event != null)
		{
			m_Close_Event();
		}
		gameObject.SetActive(false);
	}
}
