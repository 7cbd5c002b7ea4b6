// Stand-in for UnityEngine's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> _all = new List<GameObject>();
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true, _keep;
		readonly Transform _transform;

		public GameObject(string name)
		{
			this.name = name;
			_all.Add(this);
			_transform = (Transform)Attach(new Transform());
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Takes any value here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is kept here; Unity throws for a tag not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (_transform._parent is null || _transform._parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (_active == value) return;
			var was = activeInHierarchy;
			_active = value;
			MonoBehaviour.Activation(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		// Required components first, then the serialization defaults, then Awake and OnEnable if active.
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent o in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (!o._type.IsAbstract && GetComponent(o._type) is null) AddComponent(o._type);
			var r = Attach((Component)Activator.CreateInstance(componentType, true));
			StandInSerialization.Defaults(r);
			if (r is MonoBehaviour m && activeInHierarchy) MonoBehaviour.Wake(m);
			return r;
		}

		public T GetComponent<T>()
		{
			foreach (var o in _components) if (o is T r) return r;
			return default;
		}

		public Component GetComponent(Type type) => _components.Find(o => type.IsInstanceOfType(o));

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var r = GetComponentsInChildren<T>(includeInactive);
			return r.Length > 0 ? r[0] : default;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			foreach (var o in Hierarchy(includeInactive)) foreach (var c in o._components) if (c is T t) r.Add(t);
			return r.ToArray();
		}

		internal Component Attach(Component p)
		{
			p._gameObject = this;
			_components.Add(p);
			return p;
		}

		// This object and its descendants, depth first; only the active ones unless pInactive.
		internal List<GameObject> Hierarchy(bool pInactive, List<GameObject> pList = null)
		{
			pList ??= new List<GameObject>();
			if (!pInactive && !activeInHierarchy) return pList;
			pList.Add(this);
			foreach (var o in _transform._children.ToArray()) o.gameObject.Hierarchy(pInactive, pList);
			return pList;
		}
	}
}
