/*
 * A list cell for one skill help entry. SetData runs InitOnce, stores the entry and the click
 * callback, and then sets the skill icon and the localized name. A click forwards the stored entry
 * to that callback. SetSelect shows or hides the selection mark.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TBL.DataTable;

public class UICellViewSkillHelpList : MonoBehaviour
{
    private SkillAndItem m_data;
    private UISkillIcon m_Skill_Icon;
    private Text m_SkillName;
    private GameObject m_Selected_mark;
    private System.Action<SkillAndItem> m_onClick;

    private bool m_inited = false;

    public void InitOnce()
    {
        if (m_inited)
            return;

        // A UISkillIcon component is added to the child at runtime; the InitOnce guard keeps it
        // from being added twice.
        m_Skill_Icon = this.transform.Find("BG/SkillBook").gameObject.AddComponent<UISkillIcon>();
        m_SkillName = transform.FindChild<Text>("ItemName");
        m_Selected_mark = this.transform.Find("selected_mark_long").gameObject;

        // The mark starts hidden until the owner calls SetSelect(true).
        m_Selected_mark.SetActive(false);
        transform.FindChild<UISoulzButton>("btn_Area").onClick.AddListener(OnClick);
        m_inited = true;
    }

    public void SetData(SkillAndItem _tbl, System.Action<SkillAndItem> _onClick)
    {
        InitOnce();

        m_data = _tbl;
        m_onClick = _onClick;

        m_Skill_Icon.SetIcon(_tbl.ID);
        m_SkillName.text = TableLocalize.Text_Name(_tbl);
    }

    public void SetSelect(bool _select)
    {
        // The mark is null until InitOnce runs, so SetSelect does nothing before the first
        // SetData.
        if(m_Selected_mark == null)
        {
            return;
        }

        m_Selected_mark.SetActive(_select);
    }

    private void OnClick()
    {
        if(m_onClick != null)
            m_onClick(m_data);
    }
}
