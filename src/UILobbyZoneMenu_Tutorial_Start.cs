/*
 * Drives the lobby's tutorial-start button. InitOnce binds the button, adds a hand-guide component
 * and maps each tutorial state to its layout object. SetLayout shows only the layout for the given
 * state, updates the battle-count progress text and shows or hides the hand guide. Clicks are
 * forwarded to the handler given through SetEventHandler.
 */
using System.Collections.Generic;
using System.Linq;
using TBL;
using TBL.DataTable;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using static Net;
using Action = System.Action;

public class UILobbyZoneMenu_Tutorial_Start : MonoBehaviour
{
    private UISoulzButton m_btn_Area;

    private Action m_OnClick_Event;

    private UIHandGuide_Simple m_HandGuideSimple;

    private Text m_battleGradingNum;

    private bool m_inited;

    /// <summary>
    /// One layout object per state; only the entry matching the current state is active.
    /// </summary>
    private Dictionary<eLobbyTutorialState, GameObject> m_layoutDic = new Dictionary<eLobbyTutorialState, GameObject>();

    public void InitOnce()
    {
        if (m_inited)
        {
            return;
        }

        m_btn_Area = transform.FindChild<UISoulzButton>("btn_Area");
        m_btn_Area.onClick.AddListener(OnClick_TutorialStart);

        m_HandGuideSimple = transform.FindChild<Transform>("UIPart_HandGuide").gameObject.AddComponent<UIHandGuide_Simple>();

        // Dictionary.Add throws on a duplicate key, so the map is emptied before it is filled.
        m_layoutDic.Clear();
        m_layoutDic.Add(eLobbyTutorialState.Step_1, transform.FindChild<Transform>("StartTutorialStep1").gameObject);
        m_layoutDic.Add(eLobbyTutorialState.Step_2, transform.FindChild<Transform>("StartTutorialStep2").gameObject);
        m_layoutDic.Add(eLobbyTutorialState.Step_3, transform.FindChild<Transform>("StartTutorialStep3").gameObject);

        m_layoutDic.Add(eLobbyTutorialState.BattleGradingProcess, transform.FindChild<Transform>("GradingProgress").gameObject);
        m_battleGradingNum = transform.FindChild<Text>("GradingProgress/Grading_num");
        m_battleGradingNum.text = string.Empty;

        m_inited = true;
    }

    public void SetEventHandler(Action _OnClick_Event)
    {
        InitOnce();

        m_OnClick_Event = _OnClick_Event;

        // Hands the bound button to TutorialManager under the tutorial-start id each time a
        // handler is set.
        TutorialManager.Instance.ResetTutorialButton(eTutBtnID_Arg0.UILobbyZoneMenu_TutorialStartButton, m_btn_Area);
    }

    public void SetLayout(eLobbyTutorialState _layout)
    {
        InitOnce();

        // Every mapped layout is toggled, so a state with no entry hides all four.
        m_layoutDic.ToList().ForEach(pair =>
        {
            pair.Value.SetActive(pair.Key == _layout);
        });

        // Written for every state, even while the progress layout is hidden; for example, 1 battle
        // played against a PreGradeBattle of 5 reads "1/5".
        m_battleGradingNum.text = Util.Format("{0}/{1}", SoulzData.mainData.t_user.battle_game_count, TableUtil.InitData.PreGradeBattle);

        // The guide shows while fewer than two battles have been played (0 or 1) and hides from
        // the second onward.
        if (SoulzData.mainData.t_user.battle_game_count >= 2)
            m_HandGuideSimple.gameObject.SetActive(false);
        else
        {
            m_HandGuideSimple.gameObject.SetActive(true);
            m_HandGuideSimple.Show(true);
        }
    }

    void OnClick_TutorialStart()
    {
        if (null != m_OnClick_Event)
        {
            m_OnClick_Event();
        }
    }
}
