/*
 * Wait popup that closes itself after a time chosen by its wait type. ShowUI stores the type and
 * an optional handler and picks the wait length in seconds. Update compares elapsed real time with
 * that length each frame and calls TimeOutProcess once it is passed.
 */
using System;
using UnityEngine;

/// <summary>
/// 로딩시 사용되는 팝업창
/// </summary>
public class UILoadingPanel : UISystemPopupBase
{
        eLoadingWaitType m_WaitType;
        Action m_TimeOut_Handler;

        /// <summary>
        /// Read from Time.realtimeSinceStartup, so Time.timeScale does not stretch or pause the
        /// timeout.
        /// </summary>
        float m_startTime;
        float m_waitTime;

        bool m_Inited = false;
        public override void InitOnce()
    {
        if (m_Inited)
            return;

        m_Inited = true;
    }

    public static void ShowUIHelper(eLoadingWaitType _wait_type)
    {
        UILoadingPanel.ShowUIHelper(_wait_type, null);
    }

    public static void ShowUIHelper(eLoadingWaitType _wait_type, Action _TimeOut_Handler)
    {
        UIManager.Instance.ShowUI_N<UILoadingPanel>(_wait_type, _TimeOut_Handler);
    }

    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);
        // Stops coroutines so none from an earlier show keep running into this one.
        base.StopAllCoroutines();

        // Callers pass the wait type first and the handler second. The one-argument ShowUIHelper
        // passes null as the handler.
        m_WaitType = (eLoadingWaitType)_params[0];
        m_TimeOut_Handler = (Action)_params[1];

        m_startTime = Time.realtimeSinceStartup;

        m_waitTime = 0;
        if (m_WaitType == eLoadingWaitType.ShowIndicator)
        {
            m_waitTime = 65f;
        }
        else if (m_WaitType == eLoadingWaitType.WaitHiveSdkTimeout)
        {
            m_waitTime = 30f;
        }
        else if (m_WaitType == eLoadingWaitType.ShowIndicator_WithoutErrorPopup_5sec)
        {
            m_waitTime = 5f;
        }
        else if (m_WaitType == eLoadingWaitType.ShowIndicator_WithoutErrorPopup_10sec)
        {
            m_waitTime = 10f;
        }
    }

    private void Update()
    {
        // For example, ShowIndicator waits 65 s. Started at 100.0, at 165.5 the remainder is 65 −
        // 65.5 = −0.5, so the timeout fires.
        float time = Time.realtimeSinceStartup - m_startTime;
        float futureTime = m_waitTime - time;

        if (futureTime < 0)
        {
            TimeOutProcess();
        }
    }
    
    void TimeOutProcess()
    {
        // The panel hides first. Only ShowIndicator then adds the network-unstable popup, whose
        // text ends with a fixed suffix.
        HideUISelf();

        // 타임 아웃 처리
        if (m_WaitType == eLoadingWaitType.ShowIndicator)
        {
            string str = TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00001";
            UIPopUp_NetworkUnstable.ShowUIHelper(UIPopUp_NetworkUnstable.eOpenType.Ok, str);
        }

        // 타임 아웃 후 실행될 함수가 존재하는 경우 해당 함수 호출
        if (m_TimeOut_Handler != null)
        {
            m_TimeOut_Handler();
        }

        // GC 처리
        m_TimeOut_Handler = null;
    }

    public override void HideUI()
    {
        base.StopAllCoroutines();
        base.HideUI();
    }

    /// <summary>
    /// Escape is refused and ignored, so the user cannot dismiss the wait.
    /// </summary>
    public override bool CanEscapeKeyPress() { return false; }
    public override void OnEscapeKeyPress() { }
    public static void HideUIHelper()
    {
        UIManager.Instance.HideUI_N<UILoadingPanel>();
    }
    public override void ManagedRefresh() { }
}
