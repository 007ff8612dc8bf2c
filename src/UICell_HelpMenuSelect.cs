/*
 * A tile for one guide category. SetData caches the child references, stores the guide row, and
 * sets the title from the category string ID and the icon from the atlas path and icon name.
 * RefrashUI applies the same text and sprite again for the stored row. A click passes the row to
 * the callback the owner assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TBL.GuideTable;

public class UICell_HelpMenuSelect : MonoBehaviour
{
    private Guide m_data;
    private Image m_Icon;
    private Text m_title;

    /// <summary>
    /// Assigned by the owner; while it is null, clicks are ignored.
    /// </summary>
    public System.Action<Guide> m_OnClickEvent;

    private bool m_inited = false;

    public void InitOnce()
    {
        if (m_inited)
            return;

        m_title = transform.FindChild<Text>("Title_Text");
        m_Icon = transform.FindChild<Image>("Icon");

        transform.FindChild<UISoulzButton>("btnArea").onClick.AddListener(OnClick);

        m_inited = true;
    }

    public void SetData(Guide _data)
    {
        InitOnce();

        m_data = _data;
        m_title.text = TableUtil.GetGuideString(m_data.CategoryStringID);
        m_Icon.sprite = AssetBundleManager.Instance.GetSpriteFromString(m_data.IconAtlasPath, m_data.CategoryIconPath);
    }

    public void RefrashUI()
    {
        // Before InitOnce the text and image references are null, and before SetData there is no
        // row, so both cases return without doing anything.
        if (m_inited == false)
            return;

        if (m_data == null)
            return;

        m_title.text = TableUtil.GetGuideString(m_data.CategoryStringID);
        m_Icon.sprite = AssetBundleManager.Instance.GetSpriteFromString(m_data.IconAtlasPath, m_data.CategoryIconPath);

    }


    private void OnClick()
    {
        if(m_OnClickEvent != null)
            m_OnClickEvent(m_data);
    }
}
