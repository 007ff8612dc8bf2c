using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Helpers of the login flow tests: the login scene with its panel (the panels come from the app's own Resources),
	// what the scene change needs besides, and the login panel's touch-to-start.
	public static class FloginSupport
	{
		// Restarts to the title (SoulzMain.ChangeScene(login)) so that the login scene builds its panel, and waits for the
		// login flow to have asked the lobby server for its address (Net.Sysmsg).
		public static UILoginPanel Title(this World world)
		{
			TlobbySupport.SceneChangeAssets();
			// The build's parameters (the scene carries them): the bundles' folder.
			SoulzMain.Instance.m_JenkinsParam.SetData("[{\"key\":\"publish_remote_dir\",\"value\":\"build\"}]");
			SoulzMain.Instance.m_JenkinsParam.Parse();
			Transform ui = UIManager.Instance.transform;
			foreach (string path in new[] { "UIRootSystemPopup/UIDeepLinkMessage_comp/SystemText", "UIRootSystemPopup/UIDeepLinkMessage_comp/SystemTextPrefab" })
			{
				Transform t = World.Child(ui, path);
				if (t.GetComponent<Text>() == null)
					t.gameObject.AddComponent<Text>();
			}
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
