/*
 * Asks a yes/no question about a clan promotion and passes the answer to a callback. ShowUIHelper
 * hands the message and callback to UIManager. ShowUI initializes the buttons once, keeps the
 * callback and fills in the text. The close button, Escape and No all report No, and each path
 * hides the popup before calling back.
 */
using UnityEngine;

public class UIPopUp_AskPanel_ClanPromote : UISystemPopupBase
{
    public delegate void OnCloseDelegate(eResult ret);

    public enum eResult
    {
        Yes,
        No,
        /// <summary>
        /// OK shares Yes's value, so callers may test either name.
        /// </summary>
        OK = Yes,
    }

    UnityEngine.UI.Text m_questionText;
    bool m_inited;
    OnCloseDelegate m_OnClose;

    public UIPopUp_AskPanel_ClanPromote() { }

    public override void InitOnce()
    {
        if (m_inited)
            return;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/Close_button/btn_Area").onClick.AddListener(OnClick_Close);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/YesButton/btn_Area").onClick.AddListener(() => OnClick_AskBtn(eResult.Yes));
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/NoButton/btn_Area").onClick.AddListener(() => OnClick_AskBtn(eResult.No));

        m_questionText = SoulzUnityExtention.FindChild<UnityEngine.UI.Text>(transform, "General/Question_text");
        m_questionText.text = string.Empty;

        m_inited = true;
    }

    public static void ShowUIHelper(string _msg, OnCloseDelegate _close)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_ClanPromote>(_msg, _close);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);
        var msg = (string)_params[0];
        // A later ShowUI replaces this callback, so only the most recent caller receives the
        // result.
        m_OnClose = (OnCloseDelegate)_params[1];

        m_questionText.text = msg;
    }

    void HideProcess(eResult _ret)
    {
        HideUISelf();
        if (m_OnClose != null)
            m_OnClose(_ret);
    }

    void OnClick_Close()
    {
        HideProcess(eResult.No);
    }

    void OnClick_AskBtn(eResult _btn_id)
    {
        HideProcess(_btn_id);
    }

    public override void OnEscapeKeyPress()
    {
        HideProcess(eResult.No);
    }
}
