// The start: builds the boot scene (BootScene), runs the engine stand-in's frames for a number of seconds or frames,
// printing the log, and exits. Each --tap is a button of a shown panel, its path as "[host] shown:" prints it, that the
// host presses (a tap: its onClick) once it is shown and active, then it waits for the next one.
//   dotnet run --project examples/Host [-- <seconds> | --seconds S | --frames N] [--run <folder>] [--tap <button>]...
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
			var taps = new Queue<string>();
			for (int i = 0; i < args.Length; i++)
			{
				string a = args[i];
				string next = i + 1 < args.Length ? args[i + 1] : null;
				if (a == "--frames" && next != null) { frames = int.Parse(next, CultureInfo.InvariantCulture); i++; }
				else if (a == "--seconds" && next != null) { seconds = double.Parse(next, CultureInfo.InvariantCulture); i++; }
				else if (a == "--run" && next != null) { runFolder = next; i++; }
				else if (a == "--tap" && next != null) { taps.Enqueue(next); i++; }
				else if (double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double s)) seconds = s;
				else
				{
					Console.Error.WriteLine("usage: Host [seconds] [--seconds S] [--frames N] [--run <folder>] [--tap <button>]...");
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
					if (taps.Count > 0 && Tap(taps.Peek()))
						taps.Dequeue();
					double wait = frame * FrameTime - clock.Elapsed.TotalSeconds;
					if (wait > 0)
						Thread.Sleep(TimeSpan.FromSeconds(wait));
				}
				PrintShown();
				// The app closes: its prefs are kept for the next start.
				Application.Quit();
				Console.WriteLine("[host] " + frame + " frames, " + clock.Elapsed.TotalSeconds.ToString("0.0", CultureInfo.InvariantCulture)
					+ " s, scene " + CurrentScene() + (SoulzMain.IsChangingScene() ? " (change not completed)" : ""));
			}
			return 0;
		}

		// What the screen shows at the end: each shown panel under the UI roots, with the buttons shown on it.
		static void PrintShown()
		{
			foreach (Transform panel in ShownPanels())
			{
				var buttons = new List<string>();
				foreach (UISoulzButton b in panel.GetComponentsInChildren<UISoulzButton>())
					buttons.Add(Path(panel, b.transform));
				Console.WriteLine("[host] shown: " + panel.name + (buttons.Count > 0 ? " (buttons " + string.Join(", ", buttons) + ")" : ""));
			}
		}

		static List<Transform> ShownPanels()
		{
			var shown = new List<Transform>();
			if (UIManager.Instance == null || UIManager.Instance.GetUIRootMain() == null)
				return shown;
			foreach (Transform root in new Transform[] { UIManager.Instance.GetUIRootMain(), UIManager.Instance.GetUIRootPopup(), UIManager.Instance.GetUIRootSystem() })
				foreach (Transform panel in root)
					if (panel.gameObject.activeInHierarchy && panel.GetComponent<UIBase>() != null)
						shown.Add(panel);
			return shown;
		}

		// Presses the button at the path on a shown panel when it is shown and active; false while there is none.
		static bool Tap(string path)
		{
			foreach (Transform panel in ShownPanels())
			{
				Transform t = panel.Find(path);
				UISoulzButton button = t == null ? null : t.GetComponent<UISoulzButton>();
				if (button == null || !button.gameObject.activeInHierarchy || !button.IsInteractable())
					continue;
				Console.WriteLine("[host] tap " + panel.name + "/" + path);
				button.onClick.Invoke();
				return true;
			}
			return false;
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
