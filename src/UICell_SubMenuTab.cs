/*
 * A chapter tab in the help panel's tab list. It works like the category tab, but it has no icon
 * and takes its title from the chapter string ID. A click passes its row to the owner's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TBL.GuideTable;
public class UICell_SubMenuTab : MonoBehaviour
{
    private Guide m_data;
    private Text m_title;
    private UISoulzButton m_button;

    public System.Action<Guide> m_OnClickEvent;

    private bool m_inited = false;

    public void InitOnce()
    {
        if (m_inited)
            return;

        m_title = transform.FindChild<Text>("Text");

        m_button = transform.FindChild<UISoulzButton>("btn_area");
        m_button.onClick.AddListener(OnClick);

        m_inited = true;
    }

    public void SetData(Guide _data)
    {
        InitOnce();

        m_data = _data;
        m_title.text = TableUtil.GetGuideString(m_data.ChaterStringID);
    }

    public void SetSelected(bool _selected)
    {
        // The flag is inverted, as on the category tab. m_button exists only after InitOnce, so
        // this needs a prior SetData.
        m_button.SetLayoutActive(!_selected);
    }

    private void OnClick()
    {
        if (m_OnClickEvent != null)
            m_OnClickEvent(m_data);
    }
}
