/*
 * Fills the renderer's shared material with textures requested through the EVENT_GET event, one
 * per slot, naming textureCollection as the preferred collection. Process runs in both Awake and
 * Start. The processed flag turns the second call into a no-op once the event was found. If the
 * event is missing in Awake, Start tries again.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SolsaVoQualityTextureSlot
{

    public string slot;
    public string textureName;
}

public class SolsaVoQualityTextureManager : MonoBehaviour
{

    public SolsaVoQualityTextureSlot[] slots;
    public string textureCollection;
    public bool custom;
    [HideInInspector]
    public bool processed;

    private List<Texture2D> textures;

    void Awake()
    {
        Process();
    }

    void Start()
    {
        Process();
    }

    void OnDestroy()
    {
    }

    void Process()
    {
        Renderer renderComponent = GetComponent<Renderer>();

        if(!processed && renderComponent != null)
        {
            textures = new List<Texture2D>();

            EventObject eventGet = EventManager.Get(SolsaVoQualityResourceManager.EVENT_GET);
            // The shared material is changed, so every renderer that uses it gets the new
            // textures.
            Material material = renderComponent.sharedMaterial;

            if(eventGet != null)
            {
                for(int i = 0; i < slots.Length; i++)
                {
                    // Copied into a local so each callback sets its own slot rather than reading
                    // the loop's array index later.
                    string slot = slots[i].slot;
                    eventGet.Call(new EventReturn(new string[] { slots[i].textureName, textureCollection }, pOutput =>
                    {
                        // An asset that is not a Texture2D, or no asset at all, becomes null here
                        // and is still added and assigned.
                        textures.Add(pOutput as Texture2D);
                        material.SetTexture(slot, pOutput as Texture2D);
                    }));
                }

                processed = true;
            }
        }
    }
}
