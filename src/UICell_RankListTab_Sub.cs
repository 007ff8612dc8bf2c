/*
 * Sub tab button bound to a Net.RankName. It reports that value on click and exposes its button
 * through GetRootButtonArea.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;


public class UICell_RankListTab_Sub : MonoBehaviour
{
    Text m_text;
    UISoulzButton m_button;

    public Action<Net.RankName> m_OnClickEvent;

    bool m_inited = false;

    /// <summary>
    /// Defaults to none, so a click before SetData reports none.
    /// </summary>
    Net.RankName m_data = Net.RankName.none;
    public void InitOnce()
    {
        if (m_inited) return;

        m_text = this.transform.FindChild<Text>("Text");
        m_button = this.transform.FindChild<UISoulzButton>("btn_area");
        m_button.onClick.AddListener(OnClick);

        m_inited = true;
    }

    public void SetData(Net.RankName _data)
    {
        InitOnce();

        m_data = _data;

        // Only none gets a label here; any other value keeps whatever text the prefab or an
        // earlier call left.
        if (_data == Net.RankName.none)
        {
            m_text.text = TableUtil.GetString(1000013435);
        }
    }

    public void SetSelected(bool _selected)
    {
        // Inverted like the main tab: selected means the button layout is off.
        m_button.SetLayoutActive(!_selected);
    }

    void OnClick()
    {
        if (m_OnClickEvent != null)
        {
            m_OnClickEvent(m_data);
        }
    }

    public UISoulzButton GetRootButtonArea()
    {
        return m_button;
    }

}
