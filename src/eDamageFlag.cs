/// <summary>
/// Bit flags that can be combined, for example Counter|Magical gives 5; Basic means no bits are
/// set.
/// </summary>
[System.Flags]
public enum eDamageFlag : int
{
	Basic = 0,
	Counter = 1,
	Critical = 2,
	Magical = 4,
}
