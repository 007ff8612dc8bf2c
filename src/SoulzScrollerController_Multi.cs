/*
 * Mixed-template scroller: m_getCellType maps each data index to a slot that picks both the
 * template in cellViewPrefabList and the default size in m_cellSizeList. Both lists must therefore
 * line up by index and cover every type the mapping returns. Set rebuilds the templates and then
 * loads the count, and the optional m_getCellSize can override the size for any index. Unlike the
 * base class, SetCount reloads even when the count is unchanged, since types or sizes may differ
 * between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using EnhancedUI.EnhancedScroller;

[RequireComponent(typeof(EnhancedScroller))]
public class SoulzScrollerController_Multi : SoulzScrollerBase
{
    List<SoulzCellView> cellViewPrefabList = new List<SoulzCellView>();
    /// <summary>
    /// When this is null, every index uses type 0.
    /// </summary>
    Func<int, int> m_getCellType;
    List<float> m_cellSizeList = new List<float>();

    // 셀의 사이즈가 개별적으로 정해져 있는 경우
    public Func<int, float> m_getCellSize;

    public void Set(int _dataCount, List<float> _cellSize, List<GameObject> _cellViewPrefab, Func<int, int> _getCellType, Action<GameObject, int> _setCellView)
    {
        m_setCellView = _setCellView;
        m_getCellType = _getCellType;

        m_cellSizeList = _cellSize;

        // Templates from an earlier Set that are not passed in again are destroyed before the new ones are built.
        foreach (var viewPrefab in cellViewPrefabList.Iter())
        {
            // Templates that are passed in again are kept, because their components are replaced
            // below instead.
            if (!_cellViewPrefab.Contains(viewPrefab.gameObject))
            {
                Destroy(viewPrefab.gameObject);
            }
        }
        cellViewPrefabList.Clear();

        for (var i = 0; i < _cellViewPrefab.Count; ++i)
        {
            GameObject vCellViewPrefab = _cellViewPrefab[i];

            // Init 전에는 Scroller의 Awake가 동작되지 않기 때문에 여기서 Scroller를 가져옵니다.
            var components = vCellViewPrefab.GetComponents<EnhancedScrollerCellView>();
            for (var j = 0; j < components.Length; ++j)
            {
                DestroyImmediate(components[j]);
            }
            var soulzCellView = vCellViewPrefab.AddComponent<SoulzCellView>();
            soulzCellView.m_RefreshCellViewEvent = OnRefreshActiveCellView;
            // Appending the slot keeps identifiers distinct, so a recycled view never crosses
            // types: two templates both named Cell become Cell0 and Cell1.
            soulzCellView.cellIdentifier = soulzCellView.name + i;
            cellViewPrefabList.Add(soulzCellView);
        }


        scroller = GetComponent<EnhancedScroller>();
        scroller.Delegate = this;

        SetCount(_dataCount);
    }

    public override void SetCount(int _dataCount, bool _keepPosion)
    {
        m_dataCount = _dataCount;

        if (gameObject.activeInHierarchy)
        {
            if (_keepPosion)
            {
                var position = scroller.ScrollPosition;
                scroller.ReloadData();
                scroller.ScrollPosition = position;
            }
            else
            {
                scroller.ReloadData();
            }

            RefreshActiveCellViews();
        }
        else
        {
            needReload = true;
        }

        SetOnePage();
    }

    public override void SetOnePage()
    {
        if (m_dataCount > 0)
        {
            if (m_cellSizeList.Count > 0)
            {
                // Page size uses only the first size: a 600 viewport with sizes 100 and 200 gives
                // 6 per page, whatever the mix of types.
                onePageNum = Mathf.Max(1, Mathf.FloorToInt(scroller.ScrollRectSize / m_cellSizeList[0]));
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
        float vResult = 0f;
        if (null != m_getCellSize)
        {
            vResult = m_getCellSize(dataIndex);
        }

        // With no override, or an override of zero or less, the size falls back to the type's
        // size: an override of 0 for index 3 whose type is 1 returns m_cellSizeList[1].
        if (0>=vResult)
        {
            int cellType = 0;

            if (m_getCellType != null)
            {
                cellType = m_getCellType(dataIndex);
            }

            return m_cellSizeList[cellType];
        }
        return vResult;

    }

    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        int cellType = 0;

        if (m_getCellType != null)
        {
            cellType = m_getCellType(dataIndex);
        }

        // Recycled views are looked up per template, so a view is reused only for the same type;
        // its index and refresh event are then reset.
        SoulzCellView soulzCellView = scroller.GetCellView(cellViewPrefabList[cellType]) as SoulzCellView;

        soulzCellView.dataIndex = dataIndex;
        soulzCellView.m_RefreshCellViewEvent = OnRefreshActiveCellView;

        if (m_setCellView != null)
        {
            m_setCellView(soulzCellView.gameObject, dataIndex);
        }

        return soulzCellView;
    }
}
