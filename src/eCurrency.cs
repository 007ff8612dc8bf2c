public enum eCurrency : int
{
	CASH = 2,	// RecvType 0 and 1 (mail) are taken
}
