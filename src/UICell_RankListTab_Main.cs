/*
 * Left-hand tab button for one ladder grade: it draws the grade badge and passes its grade to
 * m_OnClickEvent when pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;


public class UICell_RankListTab_Main : MonoBehaviour
{
    int m_ladder_grade;
    UIBattleGrade m_battleGrade;
    UISoulzButton m_button;

    public Action<int> m_OnClickEvent;

    bool m_inited = false;
    public void InitOnce()
    {
        if (m_inited) return;

        m_battleGrade = this.transform.Find("UIPart_BattleGrade").gameObject.AddComponent<UIBattleGrade>();
        m_button = this.transform.FindChild<UISoulzButton>("btn_Area");
        // The m_inited guard means the listener is added only once, so rebinding a reused cell
        // does not stack callbacks.
        m_button.onClick.AddListener(OnClick);

        m_inited = true;
    }

    public void SetData(int _ladder_grade)
    {
        InitOnce();

        m_ladder_grade = _ladder_grade;
        m_battleGrade.SetBattleGrade(_ladder_grade);
    }

    public void SetSelected(bool _selected)
    {
        // Selection is shown by turning the button layout off, so the selected tab is the one
        // whose layout is inactive.
        m_button.SetLayoutActive(!_selected);
    }

    void OnClick()
    {
        if (m_OnClickEvent != null)
        {
            m_OnClickEvent(m_ladder_grade);
        }
    }
}
