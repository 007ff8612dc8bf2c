// Values are the currency item tids.
public enum PriceType : int
{
	None = 0,
	Gold = 4001,
	Stone = 4002,
	Medal = 4004,
	Essense = 4005,
	Exp = 4006,
}
