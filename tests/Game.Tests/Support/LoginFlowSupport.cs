using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Helpers of the login flow tests: the login scene with its panel (the panels come from the app's own Resources)
	// and the login panel's touch-to-start.
	public static class LoginFlowSupport
	{
		// Goes back to the title (SoulzMain.ChangeScene(login)) from another scene, and waits for the login flow to wait
		// for touch-to-start (its last step, once the platform's SDK is set up, the lobby server has answered and the
		// store's bundles are loaded).
		public static UILoginPanel Title(this World world)
		{
			Assert.True(world.RunUntil(() => !SoulzMain.IsChangingScene()));
			if (SoulzMain.GetActiveScene() != SceneName.login)
				SoulzMain.Instance.ChangeScene(SceneName.login);
			UILoginPanel panel = null;
			Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.login
				&& (panel = UIManager.Instance.GetUI_N<UILoginPanel>()) != null && panel.gameObject.activeSelf
				&& panel.transform.Find("TouchButton").gameObject.activeSelf && AssetBundleManager.Instance.IsDownloadComplete),
				"title: scene " + SoulzMain.GetActiveScene() + ", panel " + (panel != null) + ", url " + Net.Instance.lobbyServerUrl);
			return panel;
		}

		// Restarts the title (SoulzMain.ChangeScene(login)) and waits for its login flow to reach the patch check.
		public static void RestartTitle(this World world)
		{
			SoulzMain.Instance.ChangeScene(SceneName.login);
			Assert.True(world.RunUntil(() => !AssetBundleManager.Instance.IsDownloadComplete), "no patch check");
		}

		// Presses touch-to-start on the login panel and waits for the login flow to ask for the lobby.
		public static void TouchToStart(this World world, UILoginPanel panel)
		{
			LobbySupport.Press(panel, "TouchButton/click_size");
			Assert.True(world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.lobby), "lobby: scene " + SoulzMain.GetActiveScene());
		}
	}
}
