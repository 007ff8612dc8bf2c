using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Helpers of the login flow tests: the login scene with its panel and the UI manager's pieces that the scene
	// change and the login flow load (placeholders), and the login panel's touch-to-start.
	public static class FloginSupport
	{
		// The login panel with the children its InitOnce finds.
		static void LoginPanel()
		{
			Type b = typeof(UISoulzButton), t = typeof(Text), i = typeof(InputField);
			World.Prefab<UILoginPanel>(("Ver", t), ("NotifyText", t), ("btn/Login", b), ("btn/Logout", b), ("btn/Register", b),
				("btn/Withdraw", b), ("ID_PW/ID/InputField_Text", i), ("ID_PW/PW/InputField_Text", i), ("TouchButton/click_size", b),
				("HiveButton/click_size", b));
		}

		// Restarts to the title (SoulzMain.ChangeScene(login)) so that the login scene builds its panel, and waits for the
		// login flow to have asked the lobby server for its address (Net.Sysmsg).
		public static UILoginPanel Title(this World world)
		{
			LoginPanel();
			World.Prefab<UILoadingPanel>();
			World.Prefab<UICheat_Button>();
			World.Prefab<UIPopUp_NotifyPatch>();
			var loading = new GameObject("UILoadingPanel_prefab", typeof(RectTransform));
			Resources.Register("placeholder/UILoadingPanel_prefab", loading);
			AssetBundleManager.Instance.AddToBuiltinAsset(AssetBundleType.ui, "UILoadingPanel_prefab", loading);
			TlobbySupport.SceneChangeAssets();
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
