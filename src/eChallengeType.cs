/// <summary>
/// Three challenge kinds, numbered 0 to 2, starting with ReplayFromFile.
/// </summary>
public enum eChallengeType : int
{
	ReplayFromFile,
	CHALLENGE_CARD,
	CHALLENGE_CLASS,
}
