using System;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The options kept in PlayerPrefs (PlayerPrefsManager.Option): the language with its fallback to a supported
	// one, the graphic and frame-rate options applied by SoulzMain.LoadGraphicSetting, one-line chat, notifications and
	// the reminders scheduled while the app is away.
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

		// The app going to the background schedules, on the phone's notification plug-in, the return reminder (push row
		// 7: its delay in minutes and its text, the title from string 3) and the soonest timed one (the shops refresh a
		// day after login: string row 2 or 3); coming back cancels them all.
		[Fact]
		public void PausingSchedulesTheRemindersAndResumingCancelsThem()
		{
			var rows = new Dictionary<Type, object[]>
			{
				{ typeof(TBL.DataTable.Push), new object[] { new TBL.DataTable.Push { ID = 7, DelayTime = 1440 } } },
				{ typeof(TBL.StringTable.Push), new object[] { new TBL.StringTable.Push { ID = 7, Text = "Come back to battle" },
					new TBL.StringTable.Push { ID = 2, Text = "New goods in the shop" }, new TBL.StringTable.Push { ID = 3, Text = "New goods in the shop" } } },
				{ typeof(TBL.StringTable.StringTable), LobbySupport.Strings((3, "Card Battle")) },
			};
			using (var world = World.Start(rows))
			{
				Assert.True(world.Login());
				// Night pushes agreed to, so that the reminders go out whatever the hour.
				bool agreed = false;
				NewHiveManager.Instance.SetRemotePush(true, true, () => agreed = true);
				Assert.True(world.RunUntil(() => agreed));

				EngineLoop.Pause(true);
				Assert.Equal(2, Controller.Scheduled.Count);
				ScheduledNotification rejoin = Controller.Scheduled[0], shop = Controller.Scheduled[1];
				Assert.Equal("Card Battle", rejoin.Title);
				Assert.Equal("Come back to battle", rejoin.Message);
				Assert.InRange(rejoin.Delay, 1440 * 60 * 1000L - 1000, 1440 * 60 * 1000L);
				Assert.Equal("New goods in the shop", shop.Message);
				Assert.InRange(shop.Delay, (86400 - 60) * 1000L, 86400 * 1000L);

				EngineLoop.Pause(false);
				Assert.Empty(Controller.Scheduled);
			}
		}
	}
}
