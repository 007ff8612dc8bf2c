/*
 * Builds an in-game debug panel that captures every Unity log message, filters it by category,
 * shows it in a virtual scroller, and can dump it to disk or send it off through
 * Util.SlackSendFile. HandleLog is registered once in InitOnce and receives each message. It
 * prepends the message to m_dataList, then UpdateScrollData rebuilds m_filterDataList from the
 * bits set in m_debugFlag and refreshes the per-category counters. SetCellView is the scroller's
 * callback and reads only m_filterDataList. A separate device-status view and a profiler list of
 * objects of at least 1 MB are rebuilt when their menu buttons are pressed, and the device status
 * is also refreshed about once a second while it is visible. The yes/no dialog stores one
 * callback, which the Yes and No buttons invoke after hiding the dialog.
 */
using BestHTTP;
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDebugPanel : UISystemPopupBase
{
    public enum Result
    {
        Yes,
        No,
    }
    /// <summary>
    /// Callback passed to ShowDialog; it receives Yes or No according to which dialog button was
    /// clicked.
    /// </summary>
    public delegate void OnClickDialog_Delegate(Result _result);
    public GameObject m_dialogRoot;
    Text m_dialogMessageText;
    public Text m_dialogYesText;
    public Text m_dialogNoText;
    OnClickDialog_Delegate m_OnClickDialog_Handler;

    /// <summary>
    /// Each category is its own bit, so several can be combined in m_debugFlag: None=1, Nomal=2,
    /// Alive_Noti=4, Warning=8, Error=16, Exception=32, Profiling=64; None is not zero, so no value
    /// here means "no bits".
    /// </summary>
    [Flags]
    public enum eDebugFlag
    {
        None = 1 << 0,
        Nomal = 1 << 1,
        Alive_Noti = 1 << 2,
        Warning = 1 << 3,
        Error = 1 << 4,
        Exception = 1 << 5,
        Profiling = 1 << 6,
    }

    /// <summary>
    /// One captured log line; index is the size of m_dataList at capture time, and
    /// runtimeMemorySizeToMb is only filled for the profiler entries built in
    /// UpdateProfilingRuntimeMemory.
    /// </summary>
    struct DebugInfo
    {
        public int index;
        public LogType logType;
        public string condition;
        public string stackTrace;
        public float runtimeMemorySizeToMb;        

        /// <summary>
        /// Maps an entry to exactly one filter category: Warning, Error or Assert, and Exception
        /// come straight from logType, and every other type is classified by the text of condition.
        /// </summary>
        public eDebugFlag ToDebugFlag()
        {
            switch (logType)
            {
                case LogType.Warning:
                    return eDebugFlag.Warning;
                case LogType.Error:
                case LogType.Assert:
                    return eDebugFlag.Error;
                case LogType.Exception:
                    return eDebugFlag.Exception;
                default:
                    {
                        // A plain Log whose condition contains any of these three substrings
                        // counts as Alive_Noti; only a condition equal to "Profiling" counts as
                        // Profiling, which is the text UpdateProfilingRuntimeMemory writes.
                        if(condition.ContainsIgnoreCaseEx("auth/Alive") ||
                            condition.ContainsIgnoreCaseEx("Notification.") ||
                            condition.ContainsIgnoreCaseEx("SoulzNotificationManager"))
                        {
                            return eDebugFlag.Alive_Noti;
                        }
                        else if(condition.EqualIgnoreCase("Profiling"))
                        {
                            return eDebugFlag.Profiling;
                        }
                        else
                        {
                            return eDebugFlag.Nomal;
                        }
                    }                    
            }
        }

        public string GetPrintString(bool _cut)
        {
            StringBuilder sb = Util.GetStringBuilderWithCleard();
            sb.AppendLine("/*");
            sb.AppendLine($"  LogLine: {index}");
            sb.AppendLine($"  LogType: {logType}");
            sb.AppendLine("  Condition: " + GetLimitString(condition, _cut).ToColorString(Color.white));
            sb.AppendLine("  StackTrace: " + GetLimitString(stackTrace, _cut));
            sb.AppendLine("*/");
            sb.AppendLine();
            return sb.ToString();
        }

        /// <summary>
        /// Limits a string to its first 3000 characters when _cut is true, e.g. a 5000-character
        /// trace keeps characters 0 to 2999, while a 200-character one comes back whole.
        /// </summary>
        private string GetLimitString(string _str, bool _cut)
        {
            if (_cut == false)
            {
                return _str;
            }

            int cutSize = Mathf.Min(_str.Length, 3000);
            return _str.Substring(0, cutSize);
        }
    }


    #region dialog
    /// <summary>
    /// Shows the dialog with _msg and replaces any previously stored callback, so only the handler
    /// from the latest call is invoked.
    /// </summary>
    public void ShowDialog(string _msg, OnClickDialog_Delegate _OnClick_Handler)
    {
        m_dialogRoot.SetActive(true);
        m_dialogMessageText.text = _msg;
        m_OnClickDialog_Handler = _OnClick_Handler;
    }
    public void HideDialog()
    {
        m_dialogRoot.SetActive(false);
    }
    /// <summary>
    /// Hides the dialog before invoking the callback, so a callback that opens the dialog again
    /// with ShowDialog is not immediately hidden.
    /// </summary>
    private void OnClickDialog_Yes()
    {
        m_dialogRoot.SetActive(false);
        
        if(m_OnClickDialog_Handler != null)
        {
            m_OnClickDialog_Handler(Result.Yes);
        }
    }
    private void OnClickDialog_No()
    {
        m_dialogRoot.SetActive(false);

        if(m_OnClickDialog_Handler != null)
        {
            m_OnClickDialog_Handler(Result.No);
        }
    }
    #endregion
       
    
    /// <summary>
    /// 전체 로그 정보들
    /// </summary>
    List<DebugInfo> m_dataList = new List<DebugInfo>();

    /// <summary>
    /// 필터링된 로그 정보들
    /// </summary>
    List<DebugInfo> m_filterDataList = new List<DebugInfo>();

    /// <summary>
    /// 프로파일링 정보
    /// </summary>
    List<DebugInfo> m_profilerDataList = new List<DebugInfo>();

    /// <summary>
    /// 필터 버튼들
    /// </summary>
    Dictionary<eDebugFlag, UISoulzButton> m_debugFilterButton = new Dictionary<eDebugFlag, UISoulzButton>();
    /// <summary>
    /// Label texts of the filter buttons, keyed like m_debugFilterButton; UpdateScrollData writes
    /// "Name(count)" into each.
    /// </summary>
    Dictionary<eDebugFlag, Text> m_debugFilterText = new Dictionary<eDebugFlag, Text>();

    /// <summary>
    /// 필터 플래그 비트단위로 연산
    /// </summary>
    eDebugFlag m_debugFlag = eDebugFlag.Nomal;

    /// <summary>
    /// Virtual list created in InitOnce; it asks SetCellView to fill each visible cell by index
    /// into m_filterDataList.
    /// </summary>
    SoulzScrollerController m_scroller;

    /// <summary>
    /// 지나간 갯수 파트단위로 로그파일을 생성, 
    /// 1000라인이 넘으면 m_dataList를 클리어하고 파트 증가
    /// </summary>
    int m_partedCounter = 0;

    /// <summary>
    /// 추적되고 있는 로그 라인 숫자
    /// </summary>
    int m_lineCounter = 0;

    /// <summary>
    /// 메뉴
    /// </summary>
    GameObject m_menu;

    /// <summary>
    /// 디버그 콘솔
    /// </summary>
    GameObject m_debugConsole;

    /// <summary>
    /// 디바이스 스테이터스
    /// </summary>
    GameObject m_deviceStatus;
    /// <summary>
    /// Text that receives GetDeviceStatusLog output while the DeviceStatus view is active.
    /// </summary>
    Text m_deviceStatusText;

    [SerializeField] string m_dumpDir = null;
    /// <summary>
    /// Timestamp part of the dump file name, set once by SetDumpFilename in InitOnce.
    /// </summary>
    string m_dumpFilename = null;

    GameObject m_Button_ShowMenu;
    bool m_inited = false;
    /// <summary>
    /// Reused by GetDeviceStatusLog, which clears it on each call, so that method returns a fresh
    /// string each time.
    /// </summary>
    StringBuilder m_sbDeviceStatus = new StringBuilder();
    /// <summary>
    /// Time.time of the last device status refresh; Update compares against it to throttle
    /// refreshes to about one per second.
    /// </summary>
    float m_lastUpdateTime = 0;

    /// <summary>
    /// Finds the child objects by path, wires every button, and subscribes HandleLog to
    /// Application.logMessageReceived; m_inited makes repeated calls return early, so listeners and
    /// the log subscription are added only once and the dictionaries are not filled twice, which
    /// Dictionary.Add would reject.
    /// </summary>
    public override void InitOnce()
    {
        if(m_inited)
        {
            return;
        }

        SetDumpFilename();

        //메뉴
        m_menu = transform.Find("Menu").gameObject;

        //디버그 콘솔
        m_debugConsole = transform.Find("DebugConsole").gameObject;
        GameObject ScrollerItemPrefab = transform.FindChild<Transform>("DebugConsole/Cell").gameObject;
        ScrollerItemPrefab.SetActive(false);
        GameObject scrollRect = transform.FindChild<Transform>("DebugConsole/ScrollRect").gameObject;
        m_scroller = scrollRect.AddComponent<SoulzScrollerController>();
        // The scroller starts with zero items; 300 and the cell prefab are passed to Set along
        // with SetCellView, which fills cells on demand.
        m_scroller.Set(0, 300, ScrollerItemPrefab, SetCellView);

        // From here on, every Unity log message reaches HandleLog, including those logged before
        // the panel is ever shown.
        Application.logMessageReceived += HandleLog;

        //메뉴 버튼
        UISoulzButton OnAndOffButton = transform.FindChild<UISoulzButton>("Button_ShowMenu");
        OnAndOffButton.onClick.AddListener(OnClick_Button_ShowMenu);

        UISoulzButton showDebugConsoleButton = transform.FindChild<UISoulzButton>("Menu/DebugConsole");
        showDebugConsoleButton.onClick.AddListener(OnClick_DebugConsole);

        if (Application.isEditor)
        {
            transform.Find("Button_ShowMenu").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Button_ShowMenu").gameObject.SetActive(true);
        }

        m_deviceStatus = transform.Find("DeviceStatus").gameObject;
        m_deviceStatus.SetActive(false);
        m_deviceStatusText = transform.FindChild<Text>("DeviceStatus/ScrollRect/Text");
        UISoulzButton showDeviceStatusButton = transform.FindChild<UISoulzButton>("Menu/DeviceStatus");
        showDeviceStatusButton.onClick.AddListener(OnClick_DeviceStatus);

        //튜토리얼 중지
        UISoulzButton stopTurotialButton =  transform.FindChild<UISoulzButton>("Menu/StopTutorial");
        stopTurotialButton.onClick.AddListener(OnClick_StopTutorial);

        //로그 전송
        UISoulzButton sendLogButton = transform.FindChild<UISoulzButton>("Menu/SendLog");
        sendLogButton.onClick.AddListener(OnClick_SendLog);

        //필터 
        m_debugFilterButton.Add(eDebugFlag.Nomal,     transform.FindChild<UISoulzButton>("DebugConsole/Menu/Nomal"));
        m_debugFilterButton.Add(eDebugFlag.Alive_Noti,transform.FindChild<UISoulzButton>("DebugConsole/Menu/Alive"));
        m_debugFilterButton.Add(eDebugFlag.Warning,   transform.FindChild<UISoulzButton>("DebugConsole/Menu/Warning"));
        m_debugFilterButton.Add(eDebugFlag.Error,     transform.FindChild<UISoulzButton>("DebugConsole/Menu/Error"));
        m_debugFilterButton.Add(eDebugFlag.Exception, transform.FindChild<UISoulzButton>("DebugConsole/Menu/Exception"));
        m_debugFilterButton.Add(eDebugFlag.Profiling, transform.FindChild<UISoulzButton>("DebugConsole/Menu/Profiling"));
        // Copies the key into a local before building the lambda, so each button toggles its own
        // flag.
        foreach (KeyValuePair<eDebugFlag, UISoulzButton> it in m_debugFilterButton)
        {
            eDebugFlag flag = it.Key;
            it.Value.onClick.AddListener(() => { OnClick_DebugFlag(flag); });
        }
        m_debugFilterText.Add(eDebugFlag.Nomal, transform.FindChild<Text>("DebugConsole/Menu/Nomal/Text"));
        m_debugFilterText.Add(eDebugFlag.Alive_Noti, transform.FindChild<Text>("DebugConsole/Menu/Alive/Text"));
        m_debugFilterText.Add(eDebugFlag.Warning, transform.FindChild<Text>("DebugConsole/Menu/Warning/Text"));
        m_debugFilterText.Add(eDebugFlag.Error, transform.FindChild<Text>("DebugConsole/Menu/Error/Text"));
        m_debugFilterText.Add(eDebugFlag.Exception, transform.FindChild<Text>("DebugConsole/Menu/Exception/Text"));
        m_debugFilterText.Add(eDebugFlag.Profiling, transform.FindChild<Text>("DebugConsole/Menu/Profiling/Text"));

        m_Button_ShowMenu = transform.FindChild<UISoulzButton>("Button_ShowMenu").gameObject;
        m_Button_ShowMenu.SetActive(true);

        //다이얼로그
        m_dialogRoot = transform.Find("Dialog").gameObject;

        UISoulzButton yes = transform.FindChild<UISoulzButton>("Dialog/Yes");
        yes.onClick.AddListener(OnClickDialog_Yes);

        UISoulzButton no = transform.FindChild<UISoulzButton>("Dialog/No");
        no.onClick.AddListener(OnClickDialog_No);

        m_dialogMessageText = transform.FindChild<Text>("Dialog/MessageText");
        m_dialogYesText = transform.FindChild<Text>("Dialog/Yes/Text");
        m_dialogNoText = transform.FindChild<Text>("Dialog/No/Text");

        // The dialog starts hidden and only appears through ShowDialog.
        HideDialog();

        m_inited = true;
    }

    /// <summary>
    /// Runs InitOnce before the base ShowUI, so the child references and listeners exist before the
    /// popup is shown.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();
        base.ShowUI(_params);
    }

    public override void ManagedRefresh()
    {
        
    }

    public override bool CanEscapeKeyPress()
    {
        return false;
    }

    /// <summary>
    /// Scroller callback: hides cells whose index is past the end of m_filterDataList, for example
    /// after a filter change shrinks the list, and otherwise fills the cell's "Text" child with the
    /// trimmed print string.
    /// </summary>
    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if(_Go == null)
        {
            return;
        }

        if(m_filterDataList.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }

        _Go.SetActive(true);
        _Go.transform.FindChild<Text>("Text").text = m_filterDataList[_dataIndex].GetPrintString(true);
    }

    /// <summary>
    /// Builds the timestamp Year_MM.DD_HH.mm from the local clock, with month, day, hour and minute
    /// padded to two digits by leftPad, e.g. month 3 becomes "03".
    /// </summary>
    void SetDumpFilename()
    {
        string leftPad(int _number)
        {
            return _number.ToString().PadLeft(2, '0');
        }

        System.DateTime currentDate = System.DateTime.Now;
        m_dumpFilename = string.Format("{0}_{1}.{2}_{3}.{4}",
            currentDate.Year,
            leftPad(currentDate.Month),
            leftPad(currentDate.Day),
            leftPad(currentDate.Hour),
            leftPad(currentDate.Minute));
    }

    /// <summary>
    /// Rebuilds m_filterDataList from m_dataList using the bits in m_debugFlag, and recounts every
    /// category regardless of the filter, so the button labels always show totals.
    /// </summary>
    void UpdateScrollData(bool _refreshOnly = false)
    {
        int noamlCount = 0;
        int aliveCount = 0;
        int warnCount = 0;
        int errorCount = 0;
        int exceptionCount = 0;
        int profilingCount = 0;

        m_filterDataList.Clear();
        // Loops over a snapshot copy, so any change to m_dataList during the loop cannot break the
        // enumeration.
        List<DebugInfo> copyedDataList = new List<DebugInfo>();
        copyedDataList.AddRange(m_dataList);
        foreach (var it in copyedDataList)
        {
            if(it.ToDebugFlag() == eDebugFlag.Nomal)
            {
                noamlCount += 1;
            }
            else if(it.ToDebugFlag() == eDebugFlag.Alive_Noti)
            {
                aliveCount += 1;
            }
            else if(it.ToDebugFlag() == eDebugFlag.Warning)
            {
                warnCount += 1;
            }
            else if(it.ToDebugFlag() == eDebugFlag.Error)
            {
                errorCount += 1;
            }
            else if(it.ToDebugFlag() == eDebugFlag.Exception)
            {
                exceptionCount += 1;
            }
            else if(it.ToDebugFlag() == eDebugFlag.Profiling)
            {
                profilingCount += 1;
            }

            // An entry is shown when its single category bit is set in m_debugFlag; with the
            // default flag Nomal (2), only Nomal entries pass.
            if(m_debugFlag.HasBitFlag(it.ToDebugFlag()))
            {
                m_filterDataList.Add(it);
            }
        }

        // With _refreshOnly, the visible cells are redrawn without changing the scroller's item
        // count; the count is set only when false is passed, which is the SetDebugFlagButton path.
        if(_refreshOnly == true)
        {
            m_scroller.RefreshActiveCellViews();
        }
        else
        {
            m_scroller.SetCount(m_filterDataList.Count);
        }

        m_debugFilterText[eDebugFlag.Nomal].text = Util.Format("{0}({1})", eDebugFlag.Nomal, noamlCount);
        m_debugFilterText[eDebugFlag.Alive_Noti].text = Util.Format("{0}({1})", "Alive, \nNotication", aliveCount);
        m_debugFilterText[eDebugFlag.Warning].text = Util.Format("{0}({1})", eDebugFlag.Warning, warnCount);
        m_debugFilterText[eDebugFlag.Error].text = Util.Format("{0}({1})", eDebugFlag.Error, errorCount);
        m_debugFilterText[eDebugFlag.Exception].text = Util.Format("{0}({1})", eDebugFlag.Exception, exceptionCount);
        m_debugFilterText[eDebugFlag.Profiling].text = Util.Format("{0}({1})", eDebugFlag.Profiling, profilingCount);
    }

    /// <summary>
    /// Called for every Unity log message. The new entry is inserted at index 0, so the list and
    /// the scroller show the newest line first, and the filter and counts are recomputed on every
    /// message.
    /// </summary>
    void HandleLog(string condition, string stackTrace, LogType type)
    {
        DebugInfo info = new DebugInfo();
        // Read before the overflow check below, so the entry that triggers a clear still carries
        // the old count as its index.
        info.index = m_dataList.Count;
        info.condition = condition;
        info.stackTrace = stackTrace;
        info.logType = type;

        // When the list already holds more than 1000 entries (1001 or more), it is emptied and
        // m_partedCounter advances, so later dumps go to a new part file and the previous part's
        // file is left as it was.
        if (m_dataList.Count > 1000)
        {
            ++m_partedCounter;
            m_dataList.Clear();
        }
        m_lineCounter += 1;
        m_dataList.Insert(0, info);
        UpdateScrollData(true);

        // When IsDumpLog is set, the whole current part is rewritten to disk after every message.
        if (SoulzMain.Instance.m_JenkinsParam.IsDumpLog())
        {
            CreateDebugLogFile(m_dataList);
        }
    }

    /// <summary>
    /// Writes every entry of the list untrimmed to
    /// debug_log_&lt;m_dumpFilename&gt;_parted_&lt;m_partedCounter&gt;.txt, overwriting that file
    /// each time because append is false.
    /// </summary>
    void CreateDebugLogFile(List<DebugInfo> _dataList)
    {
        string debugLogFilename = string.Format("debug_log_{0}_parted_{1}.txt", m_dumpFilename, m_partedCounter);
        string debugLogPath = PathForDocumentsFile(debugLogFilename);

        using (var sw = new StreamWriter(debugLogPath, false))
        {
            for (int i = 0; i < _dataList.Count; i++)
            {
                sw.Write(_dataList[i].GetPrintString(false));
            }
        }
    }

    #region Binder
    void OnClick_Button_ShowMenu()
    {
        m_menu.SetActive(!m_menu.activeSelf);
    }

    /// <summary>
    /// Profiler data is rebuilt each time the console button is pressed, before the view is toggled
    /// and the filter buttons and list are resynced.
    /// </summary>
    void OnClick_DebugConsole()
    {
        UpdateProfilingRuntimeMemory();

        m_debugConsole.SetActive(!m_debugConsole.activeSelf);
        SetDebugFlagButton();
    }

    /// <summary>
    /// Rebuilds the profiler list, then toggles the view; Update_DeviceStatus fills the text only
    /// if the view is now active.
    /// </summary>
    void OnClick_DeviceStatus()
    {
        UpdateProfilingRuntimeMemory();

        m_deviceStatus.SetActive(!m_deviceStatus.activeSelf);
        Update_DeviceStatus();
    }

    /// <summary>
    /// Does nothing when TutorialManager.Instance is null.
    /// </summary>
    void OnClick_StopTutorial()
    {
        if (TutorialManager.Instance != null)
        {
            TutorialManager.Instance.Stop();
        }
    }

    void OnClick_SendLog()
    {
        SendToSlack();
    }
    #endregion

    /// <summary>
    /// Sends nothing until the user answers Yes. On Yes it joins all entries of the current part
    /// untrimmed, the profiler list, and the device status into one text and passes it to
    /// Util.SlackSendFile, which reports the outcome through a system message.
    /// </summary>
    private void SendToSlack()
    {
        ShowDialog("개발팀에\n로그를 전송하시겠습니까?", (__ask_result) =>
        {
            if (__ask_result == Result.Yes)
            {
                StringBuilder sb = new StringBuilder();
                m_dataList.ForEach((it) => { sb.AppendLine(it.GetPrintString(false)); });
                sb.AppendLine(); sb.AppendLine(GetProfilerLog());
                sb.AppendLine(); sb.AppendLine(GetDeviceStatusLog());

                string filter = SystemInfo.deviceModel + "_" + SystemInfo.deviceName;
                // The placeholders are out of order on purpose: the name becomes device
                // model_device name, then the timestamp, then the version text; "hh" is the
                // 12-hour clock hour.
                string filename = Util.Format("{0}_{2}_{1}.txt", filter, GameUtil.GetVersionText(), DateTime.Now.ToString("yyyy-MM-dd_hhmmss"));
                string messageTitle = Util.Format("{0}\n{1}\n{2}", SystemInfo.deviceName, GameUtil.GetVersionText(), DateTime.Now.ToString("yyyy-MM-dd_hhmmss"));

                Util.SlackSendFile("soulz_log", messageTitle, filename, sb.ToString(),
                    (__result, __error) =>
                    {
                        if (__result)
                        {
                            UIManager.Instance.LogSystemMsg("로그전송 성공");
                        }
                        else
                        {
                            UIManager.Instance.LogSystemMsg("로그전송 실패\n" + __error);
                        }
                    });
            }

        });
    }

    /// <summary>
    /// Mobile builds write under persistentDataPath. Elsewhere the folder is the parent of dataPath
    /// plus "_log", created if missing, e.g. "/proj/Assets" gives "/proj_log".
    /// </summary>
    private string PathForDocumentsFile(string filename)
    {
        if (Application.isMobilePlatform)
        {
            return Path.Combine(Application.persistentDataPath, filename);
        }
        string path = Application.dataPath;
        path = path.Substring(0, path.LastIndexOf('/'));
        path += "_log";
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }
        return Path.Combine(path, filename);
    }

    /// <summary>
    /// Runs every frame but refreshes the device status at most about once a second;
    /// Update_DeviceStatus itself does nothing while the view is hidden.
    /// </summary>
    void Update()
    {
        float deltaTime = Time.time - m_lastUpdateTime;
        if (deltaTime >= 1.0f)
        {
            m_lastUpdateTime = Time.time;
            Update_DeviceStatus();
        }
    }

    /// <summary>
    /// DeviceStatus 업데이트
    /// </summary>

    private void Update_DeviceStatus()
    {
        // Skips the costly status build, which scans all loaded objects, whenever the view is not
        // shown.
        if (m_deviceStatus.activeSelf == false)
        {
            return;
        }

        if (m_deviceStatusText == null)
        {
            return;
        }

        m_deviceStatusText.text = GetDeviceStatusLog();
    }

    /// <summary>
    /// Collects build parameters, the gyro state on the login scene, application, cache, graphics,
    /// screen, user and memory information, plus object counts by type, and ends with the profiler
    /// list from GetProfilerLog.
    /// </summary>
    private string GetDeviceStatusLog()
    {
        StringBuilder sb = m_sbDeviceStatus;
        sb.Length = 0;

        // Read before any other section, so SoulzMain.Instance must already exist when the status
        // is built.
        var jp = SoulzMain.Instance.m_JenkinsParam;

        // Jenkins
        sb.AppendLine();
        sb.AppendLine("JenkinsParam");
        sb.AppendLine("{");
        sb.AppendLine(jp.ToDebugString());
        sb.AppendLine("}");

        // 자이로로 화면이동시 디버깅 사항들
        if(SoulzMain.GetActiveScene() == SceneName.login && GyroCamera.instance != null)
        {
            var gist = GyroCamera.instance;
            var gyro_rot = gist.GetGyroRotation();

            sb.AppendLine("Input.gyro.attitude " + Input.gyro.attitude.x + ", " + Input.gyro.attitude.y + ", " + Input.gyro.attitude.z + ", " + Input.gyro.attitude.w);
            sb.AppendLine("Input.gyro.rotationRate " + Input.gyro.rotationRate * 360.0f );
            sb.AppendLine("Input.gyro.rotationRateUnbiased " + Input.gyro.rotationRateUnbiased * 360.0f);

            float angle;
            Vector3 axis;
            Input.gyro.attitude.ToAngleAxis(out angle, out axis);
            sb.AppendLine("Input.gyro.attitude t axis " + angle + " " + axis);

            sb.AppendLine("angle " + gist.angle);
            sb.AppendLine("자이로 기준값 gyroOriginRot " + gist.gyroOriginRot.eulerAngles);
            sb.AppendLine("이전 자이로와 현재 자이로의 차이 rotDiff " + gist.rotDiff.eulerAngles);
            sb.AppendLine("이번 자이로 결정값 prevRot " + gist.prevRot.eulerAngles);
        }

        sb.AppendLine();
        sb.AppendLine(GameUtil.GetVersionText());
        sb.AppendLine("Application.unityVersion: " + Application.unityVersion);
        sb.AppendLine("SoulzBundleId: " + jp.GetSoulzBundleId(Application.platform));
        sb.AppendLine("Application.systemLanguage: " + Application.systemLanguage);
        sb.AppendLine("Application.targetFrameRate: " + Application.targetFrameRate);

        sb.AppendLine("Caching.maximumAvailableDiskSpace: " + Util.ToMbStr(Caching.maximumAvailableDiskSpace));
        sb.AppendLine("Caching.spaceFree: " + Util.ToMbStr(Caching.spaceFree));
        sb.AppendLine("Caching.compressionEnabled: " + Caching.compressionEnabled);
        sb.AppendLine();
        sb.AppendLine("SystemInfo.graphicsDeviceID: " + SystemInfo.graphicsDeviceID);
        sb.AppendLine("SystemInfo.graphicsDeviceName: " + SystemInfo.graphicsDeviceName);
        sb.AppendLine("SystemInfo.graphicsDeviceType: " + SystemInfo.graphicsDeviceType);
        sb.AppendLine("SystemInfo.graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor);
        sb.AppendLine("SystemInfo.graphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID);
        sb.AppendLine("SystemInfo.graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion);
        sb.AppendLine("SystemInfo.graphicsMemorySize: " + SystemInfo.graphicsMemorySize);
        sb.AppendLine("SystemInfo.graphicsMultiThreaded: " + SystemInfo.graphicsMultiThreaded);
        sb.AppendLine("SystemInfo.graphicsShaderLevel: " + SystemInfo.graphicsShaderLevel);
        sb.AppendLine("SystemInfo.graphicsUVStartsAtTop: " + SystemInfo.graphicsUVStartsAtTop);

        sb.AppendLine();
        sb.AppendLine("Screen Size: " + Screen.width + " X " + Screen.height);
        sb.AppendLine();
        if (SoulzData.mainData != null && SoulzData.mainData.t_user != null)
        {
            sb.AppendLine("");
            sb.AppendLine("SoulzData.mainData.t_user.nick: " + SoulzData.mainData.t_user.nick);
            sb.AppendLine("SoulzData.mainData.t_user.tag: " + SoulzData.mainData.t_user.tag);
        }
        sb.AppendLine();
        sb.AppendLine("SoulzData.hiveData: ");
        sb.AppendLine(SoulzData.hiveData.ToDebugString());

        sb.AppendLine();
        sb.AppendLine();
        sb.AppendLine("Profiler.GetTotalAllocatedMemory: " + Util.ToMbStr(ProfilerEx.GetTotalAllocatedMemoryLong()));
        sb.AppendLine("Profiler.usedHeapSize: " + Util.ToMbStr(ProfilerEx.usedHeapSizeLong));
        sb.AppendLine("Profiler.GetMonoHeapSize: " + Util.ToMbStr(ProfilerEx.GetMonoHeapSizeLong()));
        sb.AppendLine("Profiler.GetMonoUsedSize: " + Util.ToMbStr(ProfilerEx.GetMonoUsedSizeLong()));

        if (AssetBundleManager.Instance != null)
            sb.AppendLine("Profiler.GetRuntimeLoadedAssetCount: " + AssetBundleManager.Instance.GetLoadedAssetCount());

        // Each call walks every loaded object of the given type, so this section gets more
        // expensive as more assets are loaded.
        sb.AppendLine("All " + Resources.FindObjectsOfTypeAll<UnityEngine.Object>().Length);
        sb.AppendLine("Textures " + Resources.FindObjectsOfTypeAll<Texture>().Length);
        sb.AppendLine("AudioClips " + Resources.FindObjectsOfTypeAll<AudioClip>().Length);
        sb.AppendLine("Meshes " + Resources.FindObjectsOfTypeAll<Mesh>().Length);
        sb.AppendLine("Materials " + Resources.FindObjectsOfTypeAll<Material>().Length);
        sb.AppendLine("GameObjects " + Resources.FindObjectsOfTypeAll<GameObject>().Length);

        sb.AppendLine(GetProfilerLog());

        return sb.ToString();
    }

    /// <summary>
    /// Joins the stored line of each profiler entry, which is kept in stackTrace, and appends the
    /// sum of their MB sizes; it returns only the total line if the list has not been built yet.
    /// </summary>
    private string GetProfilerLog()
    {
        StringBuilder sb = new StringBuilder();
        sb.Length = 0;
        float totalRuntimeMemoryToMb = 0;
        m_profilerDataList.ForEach((it) => { sb.AppendLine(it.stackTrace); totalRuntimeMemoryToMb += it.runtimeMemorySizeToMb; });
        sb.AppendLine("totalRuntimeMemory: " + totalRuntimeMemoryToMb);
        return sb.ToString();
    }

    /// <summary>
    /// Lists every loaded object whose runtime size reaches at least 1 MB, sorted from largest to
    /// smallest; the entries go only to m_profilerDataList, never to m_dataList, so they do not
    /// appear in the console list or its Profiling count.
    /// </summary>
    void UpdateProfilingRuntimeMemory()
    {
        m_profilerDataList.Clear();

        List<UnityEngine.Object> list = new List<UnityEngine.Object>(Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)));
        StringBuilder sb = new StringBuilder();
        foreach (var it in list)
        {
            long itSize = ProfilerEx.GetRuntimeMemorySizeLong(it);
            // Integer division runs before the float conversion, so sizes round down to whole MB:
            // 1.5 MB becomes 1 and is kept, while 0.9 MB becomes 0 and is skipped.
            float itSize_toMb = (itSize / 1024 / 1024);
            if (itSize_toMb < 1)
            {
                continue;
            }

            sb.Length = 0;
            sb.AppendFormat("{0} ( {1} ), using: {2}\n", it.ToString(), it.GetInstanceID(), Util.ToMbStr(itSize));

            DebugInfo info = new DebugInfo();
            info.index = m_dataList.Count;
            info.condition = "Profiling";
            info.stackTrace = sb.ToString();
            info.logType = LogType.Log;
            info.runtimeMemorySizeToMb = itSize_toMb;
            m_profilerDataList.Add(info);
        }

        // Sorts in descending order of MB, so the largest objects come first in GetProfilerLog.
        m_profilerDataList.Sort((a, b) =>
        {
            if (a.runtimeMemorySizeToMb < b.runtimeMemorySizeToMb) return 1;
            else if (a.runtimeMemorySizeToMb > b.runtimeMemorySizeToMb) return -1;
            return 0;
        });
    }

    #region debug Filter
    /// <summary>
    /// Toggles one category bit. If it is clear it is set, otherwise XOR clears it, e.g. from Nomal
    /// (2), clicking Warning gives 10 and clicking Nomal then gives 8; the buttons and list are
    /// then resynced.
    /// </summary>
    void OnClick_DebugFlag(eDebugFlag _flag)
    {
        if(m_debugFlag.HasBitFlag(_flag) == false)
        {
            m_debugFlag |= _flag;
        }
        else
        {
            m_debugFlag ^= _flag;
        }

        

        SetDebugFlagButton();
    }

    /// <summary>
    /// Sets each filter button's selected state from m_debugFlag, then rebuilds the filtered list
    /// and resets the scroller count.
    /// </summary>
    void SetDebugFlagButton()
    {
        foreach(var it in m_debugFilterButton)
        {
            it.Value.SetSelect(m_debugFlag.HasBitFlag(it.Key));
        }

        UpdateScrollData();
    }
    #endregion
}
