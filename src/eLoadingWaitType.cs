/// <summary>
/// Five values 0 to 4; ShowIndicator, at 0, is the default.
/// </summary>
public enum eLoadingWaitType : int
{
	ShowIndicator,
	ShowIndicator_WithoutErrorPopup_5sec,
	ShowIndicator_WithoutErrorPopup_10sec,
	WaitNetReq,
	WaitHiveSdkTimeout,
}
