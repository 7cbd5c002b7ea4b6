using System;
using System.IO;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

using CymeLio.Bundles;

namespace CymeLio.Loadable
{
    public class LoadableManager : MonoBehaviour
    {
		const string PERSISTANT_MANIFEST_PATH = "loadables.dat";
        public static LoadableManager instance;

        [Header("Local Paths")]
        public string pathInResources;
		public string bundlePathInAssets;

        private WWW request;
		public LoadableManifest manifest;

		[Header("Remote Paths")]
        [Tooltip("These paths are unique paths that get parsed ar runtime to provide a single path for the system to look at the server. Use this for platform specific bundles and changes. The tags are compared agains the GlobalBuildSettings variables")]
        public List<LoadablePath> serverPaths = new List<LoadablePath>();

		private int _version = -1;

        public int version
        {
            get { return _version; }
        }

        public string serverPath
		{
			get
            {
			    string xReturn = null;
				if (Global.instance != null)
				{
				    string xTag = Global.instance.settings.Variables_Get("PLATFORM TAG");
				    if (xTag != null)
				    {
				        LoadablePath oPath = serverPaths.Find(oFind => oFind.platfromTags.Contains(xTag));
				        if (oPath != null)
				        {
				            xReturn = oPath.path;
				        }
				    }
				}

			    return xReturn;
			}
		}

		void Awake()
        {
            if(instance != null)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;
            Init();
        }

		void Update()
		{
		    int i;
			if(resourceRequestsCount > 0)
			{
				for(i=0; i<resourceRequestsCount; i++)
				{
				    if (resourceRequests[i].request.isDone)
				    {
				        ResourceRequestItem oRequest = resourceRequests[i];
				        resourceRequests.RemoveAt(i);
				        i--;
				        resourceRequestsCount = resourceRequests.Count;

				        oRequest.__loaded(oRequest.request.asset);
				    }
                }
            }

            if (bundleRequestsCount > 0)
            {
                for (i = 0; i < bundleRequestsCount; i++)
                {
                    if (bundleRequests[i].request.isDone)
                    {
                        BundleRequestItem oRequest = bundleRequests[i];
                        bundleRequests.RemoveAt(i);
                        i--;
                        bundleRequestsCount = bundleRequests.Count;

                        oRequest.__loaded(oRequest.request.asset);
                    }
                }
            }
	    }

		public void SetManifest(LoadableManifest pManifest)
        {
            if (pManifest != null)
            {
                manifest = pManifest;
            }
        }

		private void GetLoadableMethod(string pKey,Action<string> pResourceAction = null,Action<string,AssetBundle> pBundleAction = null)
		{
		    LoadableManifestItem oItem = manifest.items.Find(oFind => oFind.uid == pKey);

		    if (oItem != null)
		    {
				var oPath = oItem.uid;

				if(oItem.multires == true)
				{
					oPath += "."+QualitySettings.names[QualityManager.instance.qualitySetting];
				}

                if (oItem.location == LoadableManifestItem.Location.Resources)
                {
					if(pResourceAction != null)pResourceAction(pathInResources+"/"+oPath);
                }
                else
                if (oItem.location == LoadableManifestItem.Location.Bundle)
                {
					if(BundleManager.Has(oItem.bundle))
					{
						var oBundle = BundleManager.Get(oItem.bundle);
						if(oBundle.state == Bundle.State.Loaded)
						{
								var oRelativePath = oBundle.GetPathFromName(oItem.uid);

								if(oRelativePath != null)
								{
									if(pBundleAction != null)pBundleAction(oRelativePath,oBundle.bundle);
								}else{
									Debug.Log("Loadables: Could not map asset name to bundle asset path");
								}

						}else
						{
							Debug.Log("Loadables: Bundle not loaded. State="+oBundle.state);
						}
					}else
					{
						Debug.Log("Loadables: Bundle not found.");
					}
                }

            }
            else
		    {
		        Debug.Log("Loadables: Item not found. (" + pKey + ")");
		    }
		}

