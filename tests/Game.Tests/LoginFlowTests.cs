using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The login scene's flow (LoginController): the login panel's touch-to-start signs in the platform's guest
	// (NewHiveManager, the hive stand-in), logs in to the lobby server with it (Net.LoginWithHive) and moves on to
	// the lobby (SoulzMain.OnSoulzServerLoginSuccess); the restart to the title; Net's error handling; the patch check
	// (AssetBundleManager against the content stand-in's patch list and bundles).
	public class LoginFlowTests
	{
		[Fact]
		public void TouchToStartLogsInThePlatformsGuestAndGoesToTheLobby()
		{
			using (var world = World.Start())
			{
				UILoginPanel panel = world.Title();
				world.TouchToStart(panel);
				Assert.False(string.IsNullOrEmpty(SoulzData.hiveData.vid));
				uint uid = Net.user_uid;
				lock (world.Servers.Lobby.Sync)
					Assert.Equal(SoulzData.hiveData.vid, world.Servers.Lobby.User(uid).Vid);
				Assert.Equal(1, PlayerPrefsManager.GetGuestLoginCount());

				Assert.Equal(eAliveState.AliveNormal, AliveManager.Instance.GetState());

				// Back to the title: the session ends there, and the same guest comes back to the same account.
				panel = world.Title();
				Assert.Equal(eAliveState.ExpiredSession, AliveManager.Instance.GetState());
				world.TouchToStart(panel);
				Assert.Equal(uid, Net.user_uid);
				Assert.Equal(eAliveState.AliveNormal, AliveManager.Instance.GetState());
				Assert.Equal(2, PlayerPrefsManager.GetGuestLoginCount());
			}
		}

		[Fact]
		public void AnExpiredSessionAfterAPlatformLoginLogsInAgainWithThePlatformsAccount()
		{
			using (var world = World.Start(DeckSupport.ErrorRows()))
			{
				UILoginPanel panel = world.Title();
				world.TouchToStart(panel);
				uint uid = Net.user_uid;
				string first = Net.login_hash;
				var me = world.Servers.Lobby.User(uid);
				lock (world.Servers.Lobby.Sync)
					me.LoginHash = "expired";

				Net.Instance.AddDeck("d", "");
				Assert.True(world.RunUntil(() => Net.login_hash != first));
				Assert.Equal(uid, Net.user_uid);
				lock (world.Servers.Lobby.Sync)
					Assert.Equal(me.LoginHash, Net.login_hash);
			}
		}

		[Fact]
		public void TheFirstStartDownloadsTheShippedBundlesAndReachesTheLobbyTheNextStartTakesThemFromTheCache()
		{
			using (var world = World.FirstStart())
			{
				CloseNotice(world);
				UILoginPanel panel = world.Title();
				string cache = Path.Combine(Application.temporaryCachePath, "UnityCache");
				string[] cached = Directory.GetFiles(cache);
				var listed = SoulzJson.FromJson<ClientPatchInfo>(File.ReadAllText(Host.BootScene.PatchListFile(world.RunFolder))).patch_list;
				Assert.Equal(listed.Count, cached.Length);
				Assert.NotNull(AssetBundleManager.Instance.Load<GameObject>(AssetBundleType.ui, "UIMailPanel"));
				world.TouchToStart(panel);

				// The app closes and starts again, its servers on a new port: no notice, nothing downloaded again.
				world.Restart();
				world.Title();
				Assert.False(UIManager.Instance.GetUI_N<UIPopUp_NotifyPatch>().IsActiveUI());
				Assert.Equal(cached, Directory.GetFiles(cache));
			}
		}

		[Fact]
		public void ANewBundleInThePatchListIsAnnouncedDownloadedIntoTheCacheAndLoaded()
		{
			using (var world = World.Start())
			{
				string file = Host.BootScene.PutBundle(world.RunFolder, AssetBundleType.ui, ("note.txt", "patched"));
				world.RestartTitle();
				UIPopUp_NotifyPatch notice = CloseNotice(world);
				world.Title();
				Assert.Equal("patched", AssetBundleManager.Instance.Load<TextAsset>(AssetBundleType.ui, "note").text);

				// The next start finds it in the cache: no notice, and the store need not have it any more.
				File.Delete(file);
				AssetBundleManager.Instance.RemoveCachedAsset(AssetBundleType.ui, "note");
				world.RestartTitle();
				world.Title();
				Assert.False(notice.IsActiveUI());
				Assert.Equal("patched", AssetBundleManager.Instance.Load<TextAsset>(AssetBundleType.ui, "note").text);
			}
		}

		[Fact]
		public void ABundleTheStoreLacksAsksToRetryAndTheRetryLoadsIt()
		{
			using (var world = World.Start())
			{
				string file = Host.BootScene.PutBundle(world.RunFolder, AssetBundleType.ui, ("note.txt", "patched"));
				File.Move(file, file + ".aside");
				world.RestartTitle();
				CloseNotice(world);
				UIPopUp_ServerError error = null;
				Assert.True(world.RunUntil(() => (error = UIManager.Instance.GetUI_N<UIPopUp_ServerError>()) != null && error.IsActiveUI()));
				Assert.False(AssetBundleManager.Instance.IsDownloadComplete);

				File.Move(file + ".aside", file);
				LobbySupport.Press(error, "YesNo/Yes_Button/btn_Area");
				world.Title();
				Assert.Equal("patched", AssetBundleManager.Instance.Load<TextAsset>(AssetBundleType.ui, "note").text);
			}
		}

		// Waits for the patch check's notice of what it will download and closes it, as the player does.
		static UIPopUp_NotifyPatch CloseNotice(World world)
		{
			UIPopUp_NotifyPatch notice = UIManager.Instance.GetUI_N<UIPopUp_NotifyPatch>();
			Assert.True(world.RunUntil(() => notice.IsActiveUI()));
			LobbySupport.Press(notice, "BT_Ok_button");
			return notice;
		}
	}
}
