using UnityEngine.Profiling;

/// <summary>
/// Memory counters of the engine profiler, in bytes as long.
/// </summary>
public static class ProfilerEx
{
	public static long usedHeapSizeLong
	{
		get { return Profiler.usedHeapSizeLong; }
	}

	public static long GetTotalAllocatedMemoryLong()
	{
		return Profiler.GetTotalAllocatedMemoryLong();
	}

	public static long GetRuntimeMemorySizeLong(UnityEngine.Object _obj)
	{
		return Profiler.GetRuntimeMemorySizeLong(_obj);
	}

	public static long GetMonoUsedSizeLong()
	{
		return Profiler.GetMonoUsedSizeLong();
	}

	public static long GetMonoHeapSizeLong()
	{
		return Profiler.GetMonoHeapSizeLong();
	}
}
