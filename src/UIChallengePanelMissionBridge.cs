/*
 * Colours a row of connector line images by the state of the mission at the same index. InitOnce
 * reuses or adds a UIColorTable and collects eleven lines by name. SetUI calls InitOnce itself and
 * looks colours up by UIChallengePanel.eColorTag names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIChallengePanelMissionBridge : MonoBehaviour
{
    [SerializeField] private UIColorTable m_color_table;
    [SerializeField] private bool m_Inited = false;

    /// <summary>
    /// Eleven lines in child order Line_01 to Line_11; line i takes its colour from mission i.
    /// </summary>
    private List<Graphic> m_LineList = new List<Graphic>();

    public void InitOnce()
    {
        if (m_Inited == true)
            return;

        m_color_table                   = gameObject.GetComponent<UIColorTable>();
        if(m_color_table == null)
            m_color_table               = gameObject.AddComponent<UIColorTable>();

        m_color_table.InitOnce();

        m_LineList.Add(transform.FindChild<Image>("Line_01"));
        m_LineList.Add(transform.FindChild<Image>("Line_02"));
        m_LineList.Add(transform.FindChild<Image>("Line_03"));
        m_LineList.Add(transform.FindChild<Image>("Line_04"));
        m_LineList.Add(transform.FindChild<Image>("Line_05"));
        m_LineList.Add(transform.FindChild<Image>("Line_06"));
        m_LineList.Add(transform.FindChild<Image>("Line_07"));
        m_LineList.Add(transform.FindChild<Image>("Line_08"));
        m_LineList.Add(transform.FindChild<Image>("Line_09"));
        m_LineList.Add(transform.FindChild<Image>("Line_10"));
        m_LineList.Add(transform.FindChild<Image>("Line_11"));

        // The component is switched off after setup and does its work only through InitOnce and
        // SetUI calls.
        enabled = false;
        m_Inited = true;
    }

    public void SetUI(List<Mission> _data_list, bool hideFirst, bool hideLast)
    {
        InitOnce();

        gameObject.SetActive(true);

        for (var i = 0; i < m_LineList.Count; ++i)
        {
            var current_line = m_LineList[i];
            if (current_line == null)
            {
                continue;
            }


            // Only the first and last lines change visibility, from the hide flags; the other
            // lines keep their current active state.
            if (i == 0)
            {
                m_LineList[i].gameObject.SetActive(!hideFirst);
            }
            if (i == m_LineList.Count - 1)
            {
                m_LineList[i].gameObject.SetActive(!hideLast);
            }

            Mission current_data = null;

            // With a ten-mission page, the eleventh line has no mission and, like any line past
            // the list, gets the close colour.
            if (i < _data_list.Count)
            {
                current_data = _data_list[i];
            }

            var color = Color.white;

            if (current_data != null)
            {
                // A state outside these three cases leaves the line white.
                switch (current_data.state)
                {
                    case Mission.eState.OpenAndCleared:
                        color = m_color_table.GetColor(UIChallengePanel.eColorTag.mission_open_and_clear.ToString());
                        break;
                    case Mission.eState.Open:
                            color = m_color_table.GetColor(UIChallengePanel.eColorTag.mission_open.ToString());
                            break;
                    case Mission.eState.Close:
                        color = m_color_table.GetColor(UIChallengePanel.eColorTag.mission_close.ToString());
                        break;
                }
            }
            else
            {
                color = m_color_table.GetColor(UIChallengePanel.eColorTag.mission_close.ToString());
            }

            current_line.color = color;
        }
    }
}
