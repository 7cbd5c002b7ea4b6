/*
 * A single persistent object, created by Init and kept across scene loads, loads its settings from
 * a JSON text resource and then starts the input manager. Each frame, Update raises __update,
 * counts down the timed waits, then processes input and OOPManager. OnSceneChange drops the
 * scene-scoped waits and flushes the scene scope of events, input and bundles, while global-scoped
 * items survive. Wait and Wait_Remove work on the instance, so Init must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CymeLio
{
	public class Global : MonoBehaviour
	{
		public enum Scope
		{
			Global,
			Scene
		}

		public class WaitItem
		{
			public Scope scope = Scope.Scene;
			public float time;
			public bool unscaled;
			public Action action;
		}

		public static Global instance;
		public static Scenes.Scene scene;

		public GlobalBuildSettings settings = new GlobalBuildSettings { variables = new List<GlobalBuildVariable>() };
		public event Action __update;

		private List<WaitItem> waits = new List<WaitItem>();

		public static void Init()
		{
			// Later calls return at once, so the settings load and the input manager start only
			// once.
			if (instance != null) return;

			GameObject o = new GameObject("Global");
			DontDestroyOnLoad(o);
			instance = o.AddComponent<Global>();

			TextAsset oSettings = Resources.Load<TextAsset>("GlobalBuildSettings");
			// Fields missing from the JSON keep their defaults, and when there is no such resource
			// all the defaults stand.
			if (oSettings != null) JsonUtility.FromJsonOverwrite(oSettings.text, instance.settings);

			InputManager.Init();
		}

		public static void OnSceneChange()
		{
			// WaitItem defaults to Scene scope, so every wait is dropped here unless its scope is
			// set to Global.
			if (instance != null) instance.waits.RemoveAll(o => o.scope == Scope.Scene);

			EventManager.Flush(EventManager.EventScope.Scene);
			InputManager.Flush(InputManager.InputScope.Scene);
			Bundles.BundleManager.Flush(Bundles.BundleManager.Scope.Scene);
		}

		[Obsolete("Say whether the wait counts real time: Wait(seconds, action, unscaled).")]
		public WaitItem Wait(float pSeconds, Action pAction)
		{
			return Wait(pSeconds, pAction, false);
		}

		// pUnscaled: the wait counts real time, so it runs while the game is paused.
		public WaitItem Wait(float pSeconds, Action pAction, bool pUnscaled)
		{
			WaitItem rItem = new WaitItem { time = pSeconds, unscaled = pUnscaled, action = pAction };
			waits.Add(rItem);
			return rItem;
		}

		public void Wait_Remove(WaitItem pItem)
		{
			waits.Remove(pItem);
		}

		private void Wait_Update()
		{
			// A copy, so actions may add or remove waits while the loop runs.
			WaitItem[] oWaits = waits.ToArray();
			for (int i = 0; i < oWaits.Length; i++)
			{
				WaitItem o = oWaits[i];
				o.time -= o.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
				// The wait is removed before its action runs, and an item already removed by an
				// earlier action does not fire. Example: time 0.5 at 0.2 seconds a frame goes 0.3,
				// 0.1, -0.1 and fires on the third frame.
				if (o.time <= 0 && waits.Remove(o)) o.action();
			}
		}

		private void Update()
		{
			if (__update != null) __update();
			Wait_Update();
			InputManager.Process();
			OOPManager.Update();
		}
	}
}
