/*
 * ScriptableObject holding a list of assets; Find returns the first asset whose name matches
 * exactly, or null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SolsaVoResourceCollection : ScriptableObject
{
    public const string PREFIX = "ResourceCollection";
    public const string DELIMETER = "_";

    public List<Object> assets;
    public List<string> guids;
    public bool compile;

    public Object Find(string pAssetName)
    {
        return assets.Find(oFind => oFind.name == pAssetName);
    }
}
