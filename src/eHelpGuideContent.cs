/// <summary>
/// Four values 0 to 3; NONE, at 0, is the default.
/// </summary>
public enum eHelpGuideContent : int
{
	NONE,
	Image,
	Prefab,
	Image_Prefab,
}
