/// <summary>
/// Four shop categories with their values set explicitly from 0 to 3.
/// </summary>
public enum ItemShopCategory : int
{
	Price = 0,	// ShopCategory 0..3 (UIPopUp_New4Market)
	Gacha = 1,
	Special = 2,
	Spot = 3,
}
