// Stand-in for UnityEngine's WWW (engine not available here): a local file (plain path or file:// URL) loads on the
// next frame; a remote address fails as it does with no network.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		readonly AsyncOperation operation;
		byte[] data;
		AssetBundle bundle;

		public WWW(string url)
		{
			this.url = url;
			operation = new AsyncOperation(1, Fetch);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		public string url { get; }
		public bool isDone => operation.isDone;
		public float progress => operation.progress;
		public string error { get; private set; }
		public byte[] bytes => data ?? new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);

		public AssetBundle assetBundle => data == null ? null : bundle ??= new AssetBundle(Path.GetFileNameWithoutExtension(LocalPath), data);

		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => data == null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(LocalPath) };

		public void Dispose() => data = null;

		string LocalPath => url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;

		void Fetch()
		{
			if (url.Contains("://") && !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) error = "Cannot resolve destination host";
			else if (File.Exists(LocalPath)) data = File.ReadAllBytes(LocalPath);
			else error = "Couldn't open file " + LocalPath;
		}
	}
}

namespace UnityEngine.Networking
{
	// Only named by a using line of the scripts.
	public class UnityWebRequest { }
}
