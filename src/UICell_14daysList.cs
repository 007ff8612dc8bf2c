/*
 * Fills one row of a day-by-day reward list. SetData caches the child UI references through
 * InitOnce, stores the row's day number, and writes the title plus two reward icons with their
 * counts. SetDay then shows the Completed or Today marker by comparing a given day with that
 * stored number, so it only gives a meaningful result after SetData has run.
 */
using UnityEngine;

public class UICell_14daysList : MonoBehaviour
{
    private UnityEngine.UI.Text m_title;
    private UnityEngine.UI.Image m_icon_1;
    private UnityEngine.UI.Text m_count_1;
    private UnityEngine.UI.Image m_icon_2;
    private UnityEngine.UI.Text m_count_2;
    /// <summary>
    /// Stays 0 until SetData runs, so SetDay on a fresh cell compares against day 0.
    /// </summary>
    private int m_dayNo;
    private GameObject m_Completed;
    private GameObject m_Today;

    private bool is_inited;
    public virtual void InitOnce()
    {
        if (is_inited)
            return;
        m_title = transform.FindChild<UnityEngine.UI.Text>("Title_text");
        m_icon_1 = transform.FindChild<UnityEngine.UI.Image>("Goods/Reward_icon01");
        m_count_1 = transform.FindChild<UnityEngine.UI.Text>("Goods/Reward_icon01/Reward_num01");

        m_icon_2 = transform.FindChild<UnityEngine.UI.Image>("Goods/Reward_icon02");
        m_count_2 = transform.FindChild<UnityEngine.UI.Text>("Goods/Reward_icon02/Reward_num02");
        // The Completed and Today children are optional. The fields stay null when a child is
        // missing, which is why SetDay checks each one before toggling it.
        if (transform.Find("Completed") != null)
            m_Completed = transform.Find("Completed").gameObject;
        if (transform.Find("Today") != null)
            m_Today = transform.Find("Today").gameObject;
        is_inited = true;
    }
    public void SetData(int _dayNo, int _item_1, int _count_1, int _item_2, int _count_2)
    {
        InitOnce();
        m_dayNo = _dayNo;
        // For a day number of 0 or below, the title text is left as it was in the prefab.
        if (m_dayNo > 0)
             m_title.text = string.Format(TableUtil.GetString(1100005011), m_dayNo);

        var _data = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(_item_1);
        m_icon_1.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, _data.Icon);
        // Items 4001 and 4002 are formatted with UIUtil.ToPriceString. Every other item gets an
        // "X" prefix, so a count of 5 shows as "X5".
        if (_item_1 == 4001 || _item_1 == 4002)
            m_count_1.text = UIUtil.ToPriceString(_count_1);
        else
            m_count_1.text = "X" + _count_1.ToString();

        _data = TBL.Container<TBL.DataTable.SkillAndItemManager, TBL.DataTable.SkillAndItem, int>.GetData(_item_2);
        m_icon_2.sprite = AssetBundleManager.Instance.GetSprite(AtlasType.Item_Icon, _data.Icon);
        if (_item_2 == 4001 || _item_2 == 4002)
            m_count_2.text = UIUtil.ToPriceString(_count_2);
        else
            m_count_2.text = "X" + _count_2.ToString();
    }
    public void SetDay(int _day)
    {
        // Days before this row's day show no marker, the equal day shows Today, and later days
        // show Completed. For example, a row for day 3 shows Today when given 3 and Completed when
        // given 5.
        if (_day < m_dayNo)
        {
            if(m_Completed != null)
                m_Completed.SetActive(false);
            if(m_Today != null)
                m_Today.SetActive(false);
        }
        else if (_day == m_dayNo)
        {
            if (m_Completed != null)
                m_Completed.SetActive(false);
            if (m_Today != null)
                m_Today.SetActive(true);
        }
        else
        {
            if (m_Completed != null)
                m_Completed.SetActive(true);
            if (m_Today != null)
                m_Today.SetActive(false);
        }
    }
}
