/*
 * Binds simulation variants of the skill and tactic info panels to their own child layouts. Each
 * InitOnce runs once, looking up Text fields and buttons by hierarchy path and storing them in
 * members inherited from its base panel. The skill variant also wires the plus and minus buttons
 * of the level preview. It adds a skill category line, which SetData fills after the base class
 * has handled the data.
 */
using UnityEngine;
using UnityEngine.UI;


public class UISkillInfo_Simul : UISkillInfo
{
	Text SkillCategory_text;

	public override void InitOnce()
	{
		if (m_inited)
			return;

		m_Skill_Icon = transform.Find("IconRoot").gameObject.AddComponent<UISkillIcon>();
		m_SkillName = transform.FindChild<Text>("SkillTiltle_text");
		SkillCategory_text = transform.FindChild<Text>("SkillCategory_text");
		m_ActiveType = transform.FindChild<Text>("InfoGrid/Left/ActiveType/Detail_text");
		m_ActiveTime = transform.FindChild<Text>("InfoGrid/Left/ActiveTime/Detail_text");
		m_Target = transform.FindChild<Text>("InfoGrid/Left/Target/Detail_text");
		m_AddCost = transform.FindChild<Text>("InfoGrid/Left/AddCost/Detail_text");

		m_Detail = transform.FindChild<Text>("InfoGrid/Right/Detail/Detail_text");

		m_Level = transform.FindChild<Text>("InfoGrid/Right/LevelPreview/TestLV)num");
		transform.FindChild<UISoulzButton>("InfoGrid/Right/LevelPreview/Plus/btn_Area").onClick.AddListener(OnClick_Plus);
		transform.FindChild<UISoulzButton>("InfoGrid/Right/LevelPreview/Minus/btn_Area").onClick.AddListener(OnClick_Minus);
		m_LevelPreview = transform.Find("InfoGrid/Right/LevelPreview").gameObject;

		m_inited = true;
	}

	public override void SetData(TBL.DataTable.SkillAndItem _data)
	{
		base.SetData(_data);
		// The category is read from m_data after base.SetData has run, not from _data directly.
		this.SkillCategory_text.text = TableUtil.GetSkillCategoryText((eSkillClass)m_data.SkillClass1);
	}
}

public class UITactic_Info_Simul : UITactic_Info
{
	public override void InitOnce()
	{
		if (is_inited)
			return;

		m_cardDesc = transform.FindChild<Text>("InfoGrid/Right/Detail/Detail_text");
		// The name and description texts start empty until data is shown.
		m_cardDesc.text = string.Empty;

		m_cardName = transform.FindChild<Text>("TacticTitle_text");
		m_cardName.text = string.Empty;
		m_TacticType = transform.FindChild<Text>("InfoGrid/Left/ActiveType/Detail_text");
		m_Duration = transform.FindChild<Text>("InfoGrid/Left/ActiveTime/Detail_text");
		m_Target = transform.FindChild<Text>("InfoGrid/Left/Target/Detail_text");
		m_AddCost = transform.FindChild<Text>("InfoGrid/Left/AddCost/Detail_text");

		is_inited = true;
	}
}
