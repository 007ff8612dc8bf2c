/*
 * Runs the login screen. In the editor, its debug buttons copy the typed ID and password into Net
 * and call Register, Login, Withdraw or Logout. Outside the editor, the debug buttons and the
 * ID/PW fields are hidden. The Hive and touch-to-start buttons report to the callback passed as
 * the first ShowUI parameter, and ShowMobilePlatformButton and HideMobilePlatformButton control
 * whether they are visible.
 */
using System.Text;
using BestHTTP;
using LitJson;
using static Net;
using UnityEngine;
using UnityEngine.UI;

public class UILoginPanel : UIPanelBase
{
	public enum eLoginBtn
	{
		LoginHive,
		TouchToStart,
		/// <summary>
		/// Login is an alias with the same value as LoginHive.
		/// </summary>
		Login = LoginHive,
	}
	
	public delegate void OnClick_Delegate(eLoginBtn _menu);
	
	public Text m_verText;

	private InputField m_input_id;
	private InputField m_input_pw;
	private Text m_notifyText;
    private GameObject m_loginGroup_Input;

    private GameObject m_HiveButton;
    private GameObject m_TouchToStartButton;

	private OnClick_Delegate m_OnClick_Event;

	/// <summary>
	/// There is no init flag here; ShowUI calls this method on every show, so each show binds
	/// again.
	/// </summary>
	public override void InitOnce ()
	{
        m_verText = transform.FindChild<Text>("Ver");
        m_notifyText    = transform.FindChild<Text>("NotifyText");
		m_notifyText.text = string.Empty;

        transform.FindChild<UISoulzButton>("btn/Login").onClick.AddListener(OnClick_Login);
        transform.FindChild<UISoulzButton>("btn/Logout").onClick.AddListener(OnClick_Logout);
        transform.FindChild<UISoulzButton>("btn/Register").onClick.AddListener(OnClick_Register);
        transform.FindChild<UISoulzButton>("btn/Withdraw").onClick.AddListener(OnClick_Withdraw);

        m_input_id = transform.FindChild<InputField>("ID_PW/ID/InputField_Text");
        m_input_pw = transform.FindChild<InputField>("ID_PW/PW/InputField_Text");
		transform.FindChild<UISoulzButton>("TouchButton/click_size").onClick.AddListener(OnClick_TouchToStart);
		transform.FindChild<UISoulzButton>("HiveButton/click_size").onClick.AddListener(OnClick_LoginHive);
        
        m_HiveButton = transform.Find("HiveButton").gameObject;
        // Both platform buttons start hidden until ShowMobilePlatformButton is called.
        m_HiveButton.SetActive(false);

		m_TouchToStartButton = transform.Find("TouchButton").gameObject;
		m_TouchToStartButton.SetActive(false);

        //테스트 (UNITY_EDITOR)
        if (Application.isEditor)
        {
            transform.Find("btn").gameObject.SetActive(true);
        }
        //실서비스 환경
        else
        {
            transform.Find("btn").gameObject.SetActive(false);
            transform.Find("ID_PW").gameObject.SetActive(false);
        }

		m_verText.text = GameUtil.GetVersionText();
        // The fields are pre-filled from the credentials Net already holds.
        m_input_id.text = Net.Instance.GetUserID();
        m_input_pw.text = Net.Instance.GetUserPassword();
    }

	public static void ShowUIHelper(OnClick_Delegate _OnClick_Event)
	{
		UIManager.Instance.ShowUI_N<UILoginPanel>(_OnClick_Event);
	}

	public override void ShowUI(params object[] _params)
	{
        InitOnce();
        
		base.ShowUI(_params);

		// _params[0] must be an OnClick_Delegate; any other value makes the cast throw, and the
		// platform buttons call it without a null check.
		m_OnClick_Event = (OnClick_Delegate)_params[0];
	}
	
	/// <summary>
	/// Returning false keeps the escape key from closing the login screen.
	/// </summary>
	public override bool CanEscapeKeyPress()
	{
		return false;
	}
	public override void OnEscapeKeyPress()
	{
	}

