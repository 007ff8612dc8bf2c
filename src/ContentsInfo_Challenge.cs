/// <summary>
/// Lock state for challenge content: unlocked by default, with an empty message.
/// </summary>
public class ContentsInfo_Challenge
{
	public bool isLocked = false;
	public string lockedMessage = string.Empty;
}
