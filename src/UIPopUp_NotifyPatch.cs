/*
 * System popup that shows a patch notice with an OK button that hides it. ShowUI runs the one-time
 * init and writes the string passed as the first param into the message text. Pressing escape
 * quits the app through SoulzMain instead of closing the popup.
 */
using UnityEngine;

public class UIPopUp_NotifyPatch : UISystemPopupBase
{
    #region member variabls
    UnityEngine.UI.Text m_msgText;

    bool m_inited = false;
    #endregion

    #region UIBase cycle
    public override void InitOnce()
    {
        if (m_inited) return;

        transform.FindChild<UISoulzButton>("BT_Ok_button").onClick.AddListener(HideUISelf);

        m_msgText = transform.FindChild<UnityEngine.UI.Text>("Info_Hero_DeckManager_comp/Question_text");

        m_inited = true;
    }

    public static void ShowUIHelper(string _msg)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_NotifyPatch>(_msg);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        // A non-string first param throws an InvalidCastException here.
        string msg = (string)_params[0];
        m_msgText.text = msg;        
    }

    public override void HideUI()
    {
        base.HideUI();
    }
    #endregion

    #region override functions
    public override void OnEscapeKeyPress()
    {
        SoulzMain.Instance.QuitApp();
    }   
    #endregion
}
