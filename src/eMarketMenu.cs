/// <summary>
/// Eleven values 0 to 10; None, at 0, is the default.
/// </summary>
public enum eMarketMenu : int
{
	None,
	Market_Item,
	Market_Skill,
	Market_Special,
	Market_Select,
	Cash_Default,
	Cash_Price,
	Cash_Price_Gold,
	Cash_Gacha,
	Cash_Special,
	Cash_Spot,
}