		public T Get<T>(string pKey) where T : UnityEngine.Object
		{
		    T oReturn = default(T);

		    GetLoadableMethod(pKey,
		        pPath => { oReturn = Resources.Load<T>(pPath); },
		        (pPath,pBundle) => {oReturn = pBundle.LoadAsset<T>(pPath);});

			return oReturn;
		}

		public void GetAsync<T>(string pKey,Action<UnityEngine.Object> pCallback) where T : UnityEngine.Object
		{
		    GetLoadableMethod(pKey,
		        pPath =>
		        {
		            ResourceRequestItem oItem = new ResourceRequestItem();
		            oItem.request = Resources.LoadAsync<T>(pPath);
		            oItem.__loaded = pCallback;

		            resourceRequests.Add(oItem);
                    resourceRequestsCount = resourceRequests.Count;
                },
                (pPath,pBundle) =>
                {
                    BundleRequestItem oItem = new BundleRequestItem();
                    oItem.request = pBundle.LoadAssetAsync<T>(pPath);
                    oItem.__loaded = pCallback;

                    bundleRequests.Add(oItem);
                    bundleRequestsCount = bundleRequests.Count;
                });
		}

		public void Init()
        {
			string xPersistentManifestString = null;
			string xManifestString = null;
			string xPath = Path.Combine(Application.persistentDataPath, PERSISTANT_MANIFEST_PATH);

			#if (!UNITY_WEBGL || UNITY_EDITOR)
			if(File.Exists(xPath)==true)
			{
				xPersistentManifestString = File.ReadAllText(xPath);

			}
			#endif

			TextAsset oManifestTextAsset = Resources.Load<TextAsset>(pathInResources+"/"+LoadableManifest.NAME);

		    if (oManifestTextAsset != null)
		    {
		        xManifestString = oManifestTextAsset.text;
		    }

			var xPersistantManifest = LoadableManifest.Parse(xPersistentManifestString);
			var xManifest = LoadableManifest.Parse(xManifestString);

			if(xPersistantManifest == null && xManifest!=null)
			{
				SetManifest(xManifest);

			}else if(xPersistantManifest != null && xManifest == null)
			{
				SetManifest(xPersistantManifest);
			}else if(xPersistantManifest != null && xManifest != null)
			{
				SetManifest((xManifest.version > xPersistantManifest.version)?xManifest:xPersistantManifest);
			}else
            {
				manifest = new LoadableManifest();
            }

		    if (oManifestTextAsset != null)
		    {
		        Resources.UnloadAsset(oManifestTextAsset);
		        oManifestTextAsset = null;
		    }
            
		}

		private void Save()
		{
			string xPath = Path.Combine(Application.persistentDataPath, PERSISTANT_MANIFEST_PATH);
			#if (!UNITY_WEBGL || UNITY_EDITOR)
			if(File.Exists(xPath)==true)
			{
				File.Delete(xPath);
			}

			var xManifestString = instance.manifest.ToString();
			
			if(!string.IsNullOrEmpty(xManifestString))
			{
				File.WriteAllText(xPath,xManifestString);
			}
			#endif

		}

		public void OverWriteManifest(string pManifestAsString)
		{
		    if (!string.IsNullOrEmpty(pManifestAsString))
		    {
		        LoadableManifest oManifest = LoadableManifest.Parse(pManifestAsString);

		        if (oManifest.version > manifest.version)
		        {
		            SetManifest(oManifest);
		            Save();
		        }
		    }
		}

		#region Local Class

		public class ResourceRequestItem
		{
			public ResourceRequest request;
		    public Action<UnityEngine.Object> __loaded;

		    public ResourceRequestItem()
		    {
		        
		    }

		}

        #endregion
        
        private List<ResourceRequestItem> resourceRequests = new List<ResourceRequestItem>();
		private int resourceRequestsCount;

        public class BundleRequestItem
        {
            public AssetBundleRequest request;
            public Action<UnityEngine.Object> __loaded;

            public BundleRequestItem()
            {

            }

        }

        private List<BundleRequestItem> bundleRequests = new List<BundleRequestItem>();
        private int bundleRequestsCount;
        
    }
}
