/*
 * Reconnect notice that its static helpers show and hide through the UI manager; it reports that
 * it blocks tutorials, and its escape handler does nothing.
 */
using UnityEngine;

using UnityEngine.UI; // Required when using UI elements.
using UnityEngine.Events; // Required for UnityEvent

using static Net;

public class UIPopup_NotifyReconnect : UISystemPopupBase
{
    bool m_inited = false;
    public override void InitOnce()
    {
        if (m_inited) return;

        m_inited = true;
    }

    public override bool IsBlockTutorial()
    {
        // Always true, so this popup reports itself as blocking tutorials whenever it is asked.
        return true;
    }

    public static void ShowUIHelper(string _content)
    {
        UIManager.Instance.ShowUI_N<UIPopup_NotifyReconnect>(_content);
    }
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI();
    }


    public override void HideUI()
    {
        base.HideUI();
    }
    public override void OnEscapeKeyPress()
    {
    }

    public static void HideUIHelper()
    {
        UIManager.Instance.HideUI_N<UIPopup_NotifyReconnect>();
    }
}
