/*
 * A popup that closes when either its backdrop block or its exit button is pressed. Hiding also
 * tells LobbyController the popup closed.
 */
using UnityEngine;

//==========================================
//대화 칸버스.
//==========================================

public class UIChatPanel : UIPopupBase
{
    private bool m_inited;

    public override void InitOnce()
    {
        if (m_inited == true)
            return;

        transform.FindChild<UISoulzButton>("block").onClick.AddListener(HideUISelf);
        transform.FindChild<UISoulzButton>("ChatMenu_comp/Exit_button").onClick.AddListener(HideUISelf);

        m_inited = true;
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI();
    }

    public override void HideUI()
    {
        base.HideUI();
        // Notifies LobbyController only after the base class has hidden the popup.
        LobbyController.Instance.OnHideUI(this);
    }
}
