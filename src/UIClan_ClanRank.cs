/*
 * Shows the clan ranking list in a recycled scroll view. ShowUI sets up the scroller once, then
 * requests the ranking from the server. The reply goes to RefreshUI, which stores it and resizes
 * the scroller, and SetCellView fills each visible cell from the stored list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIClan_ClanRank : UIClanPageBase
{
    SoulzScrollerController m_scroler       = null;

    List<Net.ClanInfoData> m_searchDatas    = new List<Net.ClanInfoData>();

    bool is_inited                          = false;

    public UIClan_ClanRank() { }

    public override void InitOnce()
    {
        if (is_inited == true)
            return;

        m_scroler = transform.Find("Content").gameObject.AddComponent<SoulzScrollerController>();
        UICell_ClanRankList prefab = SoulzFactory.Instance.CreateUICell_ClanRankList(transform);
        m_scroler.Set ( 0, (int)prefab.GetComponent<LayoutElement>().minHeight, prefab.gameObject, SetCellView );

        is_inited = true;
    }
    
    public override void ShowUI()
    {
        InitOnce();
        base.ShowUI();

        Net.Instance.ClanRankingList((List<Net.ClanInfoData> _result) =>
        {
            RefreshUI(_result);
        });
    }

    void RefreshUI(List<Net.ClanInfoData> _result)
    {
        m_searchDatas = _result;
        m_scroler.SetCount(m_searchDatas.Count);
    }

    public override void HideUI()
    {
        base.HideUI();
    }


    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (_Go == null)
            return;

        // Indices past the end of the list hide the cell.
        if (m_searchDatas.Count <= _dataIndex)
        {
            _Go.SetActive(false);
        }
        else
        {
            _Go.SetActive ( true );
            var script = _Go.GetComponent<UICell_ClanRankList>();
            // The rank shown is the list position plus one, so the list order is taken as the
            // ranking order and the first entry shows rank 1.
            script.SetData(m_searchDatas[_dataIndex], _dataIndex+1);
        }
    }
}
