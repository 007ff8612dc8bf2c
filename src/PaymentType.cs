public enum PaymentType : int
{
	KRW = 4000,	// CashShop PriceType codes (UICashItemGrid)
	GOLD = 4001,
	STONE = 4002,
	GRAIL = 4004,
}
