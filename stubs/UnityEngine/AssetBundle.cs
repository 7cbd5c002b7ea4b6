// Stand-in for UnityEngine's AssetBundle and its requests (engine not available here).
// A stand-in bundle file is text, one asset path a line; a listed asset is the one registered with StandIn.Asset
// as "bundle name/asset path", as the asset path, or as the path's bare file name.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string[] paths;

		internal AssetBundle(string pName, byte[] pData)
		{
			name = pName;
			paths = Encoding.UTF8.GetString(pData).Split('\n').Select(o => o.Trim()).Where(o => o.Length > 0 && !o.StartsWith("#")).ToArray();
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (File.Exists(path)) return new AssetBundle(Path.GetFileNameWithoutExtension(path), File.ReadAllBytes(path));
			Debug.LogError("Unable to open archive file: " + path);
			return null;
		}

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(new AssetBundle("", binary));

		public string[] GetAllAssetNames() => (string[])paths.Clone();

		public bool Contains(string name) => Listed(name) != null;

		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
		public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(LoadAsset<T>(name));

		public void Unload(bool unloadAllLoadedObjects) => paths = new string[0];

		string Listed(string name) => paths.FirstOrDefault(o => string.Equals(o, name, StringComparison.OrdinalIgnoreCase)
			|| string.Equals(Path.GetFileNameWithoutExtension(o), name, StringComparison.OrdinalIgnoreCase));

		Object LoadAsset(string name, Type type)
		{
			string path = Listed(name);
			return path == null ? null : Resources.Find(this.name + "/" + path, type) ?? Resources.Find(path, type) ?? Resources.Find(Path.GetFileNameWithoutExtension(path), type);
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest(AssetBundle pBundle) : base(1) => assetBundle = pBundle;

		public AssetBundle assetBundle { get; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object pAsset) : base(1) => asset = pAsset;

		public Object asset { get; }
	}
}
