/*
 * On Awake, and only when a QualityManager instance exists, builds a dictionary from map name to a
 * SolsaVoResourceCollection loaded from Resources. For each map, the first entry matching the
 * current quality setting is the one loaded. Get finds an asset by name, first in a named
 * collection and then across all collections. Get is also served through EventManager under
 * EVENT_GET, and that listener is removed on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using CymeLio.Bundles;

[System.Serializable]
public class SolsaVoQualityResourceMap
{
    public string name;
    public List<SolsaVoQualityResource> map;
}

public class SolsaVoQualityResourceManager : MonoBehaviour
{
    public const string EVENT_GET = "SolsaVoQualityResourceManager.Get";

    public SolsaVoQualityResourceMap[] maps;

    private Dictionary<string, SolsaVoResourceCollection> resources = new Dictionary<string, SolsaVoResourceCollection>();

    void Awake()
    {
        if(CymeLio.QualityManager.instance != null)
        {
            Load();
            Events_Set();
        }
    }

    void OnDestroy()
    {
        Events_Clear();

        resources.Clear();
        resources = null;

        Resources.UnloadUnusedAssets();
    }

    void Load()
    {
        resources = new Dictionary<string, SolsaVoResourceCollection>();

        for(int i = 0; i < maps.Length; i++)
        {
            // A map with no entry for the current quality adds nothing, so its name is absent from
            // the dictionary.
            SolsaVoQualityResource resource = maps[i].map.Find(oFind => oFind.quality.index == CymeLio.QualityManager.instance.qualitySetting);

            if(resource != null)
            {
                // Dictionary.Add throws an ArgumentException if two maps share a name.
                resources.Add(maps[i].name, Resources.Load<SolsaVoResourceCollection>(resource.resourcePath));
            }
        }
    }

    public Object Get(string pAsset, string pCollection = null)
    {
        Object output = null;

        // A null or unknown collection name skips straight to the search across all collections.
        if(pCollection != null && resources.ContainsKey(pCollection))
        {
            SolsaVoResourceCollection collection = resources[pCollection];

            // A collection marked compile only logs an error and yields no asset.
            if(collection.compile)
            {
                Debug.LogError("BUNDLING NOT AVAILIBLE IN UNITY 5");
            }
            else
            {
                output = collection.Find(pAsset);
            }
        }

        // This also runs when the named collection lacked the asset, so a miss there falls back to
        // every collection, including the named one again.
        if(output == null)
        {
            foreach(KeyValuePair<string, SolsaVoResourceCollection> item in resources)
            {
                if(item.Value.compile)
                {
                    Debug.LogError("BUNDLING NOT AVAILIBLE IN UNITY 5");
                }
                else
                {
                    output = item.Value.Find(pAsset);
                }

                // The first collection that yields a match ends the search; if none does, null is
                // returned.
                if(output != null) break;
            }
        }

        return output;
    }

    void Events_Set()
    {
        EventManager.AddListener(EVENT_GET, Event_Get);
    }

    void Events_Clear()
    {
        EventManager.RemoveListener(EVENT_GET, Event_Get);
    }

    void Event_Get(object pValue)
    {
        EventReturn _event = pValue as EventReturn;

        if(_event != null)
        {
            // The input is tried as a string array first, read as asset name then collection name,
            // so such arrays need at least two elements.
            string[] values = _event.input as string[];
            string value = _event.input as string;

            if(values != null)
            {
                _event.__callback(Get(values[0], values[1]));
            }
            else
            {
                // Any input that is not a string array is treated as a bare asset name with no
                // preferred collection; non-string input gives a null name.
                _event.__callback(Get(value, null));
            }
        }
    }
}
