/*
 * Instantiates, under a container, the prefabs from Resources whose entries match the current
 * quality setting. Loading happens once, in Awake or in Start as chosen by loadMethod. It then
 * raises __loaded with the list of instances. On destroy, the lists and subscribers are dropped
 * and unused assets are unloaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CymeLio.Bundles;

[Serializable]
public class SolsaVoQualityResource
{

    public QualityType quality;
    public string resourcePath;
}

public class SolsaVoQualityResourceLoader : MonoBehaviour
{

    public enum LoadMethod
    {

        Awake,
        Start
    }

    public List<SolsaVoQualityResource> resources;
    public Transform container;
    /// <summary>
    /// Chooses which of Awake or Start performs the load; the other one does nothing.
    /// </summary>
    public LoadMethod loadMethod;

    [HideInInspector]
    public bool loaded;
    [HideInInspector]
    public List<GameObject> loadedResources;

    public event Action<List<GameObject>> __loaded;

    void Awake()
    {
        // If no QualityManager exists at this point, this mode never loads, because Start checks
        // for LoadMethod.Start only.
        if(CymeLio.QualityManager.instance != null && !loaded && loadMethod == LoadMethod.Awake) Load();
    }

    void Start()
    {
        if(CymeLio.QualityManager.instance != null && !loaded && loadMethod == LoadMethod.Start) Load();
    }

    void OnDestroy()
    {
        loadedResources.Clear();
        loadedResources = null;

        resources.Clear();
        resources = null;

        __loaded = null;

        Resources.UnloadUnusedAssets();
    }

    void Load()
    {
        loadedResources = new List<GameObject>();

        for(int i = 0; i < resources.Count; i++)
        {
            // Several entries may share a quality index, and each matching one is instantiated.
            if(resources[i].quality.index == CymeLio.QualityManager.instance.qualitySetting)
            {
                GameObject _object = Resources.Load(resources[i].resourcePath) as GameObject;

                if(_object != null)
                {
                    _object = Instantiate(_object);
                    // The parent is set first so that the local position, rotation and scale reset
                    // place the instance at the container's origin, unrotated and unscaled.
                    _object.transform.parent = container;
                    _object.transform.localPosition = Vector3.zero;
                    _object.transform.localRotation = Quaternion.identity;
                    _object.transform.localScale = Vector3.one;
                    loadedResources.Add(_object);
                }
            }
        }

        loaded = true;

        // Subscribers get the same list stored in loadedResources, which may be empty.
        if(__loaded != null) __loaded(loadedResources);
    }
}
