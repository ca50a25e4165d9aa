// Stand-in for UnityEngine.Time: game time advanced by the player's fixed step.
namespace UnityEngine
{
	public static class Time
	{
		static float s_TimeScale = 1f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float deltaTime => Engine.FixedStep * s_TimeScale;
		/// <summary>Unscaled seconds of game time (frames times the fixed step), so runs are repeatable.</summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }
		public static int frameCount { get; private set; }

		internal static void Reset() { frameCount = 0; time = unscaledTime = 0f; s_TimeScale = 1f; }

		internal static void Advance(float step)
		{
			frameCount++;
			time += step * s_TimeScale;
			unscaledTime += step;
		}
	}
}
