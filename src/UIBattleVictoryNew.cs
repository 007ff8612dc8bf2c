/*
 * Victory popup shown after a battle. It shows a result line chosen by the win type, plays the win
 * sound and, when grades are shown, runs a coroutine that counts the MMR from its old value to its
 * new one and swaps in the new grade badge if the grade changed. Without grades it hides itself
 * after three seconds. HideUI calls the hide callback supplied through ShowUIHelper, so callers
 * learn when the popup closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.DataTable;
using TBL.StringTable;
using Action = System.Action;

/// <summary>
/// UIBattleVictoryNew
/// 배틀 승리 후 표시되는 배틀 팝업.
/// </summary>
public class UIBattleVictoryNew : UIPopupBase
{
    private Text m_text;

    private GameObject m_battleGradeRoot;
    private UIBattleGrade m_battleGrade;

    private Text m_battleMMR;
    private GameObject m_battleMMR_Root;

    private GameObject m_NewGrade;
    private UIBattleGrade m_newBattleGrade;

    private Text m_battleAddMMR;
    private GameObject m_battleAddMMR_Root;

    private bool m_inited = false;

    /// <summary>
    /// Callback given as the eighth parameter; it runs each time HideUI runs.
    /// </summary>
    System.Action     m_OnHide_Event;

    public override void InitOnce()
    {
        if (m_inited) return;
        base.InitOnce();

        m_text = transform.FindChild<Text>("ImageGrid/Text");

        m_battleGradeRoot = transform.Find("BattleGrade").gameObject;
        // UIBattleGrade components are added at init time, so InitOnce must run only once or
        // duplicates would be attached; the m_inited guard ensures this.
        m_battleGrade = transform.Find("BattleGrade/UIPart_BattleGrade").gameObject.AddComponent<UIBattleGrade>();
        m_battleMMR = transform.FindChild<Text>("BattleGrade/MMR_Point/MMR_Point");

        m_battleAddMMR_Root = transform.Find("BattleGrade/MMR_Point/AddMMR").gameObject;
        m_battleAddMMR = transform.FindChild<Text>("BattleGrade/MMR_Point/AddMMR/AddMMR_Point");

        m_battleMMR_Root = transform.Find("BattleGrade/MMR_Point").gameObject;

        m_NewGrade = transform.Find("BattleGrade/NewGrade").gameObject;
        m_newBattleGrade = transform.Find("BattleGrade/NewGrade/UIPart_NewBattleGrade").gameObject.AddComponent<UIBattleGrade>();

        m_inited = true;
    }

    public static void ShowUIHelper(int _winType, 
                                    bool _showGrade, 
                                    int _pre_mmr, 
                                    int _view_mmr, 
                                    int _target_mmr, 
                                    int _pre_ladder_grade, 
                                    int _target_grade, 
                                    Action _onHide_Event)
    {
        UIBattleVictoryNew ui = UIManager.Instance.ShowUI_N<UIBattleVictoryNew>(_winType, _showGrade, _pre_mmr, _view_mmr, _target_mmr, _pre_ladder_grade, _target_grade, _onHide_Event);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // Parameter order matches ShowUIHelper: win type, show-grade flag, previous MMR, displayed
        // MMR, target MMR, previous grade, target grade, hide callback.
        int _iWinType = (int)_params[0];
        bool _showGrade = (bool)_params[1];

        int _pre_mmr = (int)_params[2];
        int _view_mmr = (int)_params[3];
        int _target_mmr = (int)_params[4];

        int _pre_ladder_grade = (int)_params[5];
        int _target_grade = (int)_params[6];

        m_OnHide_Event = (Action)_params[7];

        // Win types 2 and 4 share one string, 1 and 3 each have their own, and any other value
        // falls back to the first lookup.
        string _System_Text = TableUtil.GetString(1100000607);
        if (_iWinType == 1)
            _System_Text = TableUtil.GetString(1100000601);
        else if (_iWinType == 2)
            _System_Text = TableUtil.GetString(1100000600);
        else if (_iWinType == 3)
            _System_Text = TableUtil.GetString(1100000602);
        else if (_iWinType == 4)
            _System_Text = TableUtil.GetString(1100000600);
        m_text.text = _System_Text;

        SoundManager.Instance.PlaySound(TableUtil.DefineSound.WinSound);

        // The popup starts with the new-grade badge and the MMR delta hidden; the coroutine
        // reveals them as needed.
        m_NewGrade.SetActive(false);
        m_battleMMR_Root.SetActive(true);
        m_battleGradeRoot.SetActive(_showGrade);
        m_battleAddMMR_Root.SetActive(false);

        if (_showGrade) {
            
            //승전의 해드라인 부분에 “그랜드 유저 배틀 카운트”노출 처리.
            transform.Find("BattleGrade/GradingBattle").gameObject.SetActive(_target_grade == 1);
            // The grading-battle counter appears only when the target grade is 1, shown as the
            // user's battle count over the init data's PreGradeBattle value.
            if ( _target_grade == 1 ) {
                transform.FindChild<Text>("BattleGrade/GradingBattle/Count_num").text = SoulzData.mainData.t_user.battle_game_count + "/" + (TableUtil.InitData.PreGradeBattle).ToString();
            }

            // With grades shown, closing is left to the coroutine; otherwise a fixed three-second
            // timer hides the popup.
            Util.StartSafeCoroutine(this, coUpdateMMR(_pre_mmr, _view_mmr, _target_mmr, _pre_ladder_grade, _target_grade));
        }
        else {
            SoulzUnityExtention.WaitCoroutine(this, 3.0f, HideUISelf);
        }
    }

    IEnumerator coUpdateMMR(int _pre_mmr, int _view_mmr, int _target_mmr, int _pre_ladder_grade, int _target_grade)
    {
        float WaitTime = 0f;
        // A grade change uses the longer grade-up duration as the wait before closing.
        if (_pre_ladder_grade.Equals(_target_grade) == false)
            WaitTime = TableUtil.DefineDuration.UIBattleWinLoseGradeUp_Duration;
        else WaitTime = TableUtil.DefineDuration.UIBattleWinDefualt_Duration;

        m_battleGrade.gameObject.SetActive(true);
        m_battleGrade.SetBattleGrade(_pre_ladder_grade);

        m_battleMMR.text = _pre_mmr.ToString();

        if (_pre_mmr != _view_mmr) {
            m_battleAddMMR_Root.SetActive(true);

            int addPoint = _view_mmr - _pre_mmr;
            if (addPoint > 0)
            {
                m_battleAddMMR.text = "+" + addPoint;
            }
            else {
                m_battleAddMMR.text = addPoint.ToString();
            }
            
            // The counting time is subtracted from the closing wait, so the total time on screen
            // stays near the chosen duration.
            WaitTime -= TableUtil.DefineDuration.UIBattleWinLoseCount_Duration;
            TimeSpan ts = System.TimeSpan.FromSeconds(TableUtil.DefineDuration.UIBattleWinLoseCount_Duration);
            double waitMilliSec = ts.TotalMilliseconds;
            int curMMR = _pre_mmr;

            // Progress is measured in wall-clock UTC ticks, not frame time. For example, counting
            // from 1000 to 1020 halfway through the duration shows 1010.
            long startTick = DateTime.UtcNow.Ticks;
            double elapsedTime = 0;
            while (elapsedTime < waitMilliSec) {
                elapsedTime = TimeSpan.FromTicks(System.DateTime.UtcNow.Ticks - startTick).TotalMilliseconds;
                float weight = (float)(elapsedTime / waitMilliSec);
                var mmr = (int)Mathf.Lerp(_pre_mmr, _view_mmr, weight);
                m_battleMMR.text = mmr.ToString();

                yield return null;
                // A tap during the count stops it early and replaces the remaining wait with the
                // close duration.
                if (Util.GetPointDown()) {
                    WaitTime = TableUtil.DefineDuration.UIBattleWinLoseClose_Duration;
                    break;
                }

            }

        }

        // On a grade change the old badge and the MMR block are hidden and the new badge is shown.
        if (_pre_ladder_grade.Equals(_target_grade) == false) {
            m_battleGrade.gameObject.SetActive(false);

            m_newBattleGrade.SetBattleGrade(_target_grade);
            m_NewGrade.SetActive(true);

            m_battleMMR_Root.SetActive(false);
        }
        // The final text is the target MMR, which can differ from the displayed MMR the count
        // ended on.
        m_battleMMR.text = _target_mmr.ToString();

        // 연출 완료 후
        SoulzUnityExtention.WaitCoroutine(this, WaitTime, HideUISelf);
    }

    public override void HideUI()
    {
        base.HideUI();

        // The callback fires after the base hide, every time HideUI runs.
        if (m_OnHide_Event != null)
            m_OnHide_Event();
    }

    /// <summary>
    /// Left empty so the escape key does nothing while this popup is open.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
    }

}
