/*
 * Asks a guest player whether to log in with Hive and reports Yes or No to a handler passed
 * through ShowUIHelper. No comes from the background, the close button, the guest button or the
 * escape key, and it also hides the popup. Yes is reported first; then, on mobile platforms only,
 * the code pings the game server, starts a Hive login, resolves account selection if needed, and
 * finally logs into the game server. Only that final success hides the popup, while failures go to
 * NewHiveManager's common failure handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Newtonsoft.Json;

public class UIPopUp_AskPanel_Hive : UISystemPopupBase
{
    //------------------------------------------------------------------------------ Enums
    public enum eAskResult
    {
        Yes,
        No,
    }
    //------------------------------------------------------------------------------ Constants : Public
    public delegate void OnResult_Delegate(eAskResult _result);

    //------------------------------------------------------------------------------ Values
    OnResult_Delegate m_OnResult_Event;

    //------------------------------------------------------------------------------ Function Breaks
    bool m_inited;
    /***********************************/
    /******* OVERRIDE - u r t h *******/
    /***********************************/
    public override void InitOnce()
    {
        // Guards against adding the listeners again, which would make each click report twice.
        if (m_inited)
            return;
        
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "block").onClick.AddListener(OnClick_No);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Hive/Close_button/btn_Area").onClick.AddListener(OnClick_No);

        // The guest button counts as No, the same as closing the popup.
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Hive/LoginButtons/GuestButton/btn_Area").onClick.AddListener(OnClick_No);
        SoulzUnityExtention.FindChild<UISoulzButton>(transform, "Hive/LoginButtons/HiveButton/btn_Area").onClick.AddListener(OnClick_Yes);
        
        // END
        m_inited = true;
    }
    /******* RESULT *******/
    public static void ShowUIHelper(OnResult_Delegate _OnResult_Event)
    {
        //if not a guest, return
        if (!(SoulzData.hiveData.IsGuest())) 
            return;

        // The delegate becomes the single element of _params, which ShowUI reads back at index 0.
        UIManager.Instance.ShowUI_N<UIPopUp_AskPanel_Hive>(_OnResult_Event);
    }
    /******* OVERRIDE *******/
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        base.ShowUI(_params);
        
        m_OnResult_Event = (OnResult_Delegate)_params[0];

    }
    public override void OnEscapeKeyPress()
    {
        HideUISelf();
        if (m_OnResult_Event != null)
            m_OnResult_Event(eAskResult.No);
    }
    /******* PRIVATE *******/
    void OnClick_No()
    {
        HideUISelf();
        if (m_OnResult_Event != null)
            m_OnResult_Event(eAskResult.No);
    }

    void OnClick_Yes()
    {
        // The handler hears Yes before any login work and before the popup is hidden. On
        // non-mobile platforms nothing else happens and the popup stays open.
        if (m_OnResult_Event != null)
            m_OnResult_Event(eAskResult.Yes);

        if (!Application.isMobilePlatform)
            return;
        
        Net.Instance.SendPingToSoulzServer((__success) =>
        {
            if (!__success)
            {
                // A failed ping shows the unstable-network popup with a code suffix, leaves this
                // popup open and starts no login.
                UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
                return;
            }

            //  Hive 로그인 시도
            NewHiveManager.Instance.LoginAccount(OnHiveLoginCallback);
        });
    }

    private void OnHiveLoginCallback(eHiveLoginResult _loginResult, hive.ResultAPI _result, hive.LoginType _loginType, hive.Account _currentAccount, hive.Account _usedAccount)
    {
        // Fail reports with a popup and Hive's error code. SelectAccount runs the account-choice
        // coroutine on this component. Any other result counts as success.
        if (_loginResult == eHiveLoginResult.Fail)
        {
            OnLoginFail(true, _result.errorCode, string.Empty);
        }
        else if (_loginResult == eHiveLoginResult.SelectAccount)
        {
            Util.StartSafeCoroutine(this, NewHiveManager.Instance.coSelectLoginOrBindLogin(_currentAccount, _usedAccount, (__success, __selectedVid, __popupErrorMsg, __hiveErrorCode, __localizedErrorMsg) =>
            {
                if (!__success)
                {
                    OnLoginFail(__popupErrorMsg, __hiveErrorCode, __localizedErrorMsg);
                    return;
                }

                OnSuccessHiveLogin();
            }));
        }
        else
        {
            // 성공
            OnSuccessHiveLogin();
        }
    }

    private void OnLoginFail(bool _popupErrorMsg, hive.ResultAPI.ErrorCode _hiveErrorCode, string _localizedErrorMsg)
    {
        NewHiveManager.Instance.OnHiveLoginFailCommon(_popupErrorMsg, _hiveErrorCode, _localizedErrorMsg);
    }

    private void OnSuccessHiveLogin()
    {
        // soulz 서버에 게임로그인(최초의 sns, 최초의 enter api 콜)을 쏜다

        Util.StartSafeCoroutine(this, NewHiveManager.Instance.coLoginSoulzServer((__localizedErrorMsg) =>
        {
            // This callback is the failure path; it passes SUCCESS as the Hive code alongside the
            // game server's localized message.
            OnLoginFail(true, hive.ResultAPI.ErrorCode.SUCCESS, __localizedErrorMsg);
        }, ()=> 
        {
            // hive 로그인 성공, soulz 로그인 성공. 로그인(타이틀)씬에서 빠져나간다
            
            // 내 팝업 숨겨
            HideUISelf();

            // 타이틀에서 max_level 체크하고 NEXT씬으로 가는 중..
            NewHiveManager.Instance.OnLoginSoulzServerSuccess();
        })); // coLoginSoulzServer
    }
}
