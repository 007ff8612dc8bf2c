/// <summary>
/// Three attributes numbered 0 to 2, with Normal as the default zero.
/// </summary>
public enum eCounterAttribute : int
{
	Normal,
	Strong,
	Weak,
}
