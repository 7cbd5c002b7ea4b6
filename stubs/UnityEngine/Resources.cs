// Stand-in for UnityEngine's Resources, ResourceRequest and TextAsset (engine not available here): assets registered
// by path, and text assets read from files under ./Resources/ or the program's own Resources/ folder (the build's).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new();
		static readonly Dictionary<string, TextAsset> files = new();

		public static Object Load(string path) => Find(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Find(path, typeof(T));
		/// <summary>
		/// The asset is loaded during the call, whereas Unity loads it in the background.
		/// </summary>
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Load(path));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var p in files)
				if (p.Value == assetToUnload) { files.Remove(p.Key); break; }
		}

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(1);

		/// <summary>
		/// Only registered objects and text assets read from files are found, whereas Unity's Load
		/// finds assets of any type placed in a Resources folder.
		/// </summary>
		internal static Object Find(string path, Type type)
		{
			if (registered.TryGetValue(path, out Object asset) && asset != null && type.IsInstanceOfType(asset)) return asset;
			if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
			if (files.TryGetValue(path, out TextAsset text)) return text;
			foreach (string dir in new[] { "Resources", Path.Combine(AppContext.BaseDirectory, "Resources") })
				foreach (string ext in new[] { ".txt", ".bytes", ".json", "" })
				{
					string file = Path.Combine(dir, path + ext);
					if (File.Exists(file)) return files[path] = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				}
			return null;
		}

		internal static void StandIn_Asset(string path, Object asset) => registered[path] = asset;

		internal static void StandIn_Reset()
		{
			registered.Clear();
			files.Clear();
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal ResourceRequest(Object pAsset) : base(1) => asset = pAsset;

		public Object asset { get; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;

		public TextAsset(string text) => data = Encoding.UTF8.GetBytes(text ?? "");
		internal TextAsset(byte[] pData) => data = pData;

		public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
		public byte[] bytes => (byte[])data.Clone();
	}
}
