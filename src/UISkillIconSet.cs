/*
 * Shows a skill icon with an optional title and level text, filled from the SkillAndItem table by
 * tid. Both SetSkill overloads route to _SetSkill, which runs InitOnce first, so the set can be
 * filled without being set up beforehand.
 */
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;

public class UISkillIconSet : MonoBehaviour
{
    UISkillIcon m_SkillIcon;
    Text m_titleText;
    Text m_levelText;
    bool m_Inited;

    //===============================
    public void InitOnce()
    {
        if (m_Inited) { return; }

        m_SkillIcon = transform.Find("SkillIcon").gameObject.AddComponent<UISkillIcon>();

        // The title and level texts are optional children; when one is absent its field stays null
        // and _SetSkill skips it.
        if (transform.Find("SkillTiltle_text") != null)
        {
            m_titleText = SoulzUnityExtention.FindChild<Text>(transform, "SkillTiltle_text");
        }

        if (transform.Find("SkillLv_text") != null)
        {
            m_levelText = SoulzUnityExtention.FindChild<Text>(transform, "SkillLv_text");
        }

        m_Inited = true;
    }

    public void SetSkill(int _tid, int _level, bool _showLevelFg)
    {
        _SetSkill(_tid, _level, _showLevelFg);
    }

    public void SetSkill(int _tid, int _level)
    {
        _SetSkill(_tid, _level, false);
    }

    //===============================
    void _SetSkill(int _tid, int _level, bool _showLevelFg)
    {
        InitOnce();

        m_SkillIcon.SetIcon(_tid, _level, _showLevelFg);

        SkillAndItem Data = TBL.Container<SkillAndItemManager, SkillAndItem, int>.GetData(_tid);
        
        if (m_titleText != null)
        {
            m_titleText.text =TableLocalize.Text_Name( Data);
        }

        if (m_levelText != null)
        {
            string _levelStr;
            // ASP-class skills show their short category text instead of a level.
            if (Data != null && Data.SkillClass1 == (int)eSkillClass.ASP)
            {
                _levelStr = TableUtil.GetSkillCategoryTextShot((eSkillClass)Data.SkillClass1);
            }else
            {
                _levelStr = _level.ToString();
                // Otherwise the level number is shown, replaced by the grade name from the Grade
                // table when that level has an entry.
                TBL.StringTable.Grade _gradeData = TBL.Container<TBL.StringTable.GradeManager, TBL.StringTable.Grade, int>.GetData(_level);
                if (_gradeData != null)
                    _levelStr = _gradeData.GradeName;
            }            
            
            m_levelText.text = _levelStr;
        }
    }
}
