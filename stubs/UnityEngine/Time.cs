// Stand-in for the game engine's scripting API (UnityEngine): Time, the simulated clock advanced by Host.Step.
namespace UnityEngine
{
	/// <summary>Simulated, deterministic game time; Host.Step advances it frame by frame.</summary>
	public static class Time
	{
		internal static float s_time;
		internal static float s_deltaTime;
		internal static float s_realtimeSinceStartup;
		internal static int s_frameCount;

		/// <summary>Game time in seconds at the start of this frame.</summary>
		public static float time
		{
			get { return s_time; }
		}

		/// <summary>Seconds the last frame took (the fixed step inside FixedUpdate).</summary>
		public static float deltaTime
		{
			get { return s_deltaTime; }
		}

		/// <summary>The interval between FixedUpdate calls.</summary>
		public static float fixedDeltaTime
		{
			get { return 0.02f; }
		}

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		/// <summary>Simulated seconds since start (advances with the frames, like time).</summary>
		public static float realtimeSinceStartup
		{
			get { return s_realtimeSinceStartup; }
		}

		/// <summary>Seconds since the last LoadLevel took effect.</summary>
		public static float timeSinceLevelLoad
		{
			get { return s_time - Runtime.s_levelLoadTime; }
		}

		internal static void Reset()
		{
			s_time = 0f;
			s_deltaTime = 0f;
			s_realtimeSinceStartup = 0f;
			s_frameCount = 0;
		}
	}
}
