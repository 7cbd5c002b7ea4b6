// Stand-in for UnityEngine's Application (engine not available here).
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Only sets a flag here; Unity's Quit shuts the player down.
		/// </summary>
		public static void Quit() => StandIn.quitting = true;

		[Obsolete("Use SceneManager to determine what scenes have been loaded")]
		public static string loadedLevelName => SceneManager._active;

		public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

		/// <summary>
		/// Fixed here; Unity reports the system's language.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;

		public static string streamingAssetsPath => Path.GetFullPath("StreamingAssets");

		// $STANDIN_DATA, else ./.standin-data; made if missing, as the engine's is always there.
		public static string persistentDataPath
		{
			get
			{
				var r = Environment.GetEnvironmentVariable("STANDIN_DATA");
				r = Path.GetFullPath(string.IsNullOrEmpty(r) ? ".standin-data" : r);
				Directory.CreateDirectory(r);
				return r;
			}
		}

		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
	}

	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
