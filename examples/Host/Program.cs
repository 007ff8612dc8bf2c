// The start: builds the boot scene (BootScene), runs the engine stand-in's frames for a number of seconds or frames,
// printing the log, and exits.
//   dotnet run --project examples/Host [-- <seconds> | --seconds S | --frames N] [--run <folder>]
using System;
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
				Console.WriteLine("[host] " + frame + " frames, " + clock.Elapsed.TotalSeconds.ToString("0.0", CultureInfo.InvariantCulture)
					+ " s, scene " + CurrentScene() + (SoulzMain.IsChangingScene() ? " (change not completed)" : ""));
			}
			return 0;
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
