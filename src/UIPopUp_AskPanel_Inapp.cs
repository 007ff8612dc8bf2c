/*
 * Shows a message with a single OK answer and reports eResult.OK through a callback when the popup
 * is dismissed. The close button, the OK button and Escape all call HideProcess with OK.
 * HideProcess hides the popup and then invokes the callback stored by the latest ShowUI.
 */
using UnityEngine;

public class UIPopUp_AskPanel_Inapp : UISystemPopupBase
{
    public enum eResult
    {
        OK,
    }
    public delegate void OnResult_Delegate(eResult _ret);
    OnResult_Delegate m_OnResult_Event;

    UnityEngine.UI.Text m_questionText;
    bool m_inited;

    public UIPopUp_AskPanel_Inapp() { }

    public override void InitOnce()
    {
        if (m_inited)
            return;

        m_inited = true;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/Close_button/btn_Area").onClick.AddListener(() => HideProcess(eResult.OK));
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/Ok/Ok/btn_Area").onClick.AddListener(() => HideProcess(eResult.OK));

        m_questionText = SoulzUnityExtention.FindChild<UnityEngine.UI.Text>(transform, "General/Question_text");
    }

    public static void ShowUIHelper(string _msg, OnResult_Delegate _OnResult_Event)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_Inapp>(_msg, _OnResult_Event);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        // Expects the message string and then the callback, as ShowUIHelper packs them; the text
        // is set only here, after InitOnce has found the Text component.
        var msg = (string)_params[0];
        m_OnResult_Event = (OnResult_Delegate)_params[1];

        m_questionText.text = msg;
    }

    public override void OnEscapeKeyPress()
    {
        HideProcess(eResult.OK);
    }

    void HideProcess(eResult _ret)
    {
        HideUISelf();
        if (m_OnResult_Event != null)
            m_OnResult_Event(_ret);
    }
}