    void OnClick_Register()
    {
        if (SoulzMain.IsChangingScene())
            return;
        
        //---------------------------------------------------------------//
        #region 유효값 검사

        if (string.IsNullOrEmpty(Net.Instance.lobbyServerUrl))
        {
            // Without a lobby server URL there is no request to send, so the tap is ignored.
            return;
        }
        #endregion
        //---------------------------------------------------------------//

        Net.Instance.SetUserId(m_input_id.text);
        // Net reads the credentials it holds, so they must be copied from the fields before
        // Register.
        Net.Instance.SetUserPassword(m_input_pw.text);

        Net.Instance.Register();
    }

	void OnClick_Login()
	{
        if (SoulzMain.IsChangingScene())
            return;
        
        //---------------------------------------------------------------//
        #region 유효값 검사

        if (string.IsNullOrEmpty(Net.Instance.lobbyServerUrl))
        {
            return;
        }

		// A pending input delay drops the tap; setting a delay of 1 blocks repeat logins until it
		// expires.
		if (InputDelayManager.Instance.HasDelay()) return;
        
		InputDelayManager.Instance.SetDelay(1);

        #endregion
        //---------------------------------------------------------------//

        //로그인
        
        Net.Instance.SetUserId(m_input_id.text);
        Net.Instance.SetUserPassword(m_input_pw.text);

        Net.Instance.Login((__login_success) =>
        {
            // Only success is handled: the user id is stored in the main data and the main flow is
            // notified. Failure does nothing here.
            if (__login_success)
            {
                //정상 로그인
                string sz_user_id = Net.Instance.GetUserID();

                //로그인 성공
                SoulzData.mainData.t_user.id = sz_user_id;

                SoulzMain.Instance.OnSoulzServerLoginSuccess();
            }
        });
    }
	void OnClick_Withdraw()
	{
        if (SoulzMain.IsChangingScene())
            return;
        
        //---------------------------------------------------------------//
        #region 유효값 검사

        if (string.IsNullOrEmpty(Net.Instance.lobbyServerUrl))
        {
            return;
        }
        #endregion
        //---------------------------------------------------------------//
        
        string str = "<color=red>정말로 탈퇴하시겠습니까?.</color>";

        // The fields are read when Yes is chosen, not when the popup opens, so any edits in
        // between are what get sent.
        UIPopUp_AskPanel_General.ShowUIHelper(UIPopUp_AskPanel_General.eOpenType.YesNo, str,
            (ePopUpAskResult __ask_resutl) =>
            {
                if (__ask_resutl == ePopUpAskResult.Yes)
                {
                    Net.Instance.SetUserId(m_input_id.text);
                    Net.Instance.SetUserPassword(m_input_pw.text);
                    Net.Instance.Withdraw(null);
                }
            });
    }

	void OnClick_Logout()
	{
		//---------------------------------------------------------------//
		#region 유효값 검사

        if (string.IsNullOrEmpty(Net.Instance.lobbyServerUrl))
        {
            return;
        }
		#endregion
		//---------------------------------------------------------------//

		Net.Instance.Logout(() =>
		{
			// The success notice is shown from the logout completion callback.
			string str = TableUtil.GetString(eStringID.SUCCESS_LOGOUT);
			UIPopup_Notify.ShowUIHelper(str);
        });
	}

	void OnClick_LoginHive()
	{
        if (SoulzMain.IsChangingScene())
            return;
        
		m_OnClick_Event(eLoginBtn.LoginHive);
	}

	void OnClick_TouchToStart()
	{
		m_OnClick_Event(eLoginBtn.TouchToStart);
	}

	public void SetNotifyText(string _str)
	{
		if (m_notifyText != null)
		{
			m_notifyText.text = _str;
		}
	}

    public void ShowMobilePlatformButton(bool _showHiveLogin)
    {
        // Touch-to-start always becomes visible, and the Hive button follows the flag.
        m_HiveButton.SetActive(_showHiveLogin);
        m_TouchToStartButton.SetActive(true);
    }

    public void HideMobilePlatformButton()
    {
        m_HiveButton.SetActive(false);
        m_TouchToStartButton.SetActive(false);
    }

	public void SetVersionText(string _str)
	{
        if (m_verText != null)
			m_verText.text = _str;
	}

    public override bool DoDestoryWhenChangeScene()
    {
        // Returning true makes the panel be destroyed on scene change rather than kept.
        return true;
    }
}
