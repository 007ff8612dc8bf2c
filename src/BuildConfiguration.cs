/// <summary>
/// Build kinds by declaration order: None is 0, Release 1, Debug 2.
/// </summary>
public enum BuildConfiguration : int
{
	None,
	Release,
	Debug,
}
