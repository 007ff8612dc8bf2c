using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace Game.Tests
{
	// The program's start for a test: a fresh engine, the boot scene that examples/Host builds (SoulzMain and its
	// children, the local server stand-ins on 127.0.0.1, the start's data tables plus the test's own rows), run by
	// frames until a condition holds.
	public sealed class World : IDisposable
	{
		public Host.BootScene Boot { get; private set; }
		public GameServer.LocalServers Servers { get { return Boot.Servers; } }
		public string RunFolder { get; private set; }

		public const float FrameTime = 1f / 30f;

		public static World Start(IDictionary<Type, object[]> tableRows = null)
		{
			EngineLoop.Reset();
			FreshProcess();
			string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			// A player who has played before: the store's bundles, as the start publishes them, are the ones the phone has
			// downloaded.
			EngineLoop.RootFolder = folder;
			Host.BootScene.Publish(folder);
			PlayerPrefsManager.SetDownloadPatchInfo(SoulzJson.FromJson<ClientPatchInfo>(File.ReadAllText(Host.BootScene.PatchListFile(folder))));
			var world = new World { RunFolder = folder, Boot = Host.BootScene.Start(folder, tableRows) };
			// The start goes on to the login scene, whose flow ends with the store's bundles loaded (a player can go on
			// from there only).
			if (!world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.login && AssetBundleManager.Instance.IsDownloadComplete))
				throw new InvalidOperationException("the start did not reach the login scene");
			return world;
		}

		// The phone's first start, as examples/Host makes it: a new run folder, nothing downloaded yet; returns once the
		// start has reached the login scene.
		public static World FirstStart()
		{
			EngineLoop.Reset();
			FreshProcess();
			string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			var world = new World { RunFolder = folder, Boot = Host.BootScene.Start(folder) };
			if (!world.RunUntil(() => SoulzMain.GetActiveScene() == SceneName.login))
				throw new InvalidOperationException("the start did not reach the login scene");
			return world;
		}

		// The next start of the program in the same run folder (its prefs, caches and store), with new servers.
		public void Restart()
		{
			Application.Quit();
			Boot.Dispose();
			Thread.Sleep(100);
			EngineLoop.Reset();
			FreshProcess();
			Boot = Host.BootScene.Start(RunFolder);
			if (!RunUntil(() => SoulzMain.GetActiveScene() == SceneName.login))
				throw new InvalidOperationException("the start did not reach the login scene");
		}

		// Each test is a new run of the program: the static state that a run leaves behind starts as a new process
		// has it (the scene being changed, the tables loaded once per process, the singletons).
		static void FreshProcess()
		{
			InitTable.initTbl = false;
			const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
			typeof(SoulzMain).GetField("s_IsChangingScene", flags).SetValue(null, false);
			typeof(SoulzMain).GetField("s_SceneCurrent", flags).SetValue(null, SceneName.none);
			SoulzMain.s_ChangingScene = SceneName.none;
			// The platform SDK's state: set up and signed in by the login flow only.
			SoulzData.hiveData = new NewHiveData();
			// The special offers a server's answer has brought (none before the login's).
			SoulzData.new_special_items.Clear();
			typeof(hive.Auth).GetField("s_current", flags).SetValue(null, null);
			// The plain singletons (their caches hold the engine objects of the run that made them).
			foreach (var (type, field) in new[] { (typeof(AssetBundleManager), "s_Instance"), (typeof(AliveManager), "s_instance"),
				(typeof(NotifyManager), "s_Instance"), (typeof(UITextFontManager), "s_Instance"), (typeof(UILocalizeManager), "s_Instance") })
				type.GetField(field, flags).SetValue(null, null);
			// The scene singletons' shut-down flags, set when the last run quit.
			foreach (Type type in new[] { typeof(EffectInstance), typeof(LabelBoard), typeof(ProfileManager), typeof(RenderTextureCreator), typeof(SoundManager), typeof(UIComfirm) })
				typeof(SingletonDestroy<>).MakeGenericType(type).GetField("m_isShutDown", flags).SetValue(null, false);
		}

		public void Frames(int count)
		{
			for (int i = 0; i < count; i++)
				EngineLoop.Step(FrameTime);
		}

		// Runs frames until the condition holds (network answers arrive between frames); false after the time-out.
		public bool RunUntil(Func<bool> done, float seconds = 10f)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.UtcNow > end)
					return false;
				EngineLoop.Step(FrameTime);
				Thread.Sleep(2);
			}
			return true;
		}

		// The child at the path under the root, made (as UI objects) where it is missing (a test's scene objects).
		public static Transform Child(Transform root, string path)
		{
			Transform t = root;
			foreach (string name in path.Split('/'))
			{
				Transform c = t.Find(name);
				if (c == null)
				{
					c = new GameObject(name, typeof(RectTransform)).transform;
					c.SetParent(t, false);
				}
				t = c;
			}
			return t;
		}

		// Asks the lobby for its address (Net.Sysmsg) and logs in as a new guest (Net.Login), as the login flow does.
		public bool Login(string userId = "tester")
		{
			Net.Instance.SetUserId(userId);
			Net.Instance.SetUserPassword("pw-" + userId);
			bool? sysmsg = null, login = null;
			Net.Instance.Sysmsg("local", "", needPatch => sysmsg = !needPatch);
			if (!RunUntil(() => sysmsg.HasValue) || sysmsg != true)
				return false;
			Net.Instance.Login(ok => login = ok);
			return RunUntil(() => login.HasValue) && login == true;
		}

		// The servers stop first (a held request is answered at once) and the answers still on their way are let
		// in, so that none of them arrives in the next test's run.
		public void Dispose()
		{
			Boot.Dispose();
			Thread.Sleep(100);
			EngineLoop.Reset();
			try { Directory.Delete(RunFolder, true); } catch (IOException) { }
		}
	}
}
