// Stand-in for UnityEngine's Time (engine not available here): simulated time, advanced by StandIn.Frame.
namespace UnityEngine
{
	public static class Time
	{
		static double _time, _unscaled, _levelLoad, _fixed;
		static float _delta;
		static bool _inFixed;

		public static float time => (float)_time;
		public static float unscaledTime => (float)_unscaled;
		/// <summary>
		/// Simulated like unscaledTime, whereas Unity's reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup => (float)_unscaled;
		public static float timeSinceLevelLoad => (float)(_time - _levelLoad);
		public static float deltaTime => _inFixed ? fixedDeltaTime : _delta;
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float pDelta)
		{
			frameCount++;
			unscaledDeltaTime = pDelta;
			// Not capped, whereas Unity limits deltaTime to maximumDeltaTime.
			_delta = pDelta * timeScale;
			_time += _delta;
			_unscaled += pDelta;
		}

		// One more FixedUpdate step is due; deltaTime reads fixedDeltaTime meanwhile.
		internal static bool FixedStep()
		{
			_inFixed = _fixed + fixedDeltaTime <= _time + 1e-6;
			if (_inFixed) _fixed += fixedDeltaTime;
			return _inFixed;
		}

		internal static void LevelLoaded() => _levelLoad = _time;

		internal static void Reset()
		{
			_time = _unscaled = _levelLoad = _fixed = 0;
			_delta = unscaledDeltaTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
