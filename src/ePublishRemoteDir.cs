/// <summary>
/// Names the remote directory a build is published to, with one value for each release target.
/// </summary>
public enum ePublishRemoteDir : int
{
	build = 0,
	buildStaging = 1,
	buildTest = 2,
	buildCdnTest = 3,
	buildTestTelbeTo = 4,
	buildTestLandatia = 5,
}
