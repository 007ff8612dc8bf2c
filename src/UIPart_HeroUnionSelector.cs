/*
 * Runs a row of union filter tabs. InitOnce maps each eUnion to its tab button and wires every tab
 * to OnClick_UnionTab. A tab click redraws the selection through SetLayout, then reports the union
 * to the caller's delegate. ResetTutorialButton gives five of the tab buttons to the tutorial
 * manager, and it relies on InitOnce having filled the map.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPart_HeroUnionSelector : MonoBehaviour {
    public delegate void OnClick_Delegate(eUnion _union);

    private Dictionary<eUnion, UISoulzButton>   m_unionButtonGroup = new Dictionary<eUnion, UISoulzButton>();
    
    // event
    private OnClick_Delegate    m_OnClick_Event;

    private bool m_inited = false;

    public void InitOnce(OnClick_Delegate _OnClick_Event)
    {
        if (m_inited) return;

        m_OnClick_Event = _OnClick_Event;

        // Clearing first keeps Add from throwing on duplicate keys. Insertion order here is the
        // order the foreach below walks.
        m_unionButtonGroup.Clear();
        m_unionButtonGroup.Add(eUnion.Dark,    transform.FindChild<UISoulzButton>("UnionTab01_Dark/btn_area"));
        m_unionButtonGroup.Add(eUnion.Fantasy, transform.FindChild<UISoulzButton>("UnionTab02_Fantasy/btn_area"));
        m_unionButtonGroup.Add(eUnion.Olympus, transform.FindChild<UISoulzButton>("UnionTab03_Olympus/btn_area"));
        m_unionButtonGroup.Add(eUnion.Eastern, transform.FindChild<UISoulzButton>("UnionTab04_Eastern/btn_area"));
        m_unionButtonGroup.Add(eUnion.Western, transform.FindChild<UISoulzButton>("UnionTab05_Western/btn_area"));
        m_unionButtonGroup.Add(eUnion.All,     transform.FindChild<UISoulzButton>("UnionTab00_All/btn_area"));

        foreach (var iter in m_unionButtonGroup)
        {
            // Copying the key into a local gives each listener its own union value to pass on
            // click.
            var union = iter.Key;
            iter.Value.onClick.AddListener(() => OnClick_UnionTab(union));
        }

        m_inited = true;
    }

    public void SetLayout(eUnion _union)
    {
        // 버튼들 초기화 및 선택된 tab 세팅
        foreach(var iter in m_unionButtonGroup)
        {
            var union       = iter.Key;
            // The selected tab gets SetLayoutActive(false) and every other tab gets true. A union
            // missing from the map leaves all tabs set to true.
            if(union == _union)
            {
                iter.Value.SetLayoutActive(false);
            }
            else
            {
                iter.Value.SetLayoutActive(true);
            }
        }        
    }

    void OnClick_UnionTab(eUnion _union)
    {
        // The tabs are redrawn before the handler runs, so the handler sees the new selection
        // already on screen.
        SetLayout(_union);
        // handler call...
        if(m_OnClick_Event != null) m_OnClick_Event(_union);
    }

    public void ResetTutorialButton()
    {
        // All is not registered here. Called before InitOnce, the empty dictionary makes these
        // lookups throw KeyNotFoundException.
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_HeroList_Tap_Dark, m_unionButtonGroup[eUnion.Dark]);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_HeroList_Tap_Fantasy, m_unionButtonGroup[eUnion.Fantasy]);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_HeroList_Tap_Olympus, m_unionButtonGroup[eUnion.Olympus]);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_HeroList_Tap_Eastern, m_unionButtonGroup[eUnion.Eastern]);
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UIPopup_HeroList_Tap_Western, m_unionButtonGroup[eUnion.Western]);
    }
}
