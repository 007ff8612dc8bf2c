/*
 * Single-template scroller: Set turns one prefab into the template, stores a fixed cell size and
 * the fill callback, makes itself the scroller's delegate, then loads the count. After that, every
 * cell shares the same size and template.
 */
using System;
using UnityEngine;

using EnhancedUI.EnhancedScroller;

[RequireComponent(typeof(EnhancedScroller))]
public class SoulzScrollerController : SoulzScrollerBase
{
    protected float m_cellSize;
    SoulzCellView cellViewPrefab;

    public void Set(int _dataCount, float _cellSize, GameObject _cellViewPrefab, Action<GameObject, int> _setCellView)
    {
        m_setCellView = _setCellView;
        m_cellSize = _cellSize;
        // Init 전에는 Scroller의 Awake가 동작되지 않기 때문에 여기서 Scroller를 가져옵니다.
        var components = _cellViewPrefab.GetComponents<EnhancedScrollerCellView>();
        for (var i = 0; i < components.Length; ++i)
        {
            DestroyImmediate(components[i]);
        }
        cellViewPrefab = _cellViewPrefab.AddComponent<SoulzCellView>();
        cellViewPrefab.m_RefreshCellViewEvent = OnRefreshActiveCellView;
        cellViewPrefab.cellIdentifier = cellViewPrefab.name;

        scroller = GetComponent<EnhancedScroller>();
        scroller.Delegate = this;

        // Runs last, because its reload queries the delegate and the cell size set above.
        SetCount(_dataCount);
    }

    public override void SetOnePage()
    {
        if (m_dataCount > 0)
        {
            if (0f < m_cellSize)
            {
                // A 500 viewport with 120 cells gives floor(4.17), so 4; Max keeps at least 1 when
                // a cell is larger than the viewport.
                onePageNum = Mathf.Max(1, Mathf.FloorToInt(scroller.ScrollRectSize / m_cellSize));
            }
            else
            {
                onePageNum = 1;
            }
        }
        else
        {
            onePageNum = 1;
        }

    }

    public override float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return m_cellSize;
    }

    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        SoulzCellView soulzCellView = scroller.GetCellView(cellViewPrefab) as SoulzCellView;

        // Recycled views keep their old values, so the index and refresh event are reset before
        // the view is filled.
        soulzCellView.dataIndex = dataIndex;
        soulzCellView.m_RefreshCellViewEvent = OnRefreshActiveCellView;

        if (null != m_setCellView)
        {
            m_setCellView(soulzCellView.gameObject, dataIndex);
        }

        return soulzCellView;
    }

}
