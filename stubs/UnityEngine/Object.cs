// Stand-in for UnityEngine's Object and ScriptableObject (engine not available here): the null rule, destroying,
// instantiating and finding objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int _ids;
		internal static readonly List<(Object o, float t)> _pending = new List<(Object, float)>();
		readonly int _id = ++_ids;
		string _name = "";
		internal bool _destroyed, _dying;

		public string name
		{
			get => this is Component c ? c.gameObject.name : _name;
			set { if (this is Component c) c.gameObject.name = value; else _name = value; }
		}

		public int GetInstanceID() => _id;

		// A destroyed object equals null, as in the engine.
		static bool Dead(Object p) => p is null || p._destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object p) => !Dead(p);
		public override bool Equals(object p) => p is Object o ? this == o : p == null && _destroyed;
		public override int GetHashCode() => _id;

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!Dead(obj)) _pending.Add((obj, Time.time + t));
		}

		public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);

		public static void DestroyImmediate(Object obj) => DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			var o = target is Component c ? c.gameObject : target as GameObject;
			// A child object here silently marks its root as kept, whereas Unity warns that
			// DontDestroyOnLoad only works for root GameObjects or components on them.
			if (o is object) o.transform.Root().gameObject._keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, 0, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, 1, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, 2, position, rotation);

		public static T FindObjectOfType<T>() where T : Object
		{
			var r = FindObjectsOfType<T>();
			return r.Length > 0 ? r[0] : null;
		}

		// Live objects on active game objects, in creation order.
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only game objects and their components are scanned, so a ScriptableObject is never
			// returned here, whereas Unity's FindObjectsOfType also returns loaded
			// ScriptableObject instances.
			var r = new List<T>();
			foreach (var o in GameObject._all.ToArray())
			{
				if (!o.activeInHierarchy) continue;
				if (o is T g) r.Add(g);
				foreach (var c in o._components) if (c is T t) r.Add(t);
			}
			return r.ToArray();
		}

		// Destroys the objects whose time has come (end of frame).
		internal static void DestroyDue()
		{
			for (int i; (i = _pending.FindIndex(o => o.t <= Time.time + 1e-4f)) >= 0;)
			{
				var o = _pending[i].o;
				_pending.RemoveAt(i);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object p)
		{
			if (Dead(p) || p._dying) return;
			// A Transform is skipped here without a message, whereas Unity refuses to destroy a
			// Transform component and logs an error telling the caller to destroy the game object
			// instead.
			if (p is Transform) return;
			if (p is GameObject g)
			{
				var all = g.Hierarchy(true);
				foreach (var o in all) o._dying = true;
				foreach (var o in all) foreach (var c in o._components.ToArray()) if (c is MonoBehaviour m) MonoBehaviour.Sleep(m);
				foreach (var o in all) foreach (var c in o._components.ToArray()) if (c is MonoBehaviour m && m._awake && !m._destroyed) MonoBehaviour.Call(m, "OnDestroy");
				g.transform.Detach();
				foreach (var o in all)
				{
					foreach (var c in o._components) c._destroyed = true;
					o._destroyed = true;
					GameObject._all.Remove(o);
				}
				return;
			}
			p._dying = true;
			if (p is MonoBehaviour b)
			{
				MonoBehaviour.Sleep(b);
				if (b._awake) MonoBehaviour.Call(b, "OnDestroy");
			}
			if (p is Component k) k.gameObject._components.Remove(k);
			p._destroyed = true;
		}

		// Clones as the engine's serializer does; pMode 0: at the original's world pose, 1: under pParent with the
		// original's local pose, 2: at the given world pose.
		static Object Clone(Object p, Transform pParent, int pMode, Vector3 pPosition, Quaternion pRotation)
		{
			if (Dead(p)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var go = p as GameObject ?? (p as Component)?.gameObject;
			if (go is null)
			{
				var r = (Object)StandInSerialization.New(p.GetType());
				map[p] = r;
				StandInSerialization.CopyInto(p, r, map);
				r.name = p.name + "(Clone)";
				return r;
			}
			var made = new List<GameObject>();
			var pairs = new List<(Component, Component)>();
			var root = Duplicate(go, null, map, made, pairs);
			foreach (var (a, b) in pairs) StandInSerialization.CopyInto(a, b, map);
			root.name = go.name + "(Clone)";
			var t = root.transform;
			if (pMode == 1 && pParent is object) t.Attach(pParent);
			if (pMode == 0) { pPosition = go.transform.position; pRotation = go.transform.rotation; }
			if (pMode != 1) { t.position = pPosition; t.rotation = pRotation; }
			foreach (var o in made) if (o.activeInHierarchy) foreach (var c in o._components.ToArray()) if (c is MonoBehaviour m) MonoBehaviour.Wake(m);
			return (Object)map[p];
		}

		static GameObject Duplicate(GameObject p, Transform pParent, Dictionary<object, object> pMap, List<GameObject> pMade, List<(Component, Component)> pPairs)
		{
			var r = new GameObject(p.name) { _active = p._active, layer = p.layer, tag = p.tag };
			pMade.Add(r);
			pMap[p] = r;
			var t = r.transform;
			var s = p.transform;
			pMap[s] = t;
			if (pParent is object) t.Attach(pParent);
			t.localPosition = s.localPosition;
			t.localRotation = s.localRotation;
			t.localScale = s.localScale;
			foreach (var c in p._components)
			{
				if (c is Transform) continue;
				var n = r.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				pMap[c] = n;
				pPairs.Add((c, n));
			}
			foreach (var o in s._children.ToArray()) Duplicate(o.gameObject, t, pMap, pMade, pPairs);
			return r;
		}
	}

	public class ScriptableObject : Object
	{
	}
}
