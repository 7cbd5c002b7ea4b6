// Stand-in for UnityEngine.SceneManagement (engine not available here): a scene is what its builder, registered
// with StandIn.Scene, creates.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal Scene(string pName) => name = pName;

		public string name { get; }
		public bool isLoaded => SceneManager._loaded.Contains(name ?? "");
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		internal static readonly HashSet<string> _loaded = new HashSet<string>();
		internal static string _active = "";

		// The engine loads at the next frame; an async load a frame later.
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => new AsyncOperation(1, () => Load(sceneName, mode));

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => new AsyncOperation(2, () => Load(sceneName, mode));

		/// <summary>
		/// Any name gives a scene, unlike Unity, which gives an invalid scene when no loaded scene
		/// has that name.
		/// </summary>
		public static Scene GetSceneByName(string name) => new Scene(name);

		static void Load(string pName, LoadSceneMode pMode)
		{
			if (pMode == LoadSceneMode.Single)
			{
				foreach (var o in GameObject._all.ToArray()) if (o.transform._parent is null && !o._keep) Object.DestroyNow(o);
				_loaded.Clear();
				_active = pName;
				Time.LevelLoaded();
			}
			_loaded.Add(pName);
			if (_builders.TryGetValue(pName, out var build)) build();
			else Debug.Log("Scene '" + pName + "' is empty.");
		}

		internal static void Reset()
		{
			_builders.Clear();
			_loaded.Clear();
			_active = "";
		}
	}
}
