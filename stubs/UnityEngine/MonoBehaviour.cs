// Stand-in for UnityEngine's MonoBehaviour (engine not available here): the messages, found by reflection whatever
// their access, the most derived declaration first.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal bool _awake, _started, _on;

		static MethodInfo Method(Type t, string pName, int pCount)
		{
			lock (_methods)
			{
				if (_methods.TryGetValue((t, pName, pCount), out var r)) return r;
				for (var b = t; r == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
					r = Array.Find(b.GetMethods(ALL), o => o.Name == pName && !o.IsAbstract && o.GetParameters().Length == pCount);
				return _methods[(t, pName, pCount)] = r;
			}
		}

		internal static void Call(MonoBehaviour p, string pName, int pCount = 0, object pValue = null)
		{
			var m = Method(p.GetType(), pName, pCount);
			if (m == null) return;
			// A message declared as returning IEnumerator, such as Start, only gets its enumerator
			// made here and its body never runs, unlike Unity, which runs an IEnumerator Start as
			// a coroutine.
			try { m.Invoke(p, pCount == 0 ? null : new[] { pValue }); }
			catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
		}

		// Awake once, then OnEnable if enabled; called while the object is active in the hierarchy.
		internal static void Wake(MonoBehaviour p)
		{
			if (p._destroyed) return;
			if (!p._awake)
			{
				p._awake = true;
				Call(p, "Awake");
			}
			if (!p._on && p._enabled && !p._dying && !p._destroyed && p.gameObject.activeInHierarchy)
			{
				p._on = true;
				Call(p, "OnEnable");
			}
		}

		internal static void Sleep(MonoBehaviour p)
		{
			if (!p._on) return;
			p._on = false;
			Call(p, "OnDisable");
		}

		internal static void Enabled(MonoBehaviour p)
		{
			if (!p._awake || p._dying || !p.gameObject.activeInHierarchy) return;
			if (p._enabled) Wake(p);
			else Sleep(p);
		}

		// After an object's active state in the hierarchy may have changed (SetActive, a new parent).
		internal static void Activation(GameObject p, bool pWas)
		{
			var now = p.activeInHierarchy;
			if (now == pWas) return;
			foreach (var o in p.Hierarchy(true))
				foreach (var c in o._components.ToArray())
					if (c is MonoBehaviour m)
					{
						if (!now) Sleep(m);
						else if (o.activeInHierarchy) Wake(m);
					}
		}

		internal static void Send(GameObject p, string pName, object pValue)
		{
			if (!p.activeInHierarchy) return;
			var found = false;
			foreach (var c in p._components.ToArray())
			{
				if (!(c is MonoBehaviour m)) continue;
				var n = Method(m.GetType(), pName, 1) != null ? 1 : Method(m.GetType(), pName, 0) != null ? 0 : -1;
				if (n < 0) continue;
				found = true;
				Call(m, pName, n, pValue);
			}
			if (!found) Debug.LogError("SendMessage " + pName + " has no receiver!");
		}

		internal static List<MonoBehaviour> All()
		{
			var r = new List<MonoBehaviour>();
			foreach (var o in GameObject._all) foreach (var c in o._components) if (c is MonoBehaviour m) r.Add(m);
			return r;
		}
	}
}
