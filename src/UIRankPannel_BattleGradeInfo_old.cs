/*
 * Shows battle grades grouped by their RankGradePack value in a scrolling list, one row per pack.
 * InitOnce collects the distinct pack values from the BattleGrade table, orders them, and sets up
 * the scroller with a template cell. The scroller then calls SetCellView for each visible row,
 * which looks up every grade in that row's pack.
 */
using System.Collections.Generic;
using TBL.MatchingTable;
using UnityEngine;
using UnityEngine.UI;

public class UIRankPannel_BattleGradeInfo_old : MonoBehaviour
{
    private List<int> m_RankGradePack = new List<int>();
    private SoulzScrollerController m_scroler;
    private bool is_inited;

    //====================================
    public void InitOnce()
    {
        if (is_inited)
            return;

        /// 랭크 별 분류
        foreach (var Value in TBL.Container<TBL.MatchingTable.BattleGradeManager, TBL.MatchingTable.BattleGrade, int>.list)
        {
            if (Value.ID == 1)
                continue;

            // Each pack value is kept once, so grades that share a pack add no new row and the row
            // count equals the number of distinct packs.
            if (m_RankGradePack.Contains((int)Value.RankGradePack) == false)
                m_RankGradePack.Add((int)Value.RankGradePack);
        }

        /// 정렬
        m_RankGradePack.Sort((l, r) => r.CompareTo(l));

        /// 스크롤 뷰 초기화
        m_scroler = this.transform.Find("GradeList").gameObject.AddComponent<SoulzScrollerController>();

        UICell_GradeInfo Cell = SoulzFactory.Instance.CreateUICell_GradeInfo(this.transform);
        {
            // Rows follow the descending sort, so packs 1, 3, 2 become rows 3, 2, 1. The row
            // height is read from the template cell's LayoutElement.
            m_scroler.Set(m_RankGradePack.Count, Cell.GetComponent<LayoutElement>().minHeight, Cell.gameObject, SetCellView);
            SoulzUnityExtention.FindChild<UISoulzButton>(this.transform, "Close_button/btn_Area").onClick.AddListener(() => this.gameObject.SetActive(false));
            is_inited = true;
        }
    }

    //====================================
    void SetCellView(GameObject _Go, int _dataIndex)
    {
        if (null == _Go)
            return;

        if (m_RankGradePack.Count <= _dataIndex)
        {
            _Go.SetActive(false);
            return;
        }
        _Go.SetActive(true);

        // Data
        UICell_GradeInfo Cell = _Go.GetComponent<UICell_GradeInfo>();

        List<BattleGrade> temp_list = TBL.Container<TBL.MatchingTable.BattleGradeManager, TBL.MatchingTable.BattleGrade, int>.list;
        Cell.SetData(temp_list.FindAll(x => x.RankGradePack == m_RankGradePack[_dataIndex]));
    }
}
