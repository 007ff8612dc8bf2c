// Stands in for the Google Play Games plugin for Unity: the types its own files in the tree name (no members are called).
namespace GooglePlayGames.BasicApi
{
	/// <summary>Status codes of Play Games calls.</summary>
	public enum CommonStatusCodes
	{
	}

	/// <summary>A player's statistics.</summary>
	public class PlayerStats
	{
	}
}

namespace GooglePlayGames.Native.PInvoke
{
	/// <summary>The native platform configuration.</summary>
	internal class PlatformConfiguration
	{
	}
}
