using System.Diagnostics;

/// <summary>
/// Times one loading step: Begin starts the clock, End logs the step's label with the time spent
/// since Begin.
/// </summary>
public static class ProfileLoading
{
	private static Stopwatch m_stopwatch = new Stopwatch();

	public static void Begin()
	{
		m_stopwatch.Reset();
		m_stopwatch.Start();
	}

	public static void End(string _label)
	{
		m_stopwatch.Stop();
		if (SoulzMain.IsShowLog())
		{
			UnityEngine.Debug.Log(string.Format("[ProfileLoading] {0}: {1} ms", _label, m_stopwatch.ElapsedMilliseconds));
		}
	}
}
