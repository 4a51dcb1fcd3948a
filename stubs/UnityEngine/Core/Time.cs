// Stands in for UnityEngine.Time: clocks that follow the EngineLoop's fixed 1/60 s frames.
namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD, unscaledD, nextFixed;
		internal static bool inFixed;
		static float dt;

		public static float time => (float)timeD;
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		/// <summary>
		/// The sum of the unscaled steps here, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => (float)unscaledD;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount => EngineLoop.FrameCount;

		internal static void Advance(float step)
		{
			dt = step * timeScale;
			timeD += dt;
			unscaledD += step;
		}

		internal static void Reset()
		{
			timeD = unscaledD = nextFixed = 0;
			dt = 0f;
			inFixed = false;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
