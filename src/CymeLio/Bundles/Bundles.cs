/*
 * Loads an asset bundle through a fallback sequence of sources and keeps a static registry of
 * bundles by name. Load starts the current step, outside code polls Request_IsDone and
 * Request_Error, and Loaded is called once a step finishes. When a step fails, Request_Error moves
 * to the next one and restarts Load. Loaded takes the bundle, records its asset names,
 * instantiates auto-load prefabs and raises __loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace CymeLio.Bundles
{
	[System.Serializable]
	public class Bundle
	{
		public enum State : int
		{
			Idle,
			Loading,
			Loaded,
			Error
		}

		/// <summary>
		/// The combined values are fallback orders resolved through LOAD_PATHWAYS, so the switches
		/// in this class only handle Resource, Streaming and Remote.
		/// </summary>
		public enum LoadPathway : int
		{
			Resource,
			Streaming,
			Remote,
			RemoteResources,
			RemoteStreamingResources,
			StreamingRemote
		}

		public string name;
		public int version;
		[Tooltip("Use this if you are having caching problems loading bundles from the web.")]
		public bool tryOverrideWebCache = false;
		/// <summary>
		/// paths[i] is read for step i of the chosen sequence, so RemoteResources needs a URL at
		/// index 0 and a Resources path at index 1.
		/// </summary>
		public string[] paths;
		public LoadPathway loadPathway;
		public BundleManager.Scope scope;

		[HideInInspector]
		public List<string> assetPaths = new List<string>();
		public List<BundleAutoLoadItem> autoLoad;

		[HideInInspector]
		public AssetBundle bundle;

		[HideInInspector]
		public State state;

		private WWW wwwRequest;
		private AssetBundleCreateRequest resourceRequest;
		private int loadPathIndex = 0;

		/// <summary>
		/// Indexed by the integer value of LoadPathway, so its order must match the enum's.
		/// </summary>
		private static readonly List<LoadPathway[]> LOAD_PATHWAYS = new List<LoadPathway[]>()
		{
			new LoadPathway[] { LoadPathway.Resource },
			new LoadPathway[] { LoadPathway.Streaming },
			new LoadPathway[] { LoadPathway.Remote },
			new LoadPathway[] { LoadPathway.Remote, LoadPathway.Resource },
			new LoadPathway[] { LoadPathway.Remote, LoadPathway.Resource, LoadPathway.Streaming },
			new LoadPathway[] { LoadPathway.Streaming, LoadPathway.Remote }
		};

		//Invoked When Bundle Has Loaded
		public event System.Action __loaded;

		/// <summary>
		/// Unloads the bundle and every object loaded from it, then leaves the entry Idle so Load
		/// can run again; assetPaths stays empty until Loaded rebuilds it.
		/// </summary>
		public void Flush()
		{
			if (bundle != null)
			{
				bundle.Unload(true);
			}

			bundle = null;
			assetPaths.Clear();
			state = State.Idle;
		}

		/// <summary>
		/// Entries missing from the bundle or not GameObjects are logged and skipped.
		/// </summary>
		public void AutoLoad()
		{
			if (autoLoad != null)
			{
				for (int i = 0; i < autoLoad.Count; i++)
				{
					if (bundle.Contains(autoLoad[i].name) == true)
					{
						Object asset = bundle.LoadAsset(autoLoad[i].name);
						if (asset is GameObject)
						{
							GameObject go = Object.Instantiate(asset) as GameObject;

							//Store Local Values
							Vector3 localPosition = go.transform.localPosition;
							Quaternion localRotation = go.transform.localRotation;
							Vector3 localScale = go.transform.localScale;

							//Set Into Container With Local Values
							if (autoLoad[i].container != null)
							{
								go.transform.parent = autoLoad[i].container.transform;
								go.transform.localPosition = localPosition;
								go.transform.localRotation = localRotation;
								go.transform.localScale = localScale;
							}
						}
						else
						{
							Debug.LogWarning("AutoLoad object not a GameObject: " + autoLoad[i].name);
						}
					}
					else
					{
						Debug.LogWarning("AutoLoad object not found in bundle: " + autoLoad[i].name);
					}
				}
			}
		}

		public void Load()
		{
			if (bundle == null && state == State.Idle)
			{
				state = State.Loading;
				string path;

				switch (LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
				{
					case LoadPathway.Resource:
						path = paths[loadPathIndex];
						Debug.Log("Bundles: Loading from Resources (" + path + ")");
						try
						{
							// If the asset is missing or not a TextAsset, the cast gives null,
							// reading bytes throws, and the catch marks the step as failed.
							TextAsset data = Resources.Load(path) as TextAsset;
							resourceRequest = AssetBundle.LoadFromMemoryAsync(data.bytes);
						}
						catch
						{
							Debug.Log("Load Error: " + path);
							resourceRequest = null;
							state = State.Error;
						}
						break;

					case LoadPathway.Streaming:
						path = Application.streamingAssetsPath + "/" + paths[loadPathIndex];
						Debug.Log("Bundles: Loading from Streaming Assets (" + path + ")");
						
						if (path.Contains("file://") == true)
						{
							Debug.Log("Bundles: Loading As Web Request");
							wwwRequest = WWW.LoadFromCacheOrDownload(tryOverrideWebCache ? path + "?xCache=" + MathHelper.ShortUniqueID() : path, version);
						}
						else
						{
							if (File.Exists(path) == true)
							{
								wwwRequest = null;
								bundle = AssetBundle.LoadFromFile(path);
								if (bundle == null)
								{
									state = State.Error;
								}
							}
							else
							{
								Debug.Log("Load Error (File Not Found): " + path);
								state = State.Error;
							}
						}
						break;

					case LoadPathway.Remote:
						Debug.Log("Bundles: Loading from Remote: " + paths[loadPathIndex]);
						path = tryOverrideWebCache ? paths[loadPathIndex] + "?xCache=" + MathHelper.ShortUniqueID() : paths[loadPathIndex];
						wwwRequest = WWW.LoadFromCacheOrDownload(path, version);
						break;
				}
			}
		}

		/// <summary>
		/// For a direct file load the bundle is already set, so the switch changes nothing.
		/// </summary>
		public void Loaded()
		{
			state = State.Loaded;

			switch (LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
			{
				case LoadPathway.Resource:
					bundle = resourceRequest.assetBundle;
					break;
				case LoadPathway.Streaming:
					if (wwwRequest != null)
					{
						if (wwwRequest.error == null)
						{
							bundle = wwwRequest.assetBundle;
							wwwRequest.Dispose();
						}
					}
					break;
				case LoadPathway.Remote:
					if (wwwRequest.error == null)
					{
						bundle = wwwRequest.assetBundle;
					}
					wwwRequest.Dispose();
					break;
			}
			wwwRequest = null;
			resourceRequest = null;

			if (bundle != null)
			{
				assetPaths = new List<string>(bundle.GetAllAssetNames());
				AutoLoad();

				if (__loaded != null)
				{
					__loaded();
				}
			}
			else
			{
				state = State.Error;
				Debug.Log("Bundles: Bundle was loaded but is corrupt");
			}
		}

		/// <summary>
		/// Compares file names without extension, ignoring case, and returns the first matching
		/// full path or null; "title" finds "assets/ui/title.prefab".
		/// </summary>
		public string GetPathFromName(string pAssetNameWithoutExtention)
		{
			string value = null;

			for (int i = 0; i < assetPaths.Count; i++)
			{
				if (Path.GetFileNameWithoutExtension(assetPaths[i]).ToLower() == pAssetNameWithoutExtention.ToLower())
				{
					value = assetPaths[i];
					break;
				}
			}

			return value;
		}

		/// <summary>
		/// False once the state is Error, and a request with a WWW error never counts as done, so
		/// callers must also poll Request_Error.
		/// </summary>
		public bool Request_IsDone()
		{
			bool value = false;

			if (state != State.Error)
			{
				switch (LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
				{
					case LoadPathway.Resource:
						value = resourceRequest.isDone;
						break;
					case LoadPathway.Streaming:
						if (wwwRequest != null)
						{
							value = wwwRequest.isDone && wwwRequest.error == null;
						}
						else
						{
							value = true;
						}
						break;
					case LoadPathway.Remote:
						value = wwwRequest != null && wwwRequest.isDone && wwwRequest.error == null;
						break;
				}
			}

			return value;
		}

		public float Request_Progress()
		{
			float value = 0f;

			switch (LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
			{
				case LoadPathway.Resource:
					value = resourceRequest.progress;
					break;
				case LoadPathway.Streaming:
					if (wwwRequest != null)
					{
						value = wwwRequest.progress;
					}
					else
					{
						value = 1f;
					}
					break;
				case LoadPathway.Remote:
					value = wwwRequest.progress;
					break;
			}

			return value;
		}

		/// <summary>
		/// On failure it moves to the next step and restarts Load, returning false so the caller
		/// keeps polling; it returns true only when no steps remain. Example: RemoteResources maps
		/// to {Remote, Resource}; a failed download moves to index 1 and loads paths[1] from
		/// Resources; if that fails too, the index reaches 2, is stepped back to 1 so later calls
		/// stay in range, and the method returns true with the state left at Error.
		/// </summary>
		public bool Request_Error(bool pForceError = false)
		{
			bool value = pForceError;

			if (value == false)
			{
				switch (LOAD_PATHWAYS[(int)loadPathway][loadPathIndex])
				{
					case LoadPathway.Resource:
						value = (state == State.Error);
						break;
					case LoadPathway.Streaming:
						if (wwwRequest != null)
						{
							value = !string.IsNullOrEmpty(wwwRequest.error);
						}
						else
						{
							value = (state == State.Error);
						}
						break;
					case LoadPathway.Remote:
						if (wwwRequest != null)
						{
							value = !string.IsNullOrEmpty(wwwRequest.error);
						}
						else
						{
							value = (state == State.Error);
						}
						break;
				}
			}

			if (value)
			{
				state = State.Error;
				loadPathIndex++;

				if (loadPathIndex >= LOAD_PATHWAYS[(int)loadPathway].Length)
				{
					loadPathIndex--;
					Debug.LogWarning("Bundle Failed to load on all paths: " + name);
				}
				else
				{
					state = State.Idle;
					Load();
					value = false;
				}
			}

			return value;
		}
	}

	public class BundleManager
	{
		public enum Scope : int
		{
			Global, Scene
		}

		private static Dictionary<string, Bundle> bundles = new Dictionary<string, Bundle>();

		public static Bundle Get (string pName)
		{
			Bundle value = null;
			if (bundles.ContainsKey(pName) == true)
			{
				value = bundles[pName];
			}
			return value;
		}

		public static bool Has(string pName)
		{
			return bundles.ContainsKey(pName);
		}

		public static void Add (Bundle pBundle)
		{
			// The first bundle added under a name is kept; later ones with that name are ignored.
			if (bundles.ContainsKey(pBundle.name) == false)
			{
				bundles.Add(pBundle.name, pBundle);
			}
		}

		public static void Flush()
		{
			foreach (KeyValuePair<string, Bundle> item in bundles)
			{
				item.Value.Flush();
			}

			bundles.Clear();
		}

		/// <summary>
		/// Unloads matching bundles but keeps them registered, so Get still returns them.
		/// </summary>
		public static void Flush (Scope pScope)
		{
			foreach (KeyValuePair<string, Bundle> item in bundles)
			{
				if (item.Value.scope == pScope)
				{
					item.Value.Flush();
				}
			}
		}
	}
}
