using System;
using System.Collections.Generic;
using System.IO;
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
			InitTable.initTbl = false;
			string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			var world = new World { RunFolder = folder, Boot = Host.BootScene.Start(folder, tableRows) };
			world.Frames(2);
			return world;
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

		// A blank placeholder for a UI prefab that is not written (the game adds the panel's component itself).
		public static void BlankPrefab<T>() where T : UIBase
		{
			var go = new GameObject(typeof(T).ToString(), typeof(RectTransform));
			Resources.Register("placeholder/" + typeof(T), go);
			AssetBundleManager.Instance.AddToBuiltinAsset(AssetBundleType.ui, typeof(T).ToString(), go);
		}

		// Asks the lobby for its address (Net.Sysmsg) and logs in as a new guest (Net.Login), as the login flow does.
		public bool Login(string userId = "tester")
		{
			BlankPrefab<UILoadingPanel>();
			Net.Instance.SetUserId(userId);
			Net.Instance.SetUserPassword("pw-" + userId);
			bool? sysmsg = null, login = null;
			Net.Instance.Sysmsg("local", "", needPatch => sysmsg = !needPatch);
			if (!RunUntil(() => sysmsg.HasValue) || sysmsg != true)
				return false;
			Net.Instance.Login(ok => login = ok);
			return RunUntil(() => login.HasValue) && login == true;
		}

		public void Dispose()
		{
			EngineLoop.Reset();
			Boot.Dispose();
			try { Directory.Delete(RunFolder, true); } catch (IOException) { }
		}
	}
}
