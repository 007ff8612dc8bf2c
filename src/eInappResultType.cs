/// <summary>
/// Three values 0 to 2; None, at 0, is the default.
/// </summary>
public enum eInappResultType : int
{
	None,
	NotFoundProduct,
	FailRestore,
}
