// Stands in for UnityEngine.Profiling.Profiler: managed heap figures from the .NET GC.
using System;

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static long GetMonoHeapSize() => GC.GetGCMemoryInfo().HeapSizeBytes;
		public static long GetMonoUsedSize() => GC.GetTotalMemory(false);
	}
}
