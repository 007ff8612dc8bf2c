/*
 * Info panel with three tabbed pages: grade graph, start points and rewards. InitOnce maps each
 * tab to its page and its button, wires those buttons and the close button, then applies the
 * current m_tab. OnClick_Tab shows only the chosen page and turns off the chosen button's layout.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIRankPannel_BattleGradeInfo : MonoBehaviour
{
    public enum eTab
    {
        GradeGraph, // 계급표
        GradeStart, // 시작점수표
        GradeReward, // 보상표
    }

    /// <summary>
    /// Starts as GradeGraph, the enum default. If OnClick_Tab runs before InitOnce, the
    /// dictionaries are still empty and only m_tab changes, and InitOnce then opens that tab.
    /// </summary>
    eTab m_tab;
    Dictionary<eTab, GameObject> m_tabPage = new Dictionary<eTab, GameObject>();
    Dictionary<eTab, UISoulzButton> m_tabBtnDic = new Dictionary<eTab, UISoulzButton>();

    bool is_inited;

    public void InitOnce()
    {
        if (is_inited) return;

        m_tabPage.Add(eTab.GradeGraph, this.transform.Find("GradeGraph").gameObject);
        m_tabPage.Add(eTab.GradeStart, this.transform.Find("GradeStart").gameObject);
        m_tabPage.Add(eTab.GradeReward, this.transform.Find("GradeReward").gameObject);

        m_tabBtnDic.Add(eTab.GradeGraph, this.transform.FindChild<UISoulzButton>("InfoSort/GradeGraph/btn_Area"));
        m_tabBtnDic[eTab.GradeGraph].onClick.AddListener(() => OnClick_Tab(eTab.GradeGraph));

        // The start-point tab's button sits under the GradeList node, not a node named GradeStart.
        m_tabBtnDic.Add(eTab.GradeStart, this.transform.FindChild<UISoulzButton>("InfoSort/GradeList/btn_Area"));
        m_tabBtnDic[eTab.GradeStart].onClick.AddListener(() => OnClick_Tab(eTab.GradeStart));

        m_tabBtnDic.Add(eTab.GradeReward, this.transform.FindChild<UISoulzButton>("InfoSort/GradeReward/btn_Area"));
        m_tabBtnDic[eTab.GradeReward].onClick.AddListener(() => OnClick_Tab(eTab.GradeReward));

        this.transform.Find("InfoSort").gameObject.SetActive(true);

        // Closing only deactivates this object; m_tab is kept for the next time the panel is
        // shown.
        this.transform.FindChild<UISoulzButton>("Close_button/btn_Area").onClick.AddListener(() => { gameObject.SetActive(false); });

        // Applies the stored tab only after both dictionaries are filled, so the page and button
        // states are actually set.
        OnClick_Tab(m_tab);

        is_inited = true;
    }

    public void OnClick_Tab(eTab _tab)
    {
        m_tab = _tab;

        foreach (var kv in m_tabPage)
        {
            kv.Value.SetActive(m_tab == kv.Key);
        }

        foreach (var kv in m_tabBtnDic)
        {
            // Same inversion as the rank tabs: the chosen tab's button has its layout turned off.
            kv.Value.SetLayoutActive(!(m_tab == kv.Key));
        }
    }
}
