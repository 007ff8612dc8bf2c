using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The options kept in PlayerPrefs (PlayerPrefsManager.Option): the language with its fallback to a supported
	// one, the graphic and frame-rate options applied by SoulzMain.LoadGraphicSetting, one-line chat, notifications.
	public class OptionTests
	{
		static Dictionary<Type, object[]> Languages()
		{
			return new Dictionary<Type, object[]>
			{
				{ typeof(TBL.LanguageTable.Language), new object[] {
					new TBL.LanguageTable.Language { ID = "English", Support = 1, isoCode = "en", ClientID = "en", LanguageName = "English" },
					new TBL.LanguageTable.Language { ID = "Korean", Support = 1, isoCode = "ko", ClientID = "en", LanguageName = "Korean" },
					new TBL.LanguageTable.Language { ID = "German", Support = 0, isoCode = "de", ClientID = "en", LanguageName = "German" } } },
			};
		}

		[Fact]
		public void ALanguageIsKeptOnlyWhenSupportedAndItsTablesAreRead()
		{
			using (var world = World.Start(Languages()))
			{
				Assert.Equal(SystemLanguage.Korean, PlayerPrefsManager.Option.SetLanguage(SystemLanguage.Korean));
				Assert.Equal(SystemLanguage.Korean, PlayerPrefsManager.Option.GetLanguage());
				Assert.Equal("ko", InitTable.IsoCode);
				Assert.True(world.Login());

				// Not supported, or not in the table: English. The cheat keeps an unsupported one.
				Assert.Equal(SystemLanguage.English, PlayerPrefsManager.Option.SetLanguage(SystemLanguage.German));
				Assert.Equal(SystemLanguage.English, PlayerPrefsManager.Option.GetLanguage());
				Assert.Equal(SystemLanguage.English, PlayerPrefsManager.Option.SetLanguage(SystemLanguage.French));
				Assert.Equal(SystemLanguage.German, PlayerPrefsManager.Option.SetLanguage(SystemLanguage.German, true));
				Assert.Equal("en", InitTable.IsoCode);
			}
		}

		[Fact]
		public void GraphicAndFrameRateOptionsAreAppliedAndChatAndNotificationsKept()
		{
			using (var world = World.Start())
			{
				// The defaults: quality graphics, the performance frame rate.
				Assert.Equal(eGraphicOption.Quality, SoulzMain.s_graphic);
				Assert.Equal(eGraphicOption.Performance, SoulzMain.s_fps);
				Assert.Equal(30, Application.targetFrameRate);

				PlayerPrefsManager.Option.SetFPSOption(eGraphicOption.Quality);
				PlayerPrefsManager.Option.SetGraphicOption(eGraphicOption.Performance);
				SoulzMain.Instance.LoadGraphicSetting();
				Assert.Equal(60, Application.targetFrameRate);
				Assert.Equal(eGraphicOption.Performance, SoulzMain.s_graphic);
				Assert.Equal(1280, Screen.width);

				PlayerPrefsManager.Option.SetOneLineChat(false);
				Assert.False(SoulzMain.s_onelineChat);
				Assert.False(PlayerPrefsManager.Option.GetOneLineChat());
				PlayerPrefsManager.Option.SetNotification_Game(false);
				Assert.False(PlayerPrefsManager.Option.GetNotification_Game());
				Assert.True(PlayerPrefsManager.Option.GetNotification_All());
				PlayerPrefsManager.Option.SetBGMVolume(0.25f);
				Assert.Equal(0.25f, PlayerPrefsManager.Option.GetBGMVolume());
				Assert.Equal(1f, PlayerPrefsManager.Option.GetFXVolume());
			}
		}
	}
}
