/// <summary>
/// Three values: Success is 0, the default, then Fail and SelectAccount.
/// </summary>
public enum eHiveLoginResult : int
{
	Success,
	Fail,
	SelectAccount,
}
