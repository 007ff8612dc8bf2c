// The names are the build setting strings. eHiveServerType is an alias of this type.
public enum eHiveServerName : int
{
	live,
	real_sandbox,
	Sandbox = real_sandbox,	// eHiveServerType.Sandbox
}
