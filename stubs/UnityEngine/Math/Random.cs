// Stand-in for UnityEngine's Random (engine not available here).
using System;

namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Seeded by System.Random's own default, and this class gives no way to set or read the
		/// seed, whereas Unity's Random offers InitState and state for repeatable runs.
		/// </summary>
		static readonly System.Random _random = new System.Random();

		public static float value => (float)(_random.Next(0, 16777217) / 16777216.0);
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max) => min < max ? _random.Next(min, max) : min > max ? min - _random.Next(0, min - max) : min;
		[Obsolete("Use Random.Range instead")] public static float RandomRange(float min, float max) => Range(min, max);
	}
}
