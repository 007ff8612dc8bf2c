/*
 * System popup that reports an unstable network with either a single OK button or Yes and No
 * buttons, then passes the pressed choice to a delegate. InitOnce caches both button layouts,
 * wires the three buttons to their handlers and caches the question text. ShowUI reads the open
 * type, the message and an optional handler, and shows only the matching layout. Each click goes
 * through HideProcess. Tutorials are blocked while it is open, and escape does nothing.
 */
using UnityEngine;

public class UIPopUp_NetworkUnstable : UISystemPopupBase
{
    #region member variabls
    private UnityEngine.UI.Text m_questionText;
    bool m_inited = false;

    private eOpenType m_openType;
    private OnResult_Delegate m_OnResult_Delegate;
    private GameObject m_layoutOk;
    private GameObject m_layoutYesNo;

    public enum eOpenType
    {
        Ok = 0, // 버튼 하나
        YesNo// 버튼 둘	
    }
    public enum eAskResult
    {
        Ok = 0, // 버튼 하나
        Yes, // 버튼 둘
        No
    }
    #endregion

    #region UIBase cycle
    public override void InitOnce()
    {
        if (m_inited) return;

        m_layoutOk = transform.Find("BT_Ok_button").gameObject;
        m_layoutYesNo = transform.Find("YesNo").gameObject;

        // Both buttons are switched on here, so the YesNo group shows them whenever the group
        // itself is active.
        transform.Find("YesNo/BT_No_button").gameObject.SetActive(true);
        transform.Find("YesNo/BT_Yes_button").gameObject.SetActive(true);

        transform.FindChild<UISoulzButton>("BT_Ok_button").onClick.AddListener(OnClick_Ok);
        transform.FindChild<UISoulzButton>("YesNo/BT_Yes_button/btn_Area").onClick.AddListener(OnClick_Yes);
        transform.FindChild<UISoulzButton>("YesNo/BT_No_button/btn_Area").onClick.AddListener(OnClick_No);

        m_questionText = transform.FindChild<UnityEngine.UI.Text>("Question_text");

        m_inited = true;
    }

    public static void ShowUIHelper(string _content)
    {
        // The message-only overload opens the OK layout with no result handler.
        ShowUIHelper(eOpenType.Ok, _content, null);
    }

    public static void ShowUIHelper(eOpenType _open_type, string _content, OnResult_Delegate _result_handler = null)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_NetworkUnstable>(_open_type, _content, _result_handler);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);

        m_openType = (eOpenType)_params[0];
        string content = (string)_params[1];
        m_OnResult_Delegate = (OnResult_Delegate)_params[2];

        m_questionText.text = content;

        m_layoutOk.SetActive(m_openType == eOpenType.Ok);
        m_layoutYesNo.SetActive(m_openType == eOpenType.YesNo);
    }

    public static void HideUIHelper()
    {
        UIManager.Instance.HideUI_N<UIPopUp_NetworkUnstable>();
    }
    void HideProcess(eAskResult _ret)
    {
        // The hide is delayed by 0.1 seconds, so the handler below runs while the popup is still
        // shown.
        this.WaitCoroutine(0.1f, HideUISelf);
        if (m_OnResult_Delegate != null)
        {
            m_OnResult_Delegate(_ret);
        }
    }
    void OnClick_Ok()
    {
        HideProcess(eAskResult.Ok);
    }
    void OnClick_Yes()
    {
        HideProcess(eAskResult.Yes);
    }
    void OnClick_No()
    {
        HideProcess(eAskResult.No);
    }

    public delegate void OnResult_Delegate(eAskResult _ask_result);
    #endregion

    #region override functions
    public override bool IsBlockTutorial() { return true; }

    /// <summary>
    /// The empty override makes the escape key do nothing for this popup.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
    }   
    #endregion
}
