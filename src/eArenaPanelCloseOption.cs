/// <summary>
/// Three close options numbered 0 to 2, with None as the default zero.
/// </summary>
public enum eArenaPanelCloseOption : int
{
	None,
	Popup_PickCardsNew,
	Popup_ArenaPanelNew,
}
