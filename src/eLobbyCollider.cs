/// <summary>
/// Its only member is 0, which is also the enum's default.
/// </summary>
public enum eLobbyCollider : int
{
	HonorRank_3zone,
}
