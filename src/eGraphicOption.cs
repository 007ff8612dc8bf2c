// eGRAPHIC is an alias of this type.
public enum eGraphicOption : int
{
	Performance = 0,	// PlayerPrefs defaults: GraphicOption 1 = Quality, FPSOption 0 = Performance
	Quality = 1,
	Low = Performance,
	LOW = Performance,
}
