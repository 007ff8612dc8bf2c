/// <summary>
/// Two repeat kinds: Everyday is 0, the default value, and Weekly is 1.
/// </summary>
public enum Day : int
{
	Everyday,
	Weekly,
}
