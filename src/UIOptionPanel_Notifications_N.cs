/*
 * Builds a notification options panel from four on/off button pairs and keeps those pairs, the
 * local preferences and the remote push setting in step. ShowUI calls InitOnce to find the buttons
 * and wire their clicks, loads the stored states, and fills the notice and night rows once
 * GetRemotePush calls back. Each click handler updates pairs through the nested TOGGLE_BTN, which
 * holds the only copy of each on/off state, then calls Save to write those states back out. The
 * master and night handlers ping the server first and change nothing if the ping fails.
 */
using System;
using TBL;
using TBL.DataTable;
using TBL.StringTable;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIOptionPanel_Notifications_N : UIBase
{
    GameObject m_all_Root;

    GameObject m_useNight_Root;

    TOGGLE_BTN m_btnAll;
    TOGGLE_BTN m_btnGame;
    TOGGLE_BTN m_btnNotice;
    TOGGLE_BTN m_btnNight;

    bool isInited = false;
    /// <summary>
    /// Guarded by isInited so the click listeners are attached once; running it again would add
    /// every delegate a second time and each click would fire twice.
    /// </summary>
    public override void InitOnce()
    {
        if (isInited) return;

        UISoulzButton on = null;
        UISoulzButton off = null;

        // The All row's root is kept so ShowUI can hide the whole row off Android.
        m_all_Root = transform.FindChild<Transform>(Util_String.Concat("MenuGrid", "/", "All")).gameObject;
        on = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "All", "/", "On", "/", "btnOn"));
        off = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "All", "/", "Off", "/", "btnOff"));
        on.onClick.AddListener(delegate () { OnClick_All(true); });
        off.onClick.AddListener(delegate () { OnClick_All(false); });
        m_btnAll = TOGGLE_BTN.Create(on, off);

        on = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "Game", "/", "On", "/", "btnOn"));
        off = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "Game", "/", "Off", "/", "btnOff"));
        on.onClick.AddListener(delegate () { OnClick_Game(true); });
        off.onClick.AddListener(delegate () { OnClick_Game(false); });
        m_btnGame = TOGGLE_BTN.Create(on, off);

        on = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "Hive", "/", "On", "/", "btnOn"));
        off = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "Hive", "/", "Off", "/", "btnOff"));
        on.onClick.AddListener(delegate () { OnClick_Notice(true); });
        off.onClick.AddListener(delegate () { OnClick_Notice(false); });
        m_btnNotice = TOGGLE_BTN.Create(on, off);

        // The Night row's root is kept so ShowUI can hide it while remote settings load and for
        // non-Korean languages.
        m_useNight_Root = transform.FindChild<Transform>(Util_String.Concat("MenuGrid", "/", "Night")).gameObject;
        on = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "Night", "/", "On", "/", "btnOn"));
        off = transform.FindChild<UISoulzButton>(Util_String.Concat("MenuGrid", "/", "Night", "/", "Off", "/", "btnOff"));
        on.onClick.AddListener(delegate () { OnClick_Night(true); });
        off.onClick.AddListener(delegate () { OnClick_Night(false); });
        m_btnNight = TOGGLE_BTN.Create(on, off);

        isInited = true;
    }


    /// <summary>
    /// Master switch. After a successful ping it copies the choice to the game and notice pairs,
    /// turns night off, and enables or disables the three child rows to match. On a failed ping it
    /// only shows the network popup, leaving every state unchanged.
    /// </summary>
    void OnClick_All(bool _on)
    {
        Net.Instance.SendPingToSoulzServer((__success) =>
        {
            if (!__success)
            {
                UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
                return;
            }

            m_btnAll.Set(_on);
            m_btnGame.Set(_on);
            m_btnNotice.Set(_on);
            m_btnNight.Set(false);

            m_btnGame.SetEnable(_on);
            m_btnNotice.SetEnable(_on);
            m_btnNight.SetEnable(_on);

            // The dated log line is written only when the stored language option is Korean; the
            // string table entry is chosen by _on and gets today's date as yyyy.MM.dd.
            if (PlayerPrefsManager.Option.GetLanguage() == SystemLanguage.Korean)
            {
                string log;
                string now = string.Format("{0:yyyy.MM.dd}", DateTime.Now); ;
                if (_on)
                    log = Util_String.Format(TableUtil.GetString(1000014352), now);
                else
                    log = Util_String.Format(TableUtil.GetString(1000014353), now);

                UIManager.Instance.LogSystemMsg(log);
            }

            Save();
        });
    }

    /// <summary>
    /// Applies at once without a ping; Save then copies the new state into preferences and the
    /// notification manager flag.
    /// </summary>
    void OnClick_Game(bool _on)
    {
        m_btnGame.Set(_on);
        Save();
    }

    /// <summary>
    /// Also applied without a ping. Turning notice off forces night off and locks the night row,
    /// matching SaveHivePushSetting, which only sends night while notice is sent as on.
    /// </summary>
    void OnClick_Notice(bool _on)
    {
        m_btnNotice.Set(_on);
        if (!_on)
            m_btnNight.Set(false);

        m_btnNight.SetEnable(_on);

        if (PlayerPrefsManager.Option.GetLanguage() == SystemLanguage.Korean)
        {
            string log;
            string now = string.Format("{0:yyyy.MM.dd}", DateTime.Now); ;
            if (_on)
                log = Util_String.Format(TableUtil.GetString(1000014352), now);
            else
                log = Util_String.Format(TableUtil.GetString(1000014353), now);

            UIManager.Instance.LogSystemMsg(log);
        }

        Save();
    }

    /// <summary>
    /// Pings first like OnClick_All and leaves night unchanged on failure; its log uses a different
    /// pair of string table entries.
    /// </summary>
    void OnClick_Night(bool _on)
    {
        Net.Instance.SendPingToSoulzServer((__success) =>
        {
            if (!__success)
            {
                UIPopUp_NetworkUnstable.ShowUIHelper(TableUtil.GetString(eStringID.NETWORK_UNSTABLE) + " 00010");
                return;
            }

            m_btnNight.Set(_on);

            if (PlayerPrefsManager.Option.GetLanguage() == SystemLanguage.Korean)
            {
                string log;
                string now = string.Format("{0:yyyy.MM.dd}", DateTime.Now); ;
                if (_on)
                    log = Util_String.Format(TableUtil.GetString(1000014354), now);
                else
                    log = Util_String.Format(TableUtil.GetString(1000014355), now);

                UIManager.Instance.LogSystemMsg(log);
            }

            Save();
        });
    }

    /// <summary>
    /// Reads the current pair states instead of taking arguments, so callers must update the pairs
    /// before calling it.
    /// </summary>
    void Save()
    {
        PlayerPrefsManager.Option.SetNotification_All(m_btnAll.IsActiveNotify());
        PlayerPrefsManager.Option.SetNotification_Game(m_btnGame.IsActiveNotify());

        // Only the game pair feeds this shared flag; the All pair is saved separately and is not
        // combined with it here.
        SoulzNotificationManager.s_noti_Option = m_btnGame.IsActiveNotify();

        SaveHivePushSetting();
    }

    /// <summary>
    /// On Android notice push requires the All pair to be on; elsewhere All counts as on. Night
    /// requires notice. Example: Android, All off, notice on, night on gives isNoti false and
    /// isNight false.
    /// </summary>
    void SaveHivePushSetting()
    {
        bool isActiveNoti = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            isActiveNoti = m_btnAll.IsActiveNotify();
        }
        else
        {
            isActiveNoti = true;
        }

        bool isNoti = (isActiveNoti && m_btnNotice.IsActiveNotify());
        bool isNight = (isNoti && m_btnNight.IsActiveNotify());
        NewHiveManager.Instance.SetRemotePush(isNoti, isNight, () =>
        {
        });
    }

    /// <summary>
    /// Off Android the All row is hidden and all is fixed to true, so game and notice follow only
    /// their own stored values.
    /// </summary>
    public override void ShowUI(params object[] _params)
    {
        InitOnce();

        bool all = true;
        if (Application.platform == RuntimePlatform.Android)
        {
            all = PlayerPrefsManager.Option.GetNotification_All();
            m_all_Root.SetActive(true);
        }
        else
        {
            all = true;
            m_all_Root.SetActive(false);
        }

        m_btnAll.Set(all);
        m_btnGame.Set(PlayerPrefsManager.Option.GetNotification_Game());
        m_btnGame.SetEnable(all);

        transform.Find("MenuGrid/Game").gameObject.SetActive(true);
        transform.Find("MenuGrid/Hive").gameObject.SetActive(true);
        // Night stays hidden until the remote push data arrives; the panel itself is activated
        // inside the callback.
        m_useNight_Root.SetActive(false);
        NewHiveManager.Instance.GetRemotePush((__success) =>
        {
            gameObject.SetActive(true);
            // The stored remote push agreement is read whatever __success is, and both rows are
            // forced off while All is off. Example: all true, notice agreed, night not agreed
            // gives notice on and night off but enabled.
            bool noti = SoulzData.hiveData.remotePush.isAgreeNotice;
            m_btnNotice.Set(all && noti);
            m_btnNotice.SetEnable(all);

            bool b_useNight = PlayerPrefsManager.Option.GetLanguage() == SystemLanguage.Korean;
            m_useNight_Root.SetActive(b_useNight);

            m_btnNight.Set((SoulzData.hiveData.remotePush.isAgreeNight) && all && noti);
            m_btnNight.SetEnable(all && noti);
        });
    }





    /// <summary>
    /// Pairs an on button and an off button with one stored bool; that bool, not the buttons, is
    /// what IsActiveNotify returns and Save persists.
    /// </summary>
    class TOGGLE_BTN
    {
        UISoulzButton on;
        UISoulzButton off;
        bool m_on;

        private TOGGLE_BTN() { }

        public static TOGGLE_BTN Create(UISoulzButton _on, UISoulzButton _off)
        {
            TOGGLE_BTN newObj = new TOGGLE_BTN();
            newObj.on = _on;
            newObj.off = _off;

            return newObj;
        }

        /// <summary>
        /// Stores the state, then gives the button that matches it the inactive layout and the
        /// other button the active one.
        /// </summary>
        public void Set(bool _on)
        {
            m_on = _on;
            if (m_on)
            {
                on.SetLayoutActive(false);
                off.SetLayoutActive(true);
            }
            else
            {
                on.SetLayoutActive(true);
                off.SetLayoutActive(false);
            }
        }

        /// <summary>
        /// Disabling resets both buttons to the normal layout and turns off their components
        /// without touching m_on, so enabling later restores the stored state's layouts through
        /// Set.
        /// </summary>
        public void SetEnable(bool _on)
        {
            if (_on)
                Set(m_on);
            else
            {
                on.SetLayoutNormal();
                off.SetLayoutNormal();

                on.enabled = false;
                off.enabled = false;
            }
        }

        public bool IsActiveNotify()
        {
            return m_on;
        }
    }
}
