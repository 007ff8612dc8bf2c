/// <summary>
/// Three resource kinds, numbered 0 to 2 in declaration order.
/// </summary>
public enum AddResourceType : int
{
	Default,
	Unit,
	Casle,
}
