/*
 * Callback signatures raised around the scroller and its cell views: a cell becoming visible or
 * about to be recycled, a scroll move, scrolling or tweening starting or stopping, and a snap.
 */
namespace EnhancedUI.EnhancedScroller
{
	public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

	public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);

	public delegate void ScrollerScrolledDelegate(EnhancedScroller scroller, UnityEngine.Vector2 val, float scrollPosition);

	public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

	public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex);

	public delegate void ScrollerTweeningChangedDelegate(EnhancedScroller scroller, bool tweening);
}
