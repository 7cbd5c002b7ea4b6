// Stand-in for UnityEngine's JsonUtility (engine not available here): the engine serializer's field rules over System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		const int MAX_DEPTH = 10;

		public static string ToJson(object obj) => ToJson(obj, false);

		public static string ToJson(object obj, bool prettyPrint)
		{
			// Unity also throws an ArgumentException here for engine objects other than
			// MonoBehaviour and ScriptableObject, but this stub serializes any object.
			if (obj == null) return "";
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj, obj.GetType(), 0);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			// Unity also throws here for a null or abstract type, but this stub checks only for
			// engine objects.
			if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			object obj = New(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			// Malformed JSON throws System.Text.Json's JsonException here, where Unity throws an
			// ArgumentException reporting a parse error.
			using var doc = JsonDocument.Parse(json);
			// A null objectToOverwrite throws NullReferenceException here, where Unity throws
			// ArgumentNullException.
			ReadObject(doc.RootElement, objectToOverwrite, objectToOverwrite.GetType(), 0);
		}

		// The engine's field rules, less references to engine objects.
		static bool Serialized(Type t) => StandInSerialization.IsSerializable(t) && !typeof(Object).IsAssignableFrom(Element(t) ?? t);

		static bool Composite(Type t) => !t.IsPrimitive && !t.IsEnum && t != typeof(string) && Element(t) == null;

		static Type Element(Type t) =>
			t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		static object New(Type t) => StandInSerialization.New(t);

		static IEnumerable<FieldInfo> Fields(Type t, int depth)
		{
			foreach (FieldInfo f in StandInSerialization.Fields(t))
				if (Serialized(f.FieldType) && (depth < MAX_DEPTH || !Composite(Element(f.FieldType) ?? f.FieldType))) yield return f;
		}

		static void WriteObject(Utf8JsonWriter w, object obj, Type t, int depth)
		{
			w.WriteStartObject();
			foreach (FieldInfo f in Fields(t, depth))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, f.GetValue(obj), f.FieldType, depth);
			}
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object value, Type t, int depth)
		{
			Type e = Element(t);
			if (t == typeof(string)) w.WriteStringValue((string)value ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)value);
			else if (t == typeof(float)) w.WriteNumberValue((float)value);
			else if (t == typeof(double)) w.WriteNumberValue((double)value);
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)value);
			else if (t.IsPrimitive || t.IsEnum) w.WriteNumberValue(Convert.ToInt64(value));
			else if (e != null)
			{
				w.WriteStartArray();
				if (value != null) foreach (object item in (IEnumerable)value) WriteValue(w, item, e, depth);
				w.WriteEndArray();
			}
			else WriteObject(w, value ?? New(t), t, depth + 1);
		}

		static void ReadObject(JsonElement json, object obj, Type t, int depth)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in Fields(t, depth))
				if (json.TryGetProperty(f.Name, out JsonElement v) && Read(v, f.FieldType, f.GetValue(obj), depth, out object r)) f.SetValue(obj, r);
		}

		static bool Read(JsonElement v, Type t, object current, int depth, out object r)
		{
			r = null;
			Type e = Element(t);
			switch (v.ValueKind)
			{
				case JsonValueKind.String when t == typeof(string): r = v.GetString(); return true;
				case JsonValueKind.True or JsonValueKind.False when t == typeof(bool): r = v.GetBoolean(); return true;
				case JsonValueKind.Number when t.IsEnum: r = Enum.ToObject(t, v.GetInt64()); return true;
				case JsonValueKind.Number when t.IsPrimitive && t != typeof(bool):
					r = v.TryGetInt64(out long l) ? Convert.ChangeType(l, t) : Convert.ChangeType(v.GetDouble(), t);
					return true;
				case JsonValueKind.Array when e != null:
					var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
					foreach (JsonElement item in v.EnumerateArray()) items.Add(Read(item, e, null, depth, out object o) ? o : e == typeof(string) ? "" : New(e));
					if (t.IsArray) { var a = Array.CreateInstance(e, items.Count); items.CopyTo(a, 0); r = a; } else r = items;
					return true;
				case JsonValueKind.Object when Composite(t):
					r = current ?? New(t);
					ReadObject(v, r, t, depth + 1);
					return true;
			}
			return false;
		}
	}
}
