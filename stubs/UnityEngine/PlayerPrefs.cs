// Stand-in for UnityEngine's PlayerPrefs (engine not available here): kept in memory, Save() writes PlayerPrefs.json in persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		// Read at first use: {"int": {...}, "float": {...}, "string": {...}}.
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (!File.Exists(FilePath)) return prefs;
				using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
				foreach (var section in doc.RootElement.EnumerateObject())
					foreach (var p in section.Value.EnumerateObject())
						prefs[p.Name] = section.Name switch { "int" => p.Value.GetInt32(), "float" => p.Value.GetSingle(), _ => (object)p.Value.GetString() };
				return prefs;
			}
		}

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static void DeleteKey(string key) => Prefs.Remove(key);
		public static void DeleteAll() => Prefs.Clear();

		public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Prefs[key] = value;
		public static void SetFloat(string key, float value) => Prefs[key] = value;
		public static void SetString(string key, string value) => Prefs[key] = value ?? "";

		/// <summary>
		/// Prefs reach the file only here, whereas Unity also writes them when the application
		/// quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			using var stream = File.Create(FilePath);
			using var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
			w.WriteStartObject();
			foreach (string section in new[] { "int", "float", "string" })
			{
				w.WriteStartObject(section);
				foreach (var p in Prefs)
				{
					if (p.Value is int i && section == "int") w.WriteNumber(p.Key, i);
					else if (p.Value is float f && section == "float") w.WriteNumber(p.Key, f);
					else if (p.Value is string s && section == "string") w.WriteString(p.Key, s);
				}
				w.WriteEndObject();
			}
			w.WriteEndObject();
		}

		// Forgets the in-memory copy, as a new run of the program would; the next use reads the file again.
		internal static void StandIn_Reset() => prefs = null;
	}
}
