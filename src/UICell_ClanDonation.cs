/*
 * Displays one donation row and forwards plus and minus presses to callbacks set by the owning
 * card cell, which changes m_data.m_donationCount and redraws the rows. The buttons check the
 * bounds before forwarding: plus is ignored once the count reaches m_maxCount, and minus is
 * ignored at zero. UpdateView chooses the title and icon source from the row's donation type and
 * shows the plus or minus button only when it can apply.
 */
using UnityEngine;

public class UICell_ClanDonation : MonoBehaviour
{
    /// <summary>
    /// Shared with the owning cell's list, so count changes made there are visible here after a
    /// redraw.
    /// </summary>
    public ClanCardDonationData m_data;
    public System.Action<ClanCardDonationData> m_PlusEvent;
    public System.Action<ClanCardDonationData> m_MinusEvent;

    UISoulzButton m_PlusButton;
    UISoulzButton m_MinusButton;

    UnityEngine.UI.Text m_title;
    UnityEngine.UI.Image m_icon;
    UnityEngine.UI.Text m_maxCount;
    UnityEngine.UI.Text m_donationCount;
    UnityEngine.UI.Text m_expEach;

    bool is_inited;
    public UICell_ClanDonation() { }
    public void InitOnce()
    {
        if (is_inited)
            return;
        m_title = transform.FindChild<UnityEngine.UI.Text>("Title_text");
        m_icon = transform.FindChild<UnityEngine.UI.Image>("icon");
        m_maxCount = transform.FindChild<UnityEngine.UI.Text>("AvailCount_num");
        m_donationCount = transform.FindChild<UnityEngine.UI.Text>("Count/Count_num");
        m_expEach = transform.FindChild<UnityEngine.UI.Text>("ExpEach_text");

        m_PlusButton = transform.FindChild<UISoulzButton>("Count/btn_Plus_Area");
        m_MinusButton = transform.FindChild<UISoulzButton>("Count/btn_Minus_Area");
        m_PlusButton.onClick.AddListener(OnClick_Plus);
        m_MinusButton.onClick.AddListener(OnClick_Minus);

        is_inited = true;
    }
    /// <summary>
    /// With a count of 5 and a max of 5, the next count would be 6, which is over 5, so the press
    /// is ignored.
    /// </summary>
    void OnClick_Plus()
    {
        if (m_data.m_donationCount + 1 > m_data.m_maxCount)
            return;
        if (m_PlusEvent != null)
            m_PlusEvent(m_data);
    }
    void OnClick_Minus()
    {
        // A count already at 0 would go to -1, so the press is ignored.
        if (m_data.m_donationCount - 1 <0)
            return;
        if (m_MinusEvent != null)
        {
            m_MinusEvent(m_data);
        }
    }
    public void SetData(ClanCardDonationData _data)
    {
        m_data = _data;
        UpdateView();
    }
    /// <summary>
    /// UpdateView calls InitOnce itself, so SetData works on a row that was never initialised. With
    /// no data set it returns before touching the UI.
    /// </summary>
    public void UpdateView()
    {
        if (m_data == null)
            return;
        InitOnce();
        // Time and essence rows use the table's StringPath and IconPath. Item and skill rows use
        // m_subTid for both the name and the item icon. Soul rows use the card name from m_subTid
        // with the table icon.
        switch ((ClanCardDonationData.eType)m_data.m_tbl.ID)
        {
            case ClanCardDonationData.eType.TimeDonation:
                {
                    m_title.text = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(m_data.m_tbl.StringPath).Name;
                    m_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, m_data.m_tbl.IconPath);
                }
                break;
            case ClanCardDonationData.eType.EssenceDonation:
                {
                    m_title.text = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(m_data.m_tbl.StringPath).Name;
                    m_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, m_data.m_tbl.IconPath);
                }
                break;
            case ClanCardDonationData.eType.ItemDonation:
                {
                    m_title.text = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(m_data.m_subTid).Name;
                    m_icon.sprite = GameUtil.GetItemIcon(TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(m_data.m_subTid));
                }
                break;
            case ClanCardDonationData.eType.SkillDonation:
                {
                    m_title.text = TBL.Container<TBL.StringTable.SkillAndItemManager, TBL.StringTable.SkillAndItem, int>.GetData(m_data.m_subTid).Name;
                    m_icon.sprite = GameUtil.GetItemIcon(TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(m_data.m_subTid));
                }
                break;
            case ClanCardDonationData.eType.SoulDonation:
                {
                    m_title.text = TBL.Container<TBL.StringTable.CardManager, TBL.StringTable.Card, int>.GetData(m_data.m_subTid).Name;
                    m_icon.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.General_Icon, m_data.m_tbl.IconPath);
                }
                break;
        }
        // For example, a max count of 3 shows as "X3".
        m_maxCount.text = "X" + m_data.m_maxCount;
        m_donationCount.text = m_data.m_donationCount.ToString();
        m_expEach.text = string.Format(TableUtil.GetString(1100004122), m_data.m_tbl.ExpValue);

        // For example, with a count of 0 and a max of 3, only plus is shown; with a count of 3 and
        // a max of 3, only minus is shown.
        m_PlusButton.SetLayoutActive(m_data.m_donationCount < m_data.m_maxCount);
        m_MinusButton.SetLayoutActive(m_data.m_donationCount > 0);
    }
}
