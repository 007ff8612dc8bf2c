/*
 * Shows a system ask panel with a message and an optional quick-battle button. The caller passes
 * the button flag, the message and a result handler through ShowUIHelper. Every close path goes
 * through HideProcess, which hides the panel and then calls the handler with Cancel or
 * QuickBattle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopUp_AskPanel_Battle : UISystemPopupBase
{
    public enum eResult
    {
        Cancel = 0,
        QuickBattle,           // 전투 생략
    }

    private Action<eResult>         m_OnResultHandler = null;

    private GameObject              m_quickBattle = null;
    private Text                    m_questionText = null;

    private bool            m_inited = false;

    public override void InitOnce()
    {
        if (m_inited) return;

        // The flag is set before the lookups, so a repeat call skips them even if a lookup below
        // fails.
        m_inited = true;

        // Exit (Same with CloseButton)
        transform.FindChild<UISoulzButton>("block").onClick.AddListener(()=> HideProcess(eResult.Cancel));

        // ConfirmYes
        transform.FindChild<UISoulzButton>("General/Buttone/YesButton/btn_Area").onClick.AddListener(()=> HideProcess(eResult.Cancel));
        
        // Exit (CloseButton)
        transform.FindChild<UISoulzButton>("General/Close_button/btn_Area").onClick.AddListener(()=> HideProcess(eResult.Cancel));
        
        // QuickBattle
        m_quickBattle = transform.Find("General/Buttone/BattleButton").gameObject;
        // Only this button yields QuickBattle. The block, Yes and close buttons, and the escape
        // key, all report Cancel.
        transform.FindChild<UISoulzButton>("General/Buttone/BattleButton/btn_Area").onClick.AddListener(()=> HideProcess(eResult.QuickBattle));

        m_questionText = transform.FindChild<Text>("General/Question_text");
        m_questionText.text = string.Empty;
    }

    public static void ShowUIHelper(bool _activeQuickBattle, string _msg, Action<eResult> _OnResultHandler)
    {
        UIManager.Instance.ShowUI<UIPopUp_AskPanel_Battle>(new object[] { _activeQuickBattle, _msg, _OnResultHandler});
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        
        base.ShowUI(_params);
        
        bool        activeQucikBattle       = (bool)_params[0];
        string      msg                     = (string)_params[1];
        // The handler is replaced on every show, so each show reports to the handler passed with
        // it.
        m_OnResultHandler                   = (Action<eResult>)_params[2];

        m_quickBattle.SetActive(activeQucikBattle);
        m_questionText.text = msg;
    }

    public override void OnEscapeKeyPress()
    {
        HideProcess(eResult.Cancel);
    }

    void HideProcess(eResult _ret)
    {
        // The panel is hidden before the handler runs, so a handler that opens another popup does
        // so after this one is gone.
        HideUISelf();

        if(m_OnResultHandler != null)
        {
            m_OnResultHandler(_ret);
        }
    }

    public override bool DoDestoryWhenChangeScene()
    {
        return true;
    }
}
