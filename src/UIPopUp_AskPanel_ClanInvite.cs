/*
 * Shows a yes/no question for a clan invite and reports the answer through a callback.
 * ShowUIHelper hands the message and callback to UIManager, which calls ShowUI. ShowUI wires the
 * buttons once through InitOnce, stores the callback and sets the text. Every exit goes through
 * HideProcess, which hides the popup and then invokes the stored callback.
 */
using Edelweiss.Coroutine;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_AskPanel_ClanInvite : UISystemPopupBase
{
    public delegate void OnResult_Delegate(eResult _ret);

    public enum eResult
    {
        DoNotAnything,
        Yes,
        No,
        /// <summary>
        /// Shares the value 0 with DoNotAnything, so a handler cannot tell the two apart.
        /// </summary>
        Reject_All = DoNotAnything,	// the close button: neither accept nor refuse
    }

    Text m_msg;

    OnResult_Delegate m_OnResult_Event;
    bool m_inited;

    public UIPopUp_AskPanel_ClanInvite() { }

    public override void InitOnce()
    {
        if (m_inited) return;

        m_inited = true;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/YesButton/btn_Area").onClick.AddListener(() => OnClick_Button(eResult.Yes));
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/NoButton/btn_Area").onClick.AddListener(() => OnClick_Button(eResult.No));
        // The close button reports DoNotAnything, while Escape reports No.
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/Close_button/btn_Area").onClick.AddListener(() => OnClick_Button(eResult.DoNotAnything));

        m_msg = SoulzUnityExtention.FindChild<Text>(transform, "General/Question_text");
        m_msg.text = string.Empty;
    }

    public static void ShowUIHelper(string _msg, OnResult_Delegate _OnResult_Event)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_ClanInvite>(_msg, _OnResult_Event);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        // The params must be the message string and then the callback, in the order ShowUIHelper
        // packs them; any other type throws InvalidCastException.
        var msg = (string)_params[0];
        m_OnResult_Event = (OnResult_Delegate)_params[1];

        m_msg.text = msg;
    }

    public override void OnEscapeKeyPress()
    {
        HideProcess(eResult.No);
    }

    void OnClick_Button(eResult _ret)
    {
        HideProcess(_ret);
    }

    void HideProcess(eResult _ret)
    {
        HideUISelf();

        if (m_OnResult_Event != null)
            m_OnResult_Event(_ret);
    }
}
