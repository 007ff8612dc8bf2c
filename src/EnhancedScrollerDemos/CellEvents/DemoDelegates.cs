/*
 * Callback signatures for demo cells: a button click carrying an int or a string, a changed
 * selection flag, or a selected cell view.
 */
namespace EnhancedScrollerDemos.CellEvents
{
	public delegate void CellButtonIntegerClickedDelegate(int value);

	public delegate void CellButtonTextClickedDelegate(string value);
}

namespace EnhancedScrollerDemos.SelectionDemo
{
	public delegate void SelectedChangedDelegate(bool val);

	public delegate void SelectedDelegate(EnhancedUI.EnhancedScroller.EnhancedScrollerCellView cellView);
}
