/// <summary>
/// Four values 0 to 3; Unknown, at 0, is the default.
/// </summary>
public enum eInappRetryEvent : int
{
	Unknown,
	Fail,
	NetworkFail,
	NotFoundProduct,
}
