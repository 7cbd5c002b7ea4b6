/*
 * Serializable settings records for scene content. SceneBundle wraps a Bundle with a load weight,
 * an active flag, a loadable flag and an inactivity timeout. ScenePartReference refers to a part
 * by name, with a weight and an active flag. Both can be built through constructors or filled in
 * the inspector.
 */
using CymeLio.Bundles;
using UnityEngine;

[System.Serializable]
public class SceneBundle
{
    public string displayName = "A Bundle";
    public float loadWeight;
    public bool active;
    [Header("Bundles")]
    [Tooltip("Choose loadable bundle or set the bundle manualy. If teh loadable bundle name is entered, it will overwrite the bundle data.")] public bool isLoadablesBundle = false;
    public Bundle bundle;
    public float inactivityTimeOut = 0;

    /// <summary>
    /// displayName is not a parameter, so it keeps its default "A Bundle".
    /// </summary>
    public SceneBundle(Bundle pBundle, float pLoadWeight, bool pActive, bool pIsLoadable, float pInactivityTimeout)
    {
        bundle = pBundle;
        loadWeight = pLoadWeight;
        active = pActive;
        isLoadablesBundle = pIsLoadable;
        inactivityTimeOut = pInactivityTimeout;
    }

    /// <summary>
    /// Leaves every field at its declared default, such as a zero timeout and a non-loadable
    /// bundle.
    /// </summary>
    public SceneBundle()
    {
    }
}

[System.Serializable]
public class ScenePartReference
{
    public string name;
    public float loadWeight;
    public bool active;

    public ScenePartReference(string pName, float pLoadWeight, bool pActive)
    {
        name = pName;
        loadWeight = pLoadWeight;
        active = pActive;
    }
}
