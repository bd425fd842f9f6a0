// Stand-in for Unity's UnityEngine.Time (engine not available here).
namespace UnityEngine
{
	/// <summary>
	/// Frame time, advanced by EngineHost.Frame. realtimeSinceStartup is the sum of the frames'
	/// unscaled times (the host paces frames in real time, so it follows the clock there).
	/// </summary>
	public static class Time
	{
		internal static float _Time;
		internal static float _DeltaTime;
		internal static float _UnscaledTime;
		internal static float _UnscaledDeltaTime;
		internal static float _LevelLoadTime;
		internal static int _FrameCount;
		private static float _TimeScale = 1f;

		public static float time { get { return _Time; } }

		/// <summary>The last frame's time, scaled by timeScale.</summary>
		public static float deltaTime { get { return _DeltaTime; } }

		public static float unscaledDeltaTime { get { return _UnscaledDeltaTime; } }

		public static float realtimeSinceStartup { get { return _UnscaledTime; } }

		public static float timeSinceLevelLoad { get { return _Time - _LevelLoadTime; } }

		public static int frameCount { get { return _FrameCount; } }

		public static float timeScale { get { return _TimeScale; } set { _TimeScale = value < 0f ? 0f : value; } }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void Advance(float deltaTime)
		{
			if (deltaTime < 0f)
			{
				deltaTime = 0f;
			}
			_FrameCount++;
			_UnscaledDeltaTime = deltaTime;
			_UnscaledTime += deltaTime;
			_DeltaTime = deltaTime * _TimeScale;
			_Time += _DeltaTime;
		}

		internal static void Reset()
		{
			_Time = 0f;
			_DeltaTime = 0f;
			_UnscaledTime = 0f;
			_UnscaledDeltaTime = 0f;
			_LevelLoadTime = 0f;
			_FrameCount = 0;
			_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
