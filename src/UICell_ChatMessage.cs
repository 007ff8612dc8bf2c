/*
 * Shows one chat line with its sender, text and time. When the btnArea child has a UISoulzButton,
 * a click passes the stored uid to the callback supplied by the caller. InitOnce wires the button
 * a single time, while SetData replaces the uid and callback on every call, so a reused cell
 * always reports its latest sender.
 */
using UnityEngine;

public class UICell_ChatMessage : MonoBehaviour
{
    private UnityEngine.UI.Text m_name;
    private UnityEngine.UI.Text m_message;
    private UnityEngine.UI.Text m_time;
    private uint m_uid;
    private System.Action<uint> m_OnCkickUserInfo;

    private bool is_inited;
    public virtual void InitOnce()
    {
        if (is_inited)
            return;
        m_name = transform.FindChild<UnityEngine.UI.Text>("UserID");
        m_message = transform.FindChild<UnityEngine.UI.Text>("Message");
        m_time = transform.FindChild<UnityEngine.UI.Text>("Time");
        var btn = transform.Find("btnArea");
        if (btn != null)
        {
            var soulzBtn = btn.GetComponent<UISoulzButton>();
            if (soulzBtn != null)
            {
                // The listener is added once; it reads m_uid and m_OnCkickUserInfo at click time
                // rather than capturing them.
                soulzBtn.onClick.AddListener(OnClick_UserInfo);
            }
        }
        is_inited = true;
    }

    public void SetData(string _name, string _message, string _time, uint _uid, System.Action<uint> _OnCkickUserInfo)
    {
        InitOnce();
        m_name.text = _name;
        m_message.text = _message;
        m_time.text = _time;
        m_uid = _uid;
        m_OnCkickUserInfo = _OnCkickUserInfo;
    }

    private void OnClick_UserInfo()
    {
        // With no callback supplied, a click does nothing.
        if (m_OnCkickUserInfo != null)
            m_OnCkickUserInfo(m_uid);
    }
}
