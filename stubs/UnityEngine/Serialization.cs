// Stand-in for the engine's serializer rules (engine not available here): which fields are kept, defaults on
// creation, and the deep copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class StandInSerialization
	{
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<FieldInfo>> _fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, List<FieldInfo>> _copied = new Dictionary<Type, List<FieldInfo>>();

		// Public or [SerializeField], not [NonSerialized], static, const or readonly; base classes' fields first.
		public static List<FieldInfo> Fields(Type t)
		{
			lock (_fields)
			{
				if (_fields.TryGetValue(t, out var r)) return r;
				r = new List<FieldInfo>();
				for (var b = t; b != null; b = b.BaseType)
				{
					var o = new List<FieldInfo>();
					foreach (var f in b.GetFields(ALL))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) o.Add(f);
					r.InsertRange(0, o);
				}
				return _fields[t] = r;
			}
		}

		// Primitives, enums, strings, engine objects and structs, [Serializable] classes and structs, and one-level
		// arrays and List<T> of those.
		public static bool IsSerializable(Type t) => IsSerializable(t, true);

		static bool IsSerializable(Type t, bool pContainer)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return pContainer && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return pContainer && IsSerializable(t.GetGenericArguments()[0], false);
			if (Engine(t)) return t.IsValueType || t == typeof(AnimationCurve) || t == typeof(Gradient);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		}

		static bool Engine(Type t) => t.Assembly == typeof(Object).Assembly;

		static bool List(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		internal static object New(Type t) => t.IsValueType || t.GetConstructor(ALL & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// The serialization defaults on creation: null serializable classes, lists and arrays get empty instances.
		internal static void Defaults(object p) => Defaults(p, new HashSet<Type> { p.GetType() });

		static void Defaults(object p, HashSet<Type> pPath)
		{
			foreach (var f in Fields(p.GetType()))
			{
				var t = f.FieldType;
				if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !IsSerializable(t)) continue;
				var o = f.GetValue(p);
				if (o == null)
				{
					if (t.IsArray) f.SetValue(p, Array.CreateInstance(t.GetElementType(), 0));
					else if (List(t)) f.SetValue(p, Activator.CreateInstance(t));
					else if (!pPath.Contains(t)) f.SetValue(p, o = New(t));
				}
				if (o != null && !t.IsArray && !List(t) && pPath.Add(t))
				{
					Defaults(o, pPath);
					pPath.Remove(t);
				}
			}
		}

		// Fields Instantiate copies: every field of an engine type, the serialized ones of the scripts' types.
		static List<FieldInfo> Copied(Type t)
		{
			lock (_copied)
			{
				if (_copied.TryGetValue(t, out var r)) return r;
				r = new List<FieldInfo>();
				for (var b = t; b != null && b != typeof(object) && b != typeof(Object) && b != typeof(Component) && b != typeof(Behaviour) && b != typeof(MonoBehaviour) && b != typeof(ScriptableObject); b = b.BaseType)
					foreach (var f in b.GetFields(ALL))
						if (Engine(b) || Fields(t).Contains(f) && IsSerializable(f.FieldType)) r.Add(f);
				return _copied[t] = r;
			}
		}

		internal static void CopyInto(object pFrom, object pTo, Dictionary<object, object> pMap, int pDepth = 0)
		{
			foreach (var f in Copied(pFrom.GetType())) f.SetValue(pTo, Copy(f.GetValue(pFrom), pMap, pDepth));
		}

		// A deep copy as the serializer makes it; objects of the cloned hierarchy are mapped to their clones.
		static object Copy(object p, Dictionary<object, object> pMap, int pDepth)
		{
			if (p is Object o) return pMap.TryGetValue(o, out var c) ? c : o;
			if (p == null || p is string || p is Delegate || pDepth > 10) return p;
			var t = p.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType && Engine(t)) return p;
			if (pMap.TryGetValue(p, out var r)) return r;
			if (p is Array a)
			{
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (var i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), pMap, pDepth + 1), i);
				r = n;
			}
			else if (p is IList l && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in l) n.Add(Copy(e, pMap, pDepth + 1));
				r = n;
			}
			else if (p is IDictionary d)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) n[Copy(e.Key, pMap, pDepth + 1)] = Copy(e.Value, pMap, pDepth + 1);
				r = n;
			}
			else if (Engine(t) || IsSerializable(t))
			{
				r = New(t);
				if (!t.IsValueType) pMap[p] = r;
				CopyInto(p, r, pMap, pDepth + 1);
				return r;
			}
			else return p;
			if (!t.IsValueType) pMap[p] = r;
			return r;
		}
	}
}
