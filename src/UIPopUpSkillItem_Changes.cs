/*
 * Shows a skill or item before and after a change. ShowUI reads two tid and level pairs. The same
 * tid on both sides counts as a level change and fills the LvUpGrade panel, while different tids
 * fill the SkillsChange panel. Only the chosen panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopUpSkillItem_Changes : UIPopupBase
{
	GameObject m_SkillsChange = null;
	UISkillIconSet m_prevChangeSkill = null;
	UISkillIconSet m_resultChangeSkill = null;
	
	GameObject m_LvUpGrade = null;
	UISkillIconSet m_prevLvUpSkill = null;
	UISkillIconSet m_resultLvUpSkill = null;

	private bool    m_inited = false;

	public override void InitOnce()
	{
		if(m_inited) return;

		m_SkillsChange = transform.Find("SkillsChange").gameObject;
		// The UISkillIconSet components are added at runtime here, which is why InitOnce must run
		// only once; a second pass would add another component to each object.
		m_prevChangeSkill = transform.Find("SkillsChange/Previous").gameObject.AddComponent<UISkillIconSet>();
		m_resultChangeSkill = transform.Find("SkillsChange/New").gameObject.AddComponent<UISkillIconSet>();

		m_LvUpGrade = transform.Find("LvUpGrade").gameObject;
		m_prevLvUpSkill = transform.Find("LvUpGrade/Previous").gameObject.AddComponent<UISkillIconSet>();
		m_resultLvUpSkill = transform.Find("LvUpGrade/New").gameObject.AddComponent<UISkillIconSet>();

		transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(HideUISelf);
		transform.FindChild<UISoulzButton>("Ok/BT_Ok_button/btn_Area").onClick.AddListener(HideUISelf);

		m_inited = true;
	}

	public static void ShowUIHelper(int _prevSkillTid, int _prevSkillLevel, int _resultSkillTid, int _resultSkillLevel)
	{
		UIManager.Instance.ShowUI_N<UIPopUpSkillItem_Changes>(_prevSkillTid, _prevSkillLevel, _resultSkillTid, _resultSkillLevel);
	}

	public override void ShowUI(params object[] _params)
	{
		InitOnce();
		base.ShowUI(_params);

		int prevSkillTid = (int)_params[0];
		int prevSkillLevel = (int)_params[1];
		
		int resultSkillTid = (int)_params[2];
		int resultSkillLevel = (int)_params[3];

		// Default title text id, replaced when the resulting tid exists in the table with
		// SectionType 4.
		int TitleTID = 1100000215;
		if (TBL.DataTable.SkillAndItemManager.map.ContainsKey(resultSkillTid) && TBL.DataTable.SkillAndItemManager.map[resultSkillTid].SectionType == 4)
			TitleTID = 1000015093;
		// The title is set on the SkillsChange panel even when the level-up panel is the one
		// shown.
		transform.FindChild<Text>("SkillsChange/Title_text").text = TableUtil.GetString(TitleTID);

		if(prevSkillTid == resultSkillTid)
		{
			m_SkillsChange.SetActive(false);
			m_LvUpGrade.SetActive(true);

			m_prevLvUpSkill.SetSkill(prevSkillTid, prevSkillLevel, true);
			m_resultLvUpSkill.SetSkill(resultSkillTid, resultSkillLevel, true);
		}
		else
		{
			m_SkillsChange.SetActive(true);
			m_LvUpGrade.SetActive(false);

			m_prevChangeSkill.SetSkill(prevSkillTid, prevSkillLevel, true);
			m_resultChangeSkill.SetSkill(resultSkillTid, resultSkillLevel, true);
		}
	}
}
