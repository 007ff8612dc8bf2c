/*
 * Adapts EnhancedScroller to a simple count-plus-callback model: the scroller asks this delegate
 * for the cell count, sizes and views, and the count comes from m_dataCount, which SetCount sets.
 * Subclasses assign scroller and m_setCellView, supply sizes and views, and compute onePageNum,
 * the number of cells the jump helpers treat as one page. While the object is inactive, SetCount
 * only records the new count and raises needReload, and OnEnable later performs the deferred
 * reload. Refreshing the active views goes through OnRefreshActiveCellView, which reruns the
 * caller's fill callback for each visible cell.
 */
using UnityEngine;
using System;
using EnhancedUI.EnhancedScroller;

//Refer to https://assetstore.unity.com/packages/tools/gui/enhanced-scroller-12096

[RequireComponent(typeof(EnhancedScroller))]
public class SoulzScrollerBase : MonoBehaviour, IEnhancedScrollerDelegate
{
    protected int m_dataCount;
    protected EnhancedScroller scroller;
    /// <summary>
    /// Fill callback supplied by the caller, called with a cell's GameObject and its data index
    /// whenever a view is created or refreshed; it may be null.
    /// </summary>
    protected Action<GameObject, int> m_setCellView;
    protected bool needReload = false;

    /// <summary>
    /// Cells per viewport, set by SetOnePage after every count change; the centering and paging
    /// offsets use it. It stays 0 until SetCount has run.
    /// </summary>
    protected int onePageNum;

    private void Awake()
    {
        // A subclass's Set assigns scroller, so this reload happens only when Set ran before the
        // component woke.
        if (scroller != null)
        {
            scroller.ReloadData();
            RefreshActiveCellViews();
        }
    }

    private void OnEnable()
    {
        if (scroller != null && needReload)
        {
            scroller.ReloadData();
            RefreshActiveCellViews();
            needReload = false;
        }
    }

    public void SetCount(int _dataCount)
    {
        SetCount(_dataCount, false);
    }

    public virtual void SetCount(int _dataCount, bool _keepPosion)
    {
        var prevDataCount = m_dataCount;
        m_dataCount = _dataCount;

        if (this.gameObject.activeInHierarchy)
        {
            // Reloads only when the count changed; with the same count, the visible cells are just
            // refilled below.
            if (prevDataCount != _dataCount)
            {
                if (_keepPosion)
                {
                    // ReloadData resets the scroll, so the offset is saved before the reload and
                    // restored after it.
                    var position = scroller.ScrollPosition;
                    scroller.ReloadData();
                    scroller.ScrollPosition = position;
                }
                else
                {
                    scroller.ReloadData();
                }
            }

            RefreshActiveCellViews();
        }
        else
        {
            // The reload is deferred: OnEnable reloads and clears this flag once the object is
            // active again.
            needReload = true;
        }

        // Runs last, so the page size reflects the new count.
        SetOnePage();
    }

    public virtual void SetOnePage()
    {
        onePageNum = 1;
    }

    public void SetPosition(int _dataIndex)
    {
        float position = scroller.GetScrollPositionForDataIndex(_dataIndex, EnhancedScroller.CellViewPositionEnum.Before);

        // resulting position is the position as if the first cell
        // was at the end of the scroller. A bug? Not sure. That's
        // what the docs say for the GetScrollPositionForDataIndex method.
        // the work around for this bug is to set the resulting position
        // to something other than zero:
        if (position == 0) position = 0.00001f;

        // ReloadData resets the scroll, so the position is assigned after it.
        scroller.ReloadData();
        scroller.ScrollPosition = position;
        RefreshActiveCellViews();
    }

    public void JumpToCenterIndex(int _dataIndex, float _time = 0f)
    {
        // Shifts back by half a page so the target sits mid-view: with onePageNum 5 and index 10,
        // floor(2.5) is 2 and the jump goes to 8.
        var dataIndex = _dataIndex - Mathf.FloorToInt(onePageNum * 0.5f);
        JumpToIndex(dataIndex, _time);
    }

    public void JumpToIndex(int _dataIndex, float _time)
    {
        JumpToIndex(_dataIndex, _time, true);
    }

    public void JumpToIndex(int _dataIndex, float _time, bool _useSpacing)
    {
        // When the count is exactly one more than the page size, no jump is made.
        if ((m_dataCount - 1) == onePageNum)
        {
            return;
        }

        //least first data index of the cell on a page.
        var maxDataIndex = (m_dataCount - onePageNum);
        // maxDataIndex is the last index that can start a full page, and requests are clamped to
        // 0..maxDataIndex: 10 cells at 4 per page give 6, so a request for 8 jumps to 6 and a
        // request for -2 jumps to 0.
        if (_dataIndex < 0)
        {
            scroller.JumpToDataIndex(0, 0f, 0f, _useSpacing, EnhancedScroller.TweenType.easeInCubic, _time);
        }
        else if (maxDataIndex < _dataIndex)
        {
            // When the list is no longer than a page, maxDataIndex is 0 or less, and an oversize
            // request does nothing.
            if (maxDataIndex > 0)
            {
                scroller.JumpToDataIndex(maxDataIndex, 0f, 0f, _useSpacing, EnhancedScroller.TweenType.easeInCubic, _time);
            }
        }
        else
        {
            scroller.JumpToDataIndex(_dataIndex, 0f, 0f, _useSpacing, EnhancedScroller.TweenType.easeInCubic, _time);
        }
    }

    public void JumpToIndexForce(int _dataIndex, float _time)
    {
        JumpToIndexForce(_dataIndex, _time, true);
    }

    public void JumpToIndexForce(int _dataIndex, float _time, bool _useSpacing)
    {
        // Unclamped variant: the index goes straight to the scroller, even if it is out of range.
        scroller.JumpToDataIndex(_dataIndex, 0f, 0f, _useSpacing, EnhancedScroller.TweenType.easeInCubic, _time);
    }

    public void JumpToPage_Next(float _time)
    {
        // The next page starts at the last visible cell, clamped by JumpToIndex.
        JumpToIndex(scroller.EndDataIndex, _time);
    }

    public void JumpToPage_Prev(float _time)
    {
        // One page before the first visible cell; a negative result clamps to 0.
        JumpToIndex(scroller.StartDataIndex - onePageNum, _time);
    }

    public void JumpToLastPage()
    {
        // Reloads with a scroll position factor of 1, which places the view at the end of the
        // list.
        scroller.ReloadData(1f);
    }

    /// <summary>
    /// Each cell view's refresh event points here, so RefreshActiveCellViews reruns the fill
    /// callback for the visible cells.
    /// </summary>
    public void OnRefreshActiveCellView(GameObject _go, int _dataIndex)
    {
        if (null != m_setCellView)
        {
            m_setCellView(_go, _dataIndex);
        }
    }

    public void RefreshActiveCellViews()
    {
        scroller.RefreshActiveCellViews();
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return m_dataCount;
    }

    /// <summary>
    /// The base returns 0 here and null below; subclasses supply the real sizes and views once Set
    /// has made them the scroller's delegate.
    /// </summary>
    public virtual float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return 0;
    }

    public virtual EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        return null;
    }
}
