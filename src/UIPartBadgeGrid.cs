/*
 * Shows shop badges over an item. The base grid turns on the New, Hot and Recommend markers whose
 * enum values appear in a BadgeData id list. The _Info subclass adds a purchase-count label and a
 * countdown driven by a RemainTimeListener. Both classes initialise lazily through a virtual
 * InitOnce that SetData calls first, so the subclass's extra children are found even when only the
 * base SetData runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using UnityEngine.UI;

public class UIPartBadgeGrid : MonoBehaviour
{
    /// <summary>
    /// These values are compared as ints against badge_id_list, so they must equal the ids found
    /// there.
    /// </summary>
    public enum eBadge
    {
        New = 1,
        Hot = 2,
        Recommend = 3,
    }

    private bool m_inited = false;
    Dictionary<eBadge, GameObject> m_badges = new Dictionary<eBadge, GameObject>();
    public virtual void InitOnce()
    {
        if (m_inited)
            return;

        m_badges.Add(eBadge.New, transform.Find("New").gameObject);
        m_badges.Add(eBadge.Hot, transform.Find("Hot").gameObject);
        m_badges.Add(eBadge.Recommend, transform.Find("Recommend").gameObject);

        foreach (var badge in m_badges)
            badge.Value.SetActive(false);

        m_inited = true;
    }

    /// <summary>
    /// Each badge is on only if its id is in the list, and null data hides them all. For example,
    /// the list [1, 3] shows New and Recommend and hides Hot.
    /// </summary>
    public void SetData(Net.BadgeData _data)
    {
        InitOnce();

        foreach (var badge in m_badges)
        {
            if (_data != null
                && _data.badge_id_list.Contains((int)badge.Key) == true)
            {
                badge.Value.SetActive(true);
            }
            else
            {
                badge.Value.SetActive(false);
            }
        }
    }
}

public class UIPartBadgeGrid_Info: UIPartBadgeGrid
{

    GameObject m_Season;
    Text m_Season_text;

    GameObject m_Count;
    Text m_Count_text;

    GameObject m_Discount;
    Text m_Discount_text;

    RemainTimeListener m_TimeListener;
	
    /// <summary>
    /// This flag is separate from the base class's private flag, so each InitOnce guards its own
    /// setup and base.InitOnce still runs once.
    /// </summary>
    private bool m_inited = false;
	public override void InitOnce()
    {
        if (m_inited)
            return;

        base.InitOnce();

        m_TimeListener = gameObject.AddComponent<RemainTimeListener>();
        m_Season = transform.Find("Season").gameObject;
        m_Season_text = transform.FindChild<Text>("Season/Time_Text");
        m_Season.SetActive(false);

        m_Count = transform.Find("Count").gameObject;
        m_Count_text = transform.FindChild<Text>("Count/Option_Text");
        m_Count.SetActive(false);

        m_Discount = transform.Find("Discount_flag").gameObject;
        m_Discount_text = transform.FindChild<Text>("Discount_flag/Discount_num");
        m_Discount.SetActive(false);

        m_inited = true;
    }

    public void SetData( Net.BadgeData _data, Net.SoulShopItemBase _shopData)
    {
        InitOnce();

        SetData(_data);

        if (_shopData == null)
        {
            m_Count.SetActive(false);
            m_Season.SetActive(false);
            return;
        }

        // A count of -1 hides every badge and both labels, overriding the _data passed in.
        if (_shopData.count == -1)
        {
            SetData(null);

            m_Count.SetActive(false);
            m_Season.SetActive(false);

            return;
        }

        // A count above 0 shows the count label; a count of 0 hides it.
        if (_shopData.count > 0)
        {
            m_Count.SetActive(true);
            m_Count_text.text = string.Format(TableUtil.GetString(1000013166), _shopData.count);
        }
        else
        {
            m_Count.SetActive(false);
        }

        // A positive end_time starts the countdown, and each tick rewrites the season text through
        // OnTime_Changed.
        if (_shopData.end_time > 0 && SoulzData.mainData != null)
        {
            m_Season.SetActive(true);
            m_TimeListener.Init(OnTime_Changed,
                                OnTime_Complate,
                                _shopData.end_time);
        }
        else
        {
            m_Season.SetActive(false);
        }
    }

    void OnTime_Changed(double remain_total_seconds)
    {
        m_Season_text.text = string.Format( TableUtil.GetString(1000013130), Util.ConvertSecondTimeToString(remain_total_seconds));
    }

    void OnTime_Complate()
    {
    }
}
