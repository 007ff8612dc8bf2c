/*
 * Platform hooks the Play Games client needs: a platform configuration, a token client for each
 * player, and player stats loaded asynchronously through a native API client pointer.
 */
namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();

		TokenClient CreateTokenClient(string playerId, bool reset);

		void GetPlayerStats(System.IntPtr apiClientPtr, System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
	}

	internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);

	internal interface TokenClient
	{
		string GetEmail();

		/// <summary>
		/// This overload delivers the email with a status code through a callback instead of
		/// returning it.
		/// </summary>
		void GetEmail(System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);

		string GetAccessToken();

		void GetIdToken(string serverClientId, System.Action<string> idTokenCallback);

		void SetRationale(string rationale);
	}
}
