/// <summary>
/// A single value, Default, equal to 0.
/// </summary>
public enum ItemExposeType : int
{
	Default,
}
