// The names are the build setting strings.
public enum eIosProvisionType : int
{
	develop,
	enterprise,
	service,
}
