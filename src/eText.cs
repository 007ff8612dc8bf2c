/// <summary>
/// One member, TutorialLock, at 0, which is the default value.
/// </summary>
public enum eText : int
{
	TutorialLock,
}
