/// <summary>
/// Two values: Hand is 0, the default, and Item is 1.
/// </summary>
public enum eIconClass : int
{
	Hand,
	Item,
}
