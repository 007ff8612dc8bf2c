/*
 * Lists the skills of one skill class for the help screen and shows the chosen one in a
 * UISkillInfo panel. SetData filters the SkillAndItem table to skill-section rows of the given
 * SkillClass1 that are marked used. It grows the pooled row cells to fit, hides extras, selects
 * the first row and scrolls to the top. A row click replaces the selection, and UpdateSelect
 * redraws the highlight and the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using TBL.DataTable;
using TBL;

// 도움말 Design 파일
public class UIHelp_SkillList : UIBase
{
    private SkillAndItem m_selectData;
    private int m_skillClassID;

    private Transform m_skillListRoot;
    private UnityEngine.UI.ScrollRect m_skillListScroll;

    UISkillInfo m_skillInfo;

	private bool m_inited;

    List<UICellViewSkillHelpList> m_skillList = new List<UICellViewSkillHelpList>();
    List<SkillAndItem> m_datas = new List<TBL.DataTable.SkillAndItem>();



    // UIBase override functions
    public override void InitOnce()
	{
		if (m_inited) return;

        m_skillListScroll = transform.FindChild<UnityEngine.UI.ScrollRect>("Skill_List_Scroll");
        m_skillListRoot = (Transform)transform.Find("Skill_List_Scroll/Viewport/Content");
        m_skillInfo = transform.Find("Skill_Info").gameObject.AddComponent<UISkillInfo>();

		m_inited = true;
	}

    public void SetData(int _skillClass)
	{
		InitOnce();
        m_skillClassID = _skillClass;

        // The filter lambda reads m_skillClassID, so the field is assigned before the query.
        m_datas = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.list.FindAll(x => x.SectionType == (int)TBL.Enum.Skill.SectionType.SKILL && x.SkillClass1 == m_skillClassID && x.ActivatedItem == Define.eIsUsed.USE);

		// With 8 matching skills and 5 existing cells, 3 are created; cells are never removed,
		// only hidden below.
		for (int i = m_datas.Count - m_skillList.Count; 0 < i; --i)
		{
            GameObject obj = AssetBundleManager.Instance.CreateObject(AssetBundleType.ui, "UICellViewSkillHelpList");
            obj.transform.SetParent(m_skillListRoot , false);
            UICellViewSkillHelpList icon = obj.AddComponent<UICellViewSkillHelpList>();
            m_skillList.Add(icon);
		}

        // With no matches, m_selectData keeps its previous value, and that value is what
        // UpdateSelect passes to the panel.
        if (m_datas.Count > 0)
            m_selectData = m_datas[0];

        for (int i = 0; i < m_skillList.Count; ++i)
		{
            if (m_datas.Count <= i)
            {
                m_skillList[i].gameObject.SetActive(false);
                continue;
            }
			m_skillList[i].gameObject.SetActive(true);
            m_skillList[i].SetData(m_datas[i], OnClickCell);
		}

        // A value of 1 is the top of a vertical ScrollRect, so each new class starts scrolled up.
        m_skillListScroll.verticalNormalizedPosition = 1f;

        UpdateSelect();

	}

    void OnClickCell(SkillAndItem _data)
    {
        m_selectData = _data;

        UpdateSelect();
        
    }

    /// <summary>
    /// The loop runs over the data rows, which SetData guarantees never exceed the cell count. It
    /// highlights the row whose entry is the selected object by reference.
    /// </summary>
    void UpdateSelect()
    {
        for (int i = 0; i < m_datas.Count; i++)
        {
            if (m_datas.Count > i)
                m_skillList[i].SetSelect(m_datas[i] == m_selectData);
        }

        m_skillInfo.SetData(m_selectData);

    }

}
