public enum CashShopType : int
{
	GACHA_ONE = 4,	// ListingType 4/5 use the Gacha/Gacha10 grids
	GACHA_TEN = 5,
}
