/*
 * Shows a server error message with either an OK button or Yes/No buttons, whose labels come from
 * string table ids, and passes the pressed button to a result handler. Every static ShowUIHelper
 * overload goes through ShowUIHelperWrapper, which fixes the OK label id, supplies default or
 * given Yes/No ids and hands six positional parameters to ShowUI. UpdateUI writes all three labels
 * and switches the two button groups by layout. A button press waits 0.1 seconds, then calls the
 * handler and hides the popup.
 */
using Edelweiss.Coroutine;
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIPopUp_ServerError : UISystemPopupBase
{
    public enum eLayout
    {
        Ok = 0,
        YesNo
    }

    public enum eAskResult
    {
        Ok = 0,
        Yes = 1,
        No = 2,
    }
    
    private GameObject m_Ok;
    private GameObject m_YesNo;
    private Text m_msgText;

    private eLayout m_layout;

    /// <summary>
    /// String table ids for the three button labels, looked up with TableUtil.GetString in
    /// UpdateUI.
    /// </summary>
    private int m_string_ok;
    private int m_string_yes;
    private int m_string_no;
    private string m_msg;
    private Action<eAskResult> m_resultHandler;

    private Text m_Ok_Text;
    private Text m_Yes_Text;
    private Text m_No_Text;

    private bool m_inited;

    public override void InitOnce()
    {
        if (m_inited)
            return;

        m_Ok = transform.Find("OK").gameObject;
        m_YesNo = transform.Find("YesNo").gameObject;

        transform.FindChild<UISoulzButton>("OK/BT_Ok_button/btn_Area").onClick.AddListener(()=> { HideProcess( eAskResult.Ok ); });
        m_Ok_Text = transform.FindChild<Text>("OK/BT_Ok_button/Title_text");
        transform.FindChild<UISoulzButton>("YesNo/No_Button/btn_Area").onClick.AddListener(()=> { HideProcess( eAskResult.No ); });
        m_No_Text = transform.FindChild<Text>("YesNo/No_Button/Title_text");
        transform.FindChild<UISoulzButton>("YesNo/Yes_Button/btn_Area").onClick.AddListener(()=> { HideProcess( eAskResult.Yes ); });
        m_Yes_Text = transform.FindChild<Text>("YesNo/Yes_Button/Title_text");

        m_msgText = transform.FindChild<Text>("Info_Hero_DeckManager_comp/Question_text");

        m_inited = true;
    }

    #region Public Static Function

    public override bool IsBlockTutorial()
    {
        return true;
    }

    public static void ShowUIHelper(string _msg, Action<eAskResult> _result_handler)
    {
        // Uses the Ok layout with the default label ids; the Yes/No labels are still filled, but
        // their group is hidden.
        ShowUIHelperWrapper(eLayout.Ok, 1000000108, 1000000106, 1000000107, _msg, _result_handler);
    }

    public static void ShowUIHelper(eLayout _layout, string _msg, Action<eAskResult> _result_handler)
    {
        ShowUIHelperWrapper(_layout, 1000000108, 1000000106, 1000000107, _msg, _result_handler);
    }

    public static void ShowUIHelper(eLayout _layout, eStringID _string_yes, eStringID _string_no, string _msg, Action<eAskResult> _result_handler)
    {
        // Only the Yes and No label ids can be replaced; the OK label id stays fixed.
        ShowUIHelperWrapper(_layout, 1000000108, (int)_string_yes, (int)_string_no, _msg, _result_handler);
    }

    private static void ShowUIHelperWrapper(eLayout _layout, int _string_ok, int _string_yes, int _string_no, string _msg, Action<eAskResult> _result_handler)
    {
        UIManager.Instance.ShowUI_N<UIPopUp_ServerError>(_layout, _string_ok, _string_yes, _string_no, _msg, _result_handler);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);

        // Unpacked by position in the wrapper's order: layout, the ok, yes and no label ids,
        // message, handler.
        m_layout = (eLayout)_params[0];
        m_string_ok = (int)_params[1];
        m_string_yes = (int)_params[2];
        m_string_no = (int)_params[3];
        m_msg = (string)_params[4];
        m_resultHandler = (System.Action<eAskResult>)_params[5];

        UpdateUI();

    }

    public override void ManagedRefresh()
    {
        // 현재 궁리하고 갱신해야할 정보는 없음
    }

    private void UpdateUI()
    {
        // 팝업창 하단 버튼 Text 업데이트
        m_Ok_Text.text = TableUtil.GetString(m_string_ok);
        m_Yes_Text.text = TableUtil.GetString(m_string_yes);
        m_No_Text.text = TableUtil.GetString(m_string_no);

        if (m_layout == eLayout.Ok)
        {
            m_Ok.SetActive(true);
            m_YesNo.SetActive(false);
        }
        else if (m_layout == eLayout.YesNo)
        {
            m_Ok.SetActive(false);
            m_YesNo.SetActive(true);
        }
        // Asking msg 업데이트
        m_msgText.text = m_msg;
    }
    #endregion
    /// <summary>
    /// Left empty, so the escape key does not close the popup; only a button press does.
    /// </summary>
    public override void OnEscapeKeyPress()
    {
    }

    /// <summary>
    /// The handler is called after the 0.1 second delay and before HideUISelf; with a null handler,
    /// the popup just hides.
    /// </summary>
    private void HideProcess(eAskResult _ask_ret)
    {
        this.WaitCoroutine(0.1f, () => 
        {
            if (m_resultHandler != null)
            {
                m_resultHandler(_ask_ret);
            }

            HideUISelf();
        });      
    }   
}
