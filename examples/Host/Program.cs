// The start: builds the boot scene (BootScene), runs the engine stand-in's frames for a number of seconds or frames,
// printing the log, and exits.
//   dotnet run --project examples/Host [-- <seconds> | --seconds S | --frames N] [--run <folder>]
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		const float FrameTime = 1f / 30f;

		public static int Main(string[] args)
		{
			double seconds = 5;
			int frames = -1;
			string runFolder = null;
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i];
				string next = i + 1 < args.Length ? args[i + 1] : null;
				if (a == "--frames" && next != null) { frames = int.Parse(next, CultureInfo.InvariantCulture); i++; }
				else if (a == "--seconds" && next != null) { seconds = double.Parse(next, CultureInfo.InvariantCulture); i++; }
				else if (a == "--run" && next != null) { runFolder = next; i++; }
				else if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double s)) seconds = s;
				else
				{
					Console.Error.WriteLine("usage: Host [seconds] [--seconds S] [--frames N] [--run <folder>]");
					return 2;
				}
			}

			using (BootScene scene = BootScene.Start(runFolder))
			{
				Console.WriteLine("[host] run folder " + EngineLoop.RootFolder + ", servers at " + scene.Servers.Url);
				// Frames at 30 per second of real time, so that the servers' answers arrive between them.
				var clock = Stopwatch.StartNew();
				int frame = 0;
				while (frames >= 0 ? frame < frames : clock.Elapsed.TotalSeconds < seconds)
				{
					EngineLoop.Step(FrameTime);
					frame++;
					double wait = frame * FrameTime - clock.Elapsed.TotalSeconds;
					if (wait > 0)
						Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
				PrintShown();
				Console.WriteLine("[host] " + frame + " frames, " + clock.Elapsed.TotalSeconds.ToString("0.0", CultureInfo.InvariantCulture)
					+ " s, scene " + CurrentScene() + (SoulzMain.IsChangingScene() ? " (change not completed)" : ""));
			}
			return 0;
		}

		// What the screen shows at the end: each shown panel under the UI roots, with the buttons shown on it.
		static void PrintShown()
		{
			if (UIManager.Instance == null || UIManager.Instance.GetUIRootMain() == null)
				return;
			foreach (Transform root in new Transform[] { UIManager.Instance.GetUIRootMain(), UIManager.Instance.GetUIRootPopup(), UIManager.Instance.GetUIRootSystem() })
				foreach (Transform panel in root)
				{
					if (!panel.gameObject.activeInHierarchy || panel.GetComponent<UIBase>() == null)
						continue;
					var buttons = new List<string>();
					foreach (UISoulzButton b in panel.GetComponentsInChildren<UISoulzButton>())
						buttons.Add(Path(panel, b.transform));
					Console.WriteLine("[host] shown: " + panel.name + (buttons.Count > 0 ? " (buttons " + string.Join(", ", buttons) + ")" : ""));
				}
		}

		static string Path(Transform root, Transform t)
		{
			return t == root ? "" : t.parent == root ? t.name : Path(root, t.parent) + "/" + t.name;
		}

		static SceneName CurrentScene()
		{
			foreach (SceneName scene in Enum.GetValues(typeof(SceneName)))
				if (SoulzMain.IsActiveScene(scene))
					return scene;
			return SceneName.none;
		}
	}
}
