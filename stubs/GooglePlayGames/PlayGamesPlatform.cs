// Stands in for the Google Play Games plugin for Unity (PlayGamesPlatform): a social platform in this process whose
// sign-in answers a local guest; achievement progress is kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform s_instance;

		public static bool DebugLogEnabled { get; set; }

		readonly PlayGamesClientConfiguration m_configuration;
		readonly PlayGamesLocalUser m_localUser = new PlayGamesLocalUser();
		readonly Dictionary<string, double> m_achievements = new Dictionary<string, double>();

		PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			m_configuration = configuration;
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_instance = new PlayGamesPlatform(configuration);
		}

		/// <summary>Makes this the engine's active social platform (Social.Active).</summary>
		public static PlayGamesPlatform Activate()
		{
			if (s_instance == null)
				s_instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
			UnityEngine.Social.Active = s_instance;
			return s_instance;
		}

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		public void SignOut()
		{
			m_localUser.SignOut();
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool done = m_localUser.authenticated && !string.IsNullOrEmpty(achievementID);
			if (done)
			{
				double previous;
				m_achievements.TryGetValue(achievementID, out previous);
				m_achievements[achievementID] = Math.Max(previous, progress);
			}
			if (callback != null)
				callback(done);
		}

		/// <summary>There is no achievements screen here.</summary>
		public void ShowAchievementsUI()
		{
		}
	}

	/// <summary>The signed-in player: Authenticate signs in a local guest.</summary>
	public class PlayGamesLocalUser : ILocalUser
	{
		bool m_authenticated;

		public bool authenticated
		{
			get { return m_authenticated; }
		}

		public string id
		{
			get { return m_authenticated ? "guest" : string.Empty; }
		}

		public string userName
		{
			get { return m_authenticated ? "Guest" : string.Empty; }
		}

		public void Authenticate(Action<bool> callback)
		{
			m_authenticated = true;
			if (callback != null)
				callback(true);
		}

		public void Authenticate(Action<bool, string> callback)
		{
			m_authenticated = true;
			if (callback != null)
				callback(true, string.Empty);
		}

		internal void SignOut()
		{
			m_authenticated = false;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>The plugin's client settings, made with a Builder.</summary>
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}
