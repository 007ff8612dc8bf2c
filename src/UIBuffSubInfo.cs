/*
 * Panel showing a buff's title, description and remaining turns. A second request for the same
 * title with the immediate-popup flag closes the panel instead of redrawing it.
 */
using UnityEngine;
using UnityEngine.UI;

using TBL;
using TBL.DataTable;
using TBL.StringTable;
using System.Resources;

/// <summary> 
/// UIBuffSubInfo. 
/// 
/// 메인 버프 중 서보트 버프 지정 유아이. 
/// </summary>
public class UIBuffSubInfo : UIBase
{
    Text m_title;
    Text m_desc;
    Text  m_leftTurn;

    public int m_dataIndex = -1;

    private bool is_inited = false;

    public override void InitOnce()
    {
        if (is_inited) return;

        m_title = transform.FindChild<Text>("Title_text");
        m_desc = transform.FindChild<Text>("Des_text");
        m_leftTurn = transform.FindChild<Text>("LeftTurn");

        is_inited = true;
    }

    /// <param name="_params">0 : 현제 타이틀, 1 : 현제 버프 설명, 2 : 버프 남은 턴</param>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI();

        string curTitle = (string)_params[0];
        string curDesc = (string)_params[1];
        int curLeftTurn = (int)_params[2];
        m_dataIndex = (int)_params[3];
		bool _curIsJustLibOpen = (bool)_params[4];		// 즉시 팝업일 경우 UI창 닫아줌

		// Remaining turns count from the controller's current turn and never go below zero. For
		// example, an end turn of 12 on turn 9 gives 3.
		int limitTurnCount = Mathf.Max(0, curLeftTurn - BattlenetController.Instance.m_turnNumber);

        // Comparing against the title still on screen lets a repeated request toggle the panel
        // off.
        if (m_title.text == curTitle && _curIsJustLibOpen)
        {
            m_title.text = string.Empty;
            m_desc.text = string.Empty;
            m_leftTurn.text = string.Empty;

            HideUI();
            return;
        }

        m_title.text = curTitle;
        m_desc.text = curDesc;
        
        // Only counts from 1 to 99 are shown; zero and 100 or more leave the line blank.
        if (limitTurnCount > 0 && limitTurnCount < 100)
        {
            m_leftTurn.text = string.Format(TableUtil.GetString(1000015099), limitTurnCount);
        }
        else
        {
			m_leftTurn.text = string.Empty;
        }
    }

    public override void HideUI()
    {
        // Clearing the title means the next show of the same buff is not mistaken for a repeat.
        if (m_title != null)
            m_title.text = string.Empty;
        base.HideUI();
    }

    public override void OnEscapeKeyPress()
    {
    }
}
