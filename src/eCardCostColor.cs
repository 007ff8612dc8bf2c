/// <summary>
/// Three cost colours numbered 0 to 2, with Origin as the default zero.
/// </summary>
public enum eCardCostColor : int
{
	Origin,
	Low,
	High,
}
