using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Helpers of the login flow tests: the login scene with its panel (the panels come from the app's own Resources)
	// and the login panel's touch-to-start.
	public static class FloginSupport
	{
		// Restarts to the title (SoulzMain.ChangeScene(login)) so that the login scene builds its panel, and waits for the
		// login flow to have asked the lobby server for its address (Net.Sysmsg).
		public static UILoginPanel Title(this World world)
		{
			Assert.True(world.RunUntil(() => !SoulzMain.IsChangingScene()));
			SoulzMain.Instance.ChangeScene(SceneName.login);
			UILoginPanel panel = null;
			Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.login
				&& (panel = UIManager.Instance.GetUI_N<UILoginPanel>()) != null && panel.gameObject.activeSelf
				&& Net.Instance.lobbyServerUrl == world.Servers.Url && AssetBundleManager.Instance.IsDownloadComplete),
				"title: scene " + SoulzMain.GetActiveScene() + ", panel " + (panel != null) + ", url " + Net.Instance.lobbyServerUrl);
			return panel;
		}

		// Presses touch-to-start on the login panel and waits for the login flow to ask for the lobby.
		public static void TouchToStart(this World world, UILoginPanel panel)
		{
			TlobbySupport.Press(panel, "TouchButton/click_size");
			Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.lobby), "lobby: scene " + SoulzMain.GetActiveScene());
		}
	}
}
