/*
 * Fills one pooled battle card with a hero illustration or troop-class icon plus the name, colored
 * title, icon and description of a skill or soul item, then shows it. InitOnce caches child
 * references once, guarded by is_inited, and Show calls it first.
 */
using TBL;
using UnityEngine;
using UnityEngine.UI;
using DataTable = TBL.DataTable;
using SkillGuideTable = TBL.SkillGuideTable;
using StringTable = TBL.StringTable;

public class UIBattleSkillGridCard_N : UIBattleGridBase
{
	private Text m_skillTitle;

	private Text m_skillDesc;

	private Image m_skillIcon;

	private Image m_heroIllust;

	private GameObject m_heroRoot;

	private GameObject m_spearRoot;

	private GameObject m_archerRoot;

	private GameObject m_riderRoot;

	public override void InitOnce()
	{
		if (this.is_inited)
		{
			return;
		}
		base.InitOnce();
		this.m_skillTitle = base.transform.FindChild<Text>("Skill_grid/Skill_Box0/text");
		this.m_skillDesc = base.transform.FindChild<Text>("Skill_grid/Skill_Box0/Desc_text");
		this.m_skillIcon = base.transform.FindChild<Image>("Skill_grid/Skill_Box0/SkillIcon/Skill_icon");
		this.m_heroIllust = base.transform.FindChild<Image>("Hero/Image");
		this.m_heroRoot = base.transform.Find("Hero").gameObject;
		// The Troop parent is forced active so that only the per-class children decide which icon
		// is visible.
		base.transform.Find("Troop").gameObject.SetActive(true);
		this.m_spearRoot = base.transform.Find("Troop/Spear").gameObject;
		this.m_archerRoot = base.transform.Find("Troop/Archer").gameObject;
		this.m_riderRoot = base.transform.Find("Troop/Rider").gameObject;
		this.is_inited = true;
	}

	public void Show(int _heroTid, int _skillTid)
	{
		this.InitOnce();
		DataTable.Card data = DataTable.CardManager.GetData(_heroTid);
		// Hero ids show the illustration; other ids show the single troop icon matching the job
		// class, or none if the class is none of the three.
		if (DefineValue.IsHero(_heroTid))
		{
			this.m_heroRoot.SetActive(true);
			this.m_spearRoot.SetActive(false);
			this.m_archerRoot.SetActive(false);
			this.m_riderRoot.SetActive(false);
			this.m_heroIllust.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.CardHeroQuick, data.Illustration_icon);
		}
		else
		{
			this.m_heroRoot.SetActive(false);
			eJobClass jobClass = data.GetJobClass();
			this.m_spearRoot.SetActive(jobClass == eJobClass.Spear);
			this.m_archerRoot.SetActive(jobClass == eJobClass.Archer);
			this.m_riderRoot.SetActive(jobClass == eJobClass.Rider);
		}
		// Both table rows for _skillTid are read up front; the description starts empty and stays
		// empty unless a guide string is found.
		DataTable.SkillAndItem data2 = DataTable.SkillAndItemManager.GetData(_skillTid);
		StringTable.SkillAndItem data3 = StringTable.SkillAndItemManager.GetData(_skillTid);
		this.m_skillTitle.text = data3.Name;
		this.m_skillDesc.text = string.Empty;
		// Skill ids take their color from SkillClass1 and their text from the skill guide's
		// ActiveStringID; any other id is treated as a soul item and described through the
		// SoulItem row keyed by the hero id.
		if (DefineValue.IsSkillTid(_skillTid))
		{
			this.m_skillTitle.color = TableUtil.GetSkillClassColor((eSkillClass)data2.SkillClass1);
			this.m_skillIcon.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, data2.Icon);
			SkillGuideTable.SkillGuide data4 = SkillGuideTable.SkillGuideManager.GetData(_skillTid);
			if (data4 != null)
			{
				StringTable.SkillGuide data5 = StringTable.SkillGuideManager.GetData(data4.ActiveStringID);
				if (data5 != null)
				{
					this.m_skillDesc.text = data5.Text;
				}
			}
		}
		else
		{
			this.m_skillTitle.color = Util.GetColor(TableUtil.Define.ClassColor_SoulItem);
			this.m_skillIcon.sprite = AssetBundleManager.Instance.Load<Sprite>(AssetBundleType.ui_skillicon, data2.Icon);
			DataTable.SoulItem data6 = DataTable.SoulItemManager.GetData(_heroTid);
			if (data6 != null)
			{
				StringTable.SkillGuide data7 = StringTable.SkillGuideManager.GetData(data6.ActiveStringID);
				if (data7 != null)
				{
					this.m_skillDesc.text = data7.Text;
				}
			}
		}
		base.Show();
	}
}
