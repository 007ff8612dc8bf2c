/*
 * A category tab in the help panel's scrolling tab list. SetData caches the children and shows the
 * guide row's category title and icon. SetSelected sets the button's layout state. A click passes
 * the row to the callback the owner assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TBL.GuideTable;
public class UICell_MainMenuTab : MonoBehaviour
{
    private Guide m_data;
    private Image m_Icon;
    private Text m_title;
    private UISoulzButton m_button;

    public System.Action<Guide> m_OnClickEvent;

    private bool m_inited = false;

    public void InitOnce()
    {
        if (m_inited)
            return;

        m_title = transform.FindChild<Text>("Text");
        m_Icon = transform.FindChild<Image>("logo");

        m_button = transform.FindChild<UISoulzButton>("btn_area");
        m_button.onClick.AddListener(OnClick);

        m_inited = true;
    }

    public void SetData(Guide _data)
    {
        InitOnce();

        m_data = _data;
        m_title.text = TableUtil.GetGuideString(m_data.CategoryStringID);
        m_Icon.sprite = AssetBundleManager.Instance.GetSpriteFromString(m_data.IconAtlasPath, m_data.CategoryIconPath);
    }

    public void SetSelected(bool _selected)
    {
        // The flag is inverted: a selected tab gets SetLayoutActive(false). m_button is only set
        // in InitOnce, so SetData must have run first.
        m_button.SetLayoutActive(!_selected);
    }

    private void OnClick()
    {
        if(m_OnClickEvent != null)
            m_OnClickEvent(m_data);
    }
}
