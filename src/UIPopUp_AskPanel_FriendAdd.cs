/*
 * Asks whether to add a friend and reports Yes or No through a callback; the close button and
 * Escape both count as No. ShowUIHelper forwards the message and callback to UIManager. ShowUI
 * initializes once, stores the callback and shows the text. Unlike the other ask panels, hiding is
 * handed to WaitCoroutine with a 0.1 second delay.
 */
using Edelweiss.Coroutine;
using UnityEngine;
using UnityEngine.UI;

public class UIPopUp_AskPanel_FriendAdd : UISystemPopupBase
{
    public delegate void OnResult_Delegate(eResult _ret);

    public enum eResult
    {
        Yes,
        No,
        /// <summary>
        /// ACCEPT is another name for Yes, with the same value 0.
        /// </summary>
        ACCEPT = Yes,
    }

    Text m_msg;
    OnResult_Delegate m_OnResult_Event;
    bool m_inited;

    public UIPopUp_AskPanel_FriendAdd() { }

    public override void InitOnce()
    {
        if (m_inited)
            return;

        m_inited = true;

        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/YesButton/btn_Area").onClick.AddListener(() => OnClick_Button(eResult.Yes));
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/YesNo/NoButton/btn_Area").onClick.AddListener(() => OnClick_Button(eResult.No));
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "General/Close_button/btn_Area").onClick.AddListener(() => OnClick_Button(eResult.No));

        m_msg = SoulzUnityExtention.FindChild<Text>(transform, "General/Question_text");
        m_msg.text = string.Empty;
    }

    public override bool IsBlockTutorial() { return true; }


    public static void ShowUIHelper(string _msg, OnResult_Delegate _OnResult_Event)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_FriendAdd>(_msg, _OnResult_Event);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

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
        {
            // HideUISelf is passed to WaitCoroutine with 0.1 seconds instead of being called
            // directly, and the callback below is invoked in this same call without waiting for
            // it.
            SoulzUnityExtention.WaitCoroutine(this, 0.1f, HideUISelf);
        }

        if (m_OnResult_Event != null)
            m_OnResult_Event(_ret);
    }
}
