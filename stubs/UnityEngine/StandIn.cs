// The host's and the tests' handle on the engine stand-in (not Unity's API): runs frames, feeds input, registers
// scenes and assets, and resets the world between tests.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class StandIn
	{
		public static bool quitting;

		// One frame: input edges, due loads, Start, FixedUpdate steps, Update, LateUpdate, OnGUI, due destroys.
		public static void Frame(float deltaTime = 1f / 60f)
		{
			Time.Advance(deltaTime);
			Input.StandIn_FrameBegin();
			AsyncOperation.TickAll();
			var all = MonoBehaviour.All();
			foreach (var o in all)
				if (o._on && !o._started && !o._dying)
				{
					o._started = true;
					MonoBehaviour.Call(o, "Start");
				}
			while (Time.FixedStep()) Phase(all, "FixedUpdate");
			Phase(all, "Update");
			Phase(all, "LateUpdate");
			foreach (var o in Input.StandIn_GuiEvents()?.ToArray() ?? new Event[0])
			{
				Event.current = o;
				Phase(all, "OnGUI");
			}
			Event.current = null;
			Object.DestroyDue();
		}

		static void Phase(List<MonoBehaviour> p, string pName)
		{
			foreach (var o in p) if (o._on && o._started && !o._dying) MonoBehaviour.Call(o, pName);
		}

		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			for (var o = 0.0; o < seconds - 1e-6 && !quitting; o += deltaTime) Frame(deltaTime);
		}

		public static void Key(KeyCode key, bool down) => Input.StandIn_Key(key, down);
		public static void Mouse(Vector3 screenPosition, bool down) => Input.StandIn_Mouse(screenPosition, down);
		public static void Scene(string name, Action build) => SceneManager._builders[name] = build;
		public static void Asset(string path, Object asset) => Resources.StandIn_Asset(path, asset);

		// Destroys every object (OnDisable/OnDestroy run) and clears time, scenes, input, assets and quitting.
		public static void Reset()
		{
			for (var i = 0; i < 10 && GameObject._all.Count > 0; i++)
				foreach (var o in GameObject._all.ToArray()) if (o.transform._parent is null) Object.DestroyNow(o);
			GameObject._all.Clear();
			Object._pending.Clear();
			AsyncOperation._running.Clear();
			SceneManager.Reset();
			Time.Reset();
			quitting = false;
			Input.StandIn_Reset();
			Resources.StandIn_Reset();
		}
	}
}
