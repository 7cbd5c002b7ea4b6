/*
 * On Awake, runs only when a QualityManager instance exists. For each entry whose quality index
 * equals the current quality setting, it loads that entry's texture from Resources and sets it on
 * the entry's material slot. Loaded textures stay listed until destroy, when unused assets are
 * unloaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class SolsaVoQualityManageMaterials : MonoBehaviour
{

    public List<SolsaVoQualityManageMaterial> materials;

    List<Texture> textures = new List<Texture>();

    void Awake()
    {
        if(CymeLio.QualityManager.instance != null) Load();
    }

    void OnDestroy()
    {
        textures.Clear();
        textures = null;
        Resources.UnloadUnusedAssets();
    }

    void Load()
    {
        textures = new List<Texture>();

        for(int i = 0; i < materials.Count; i++)
        {
            if(materials[i].quality.index == CymeLio.QualityManager.instance.qualitySetting)
            {
                Texture texture = Resources.Load<Texture>(materials[i].textureResourcePath);

                // A path that loads nothing is skipped, and the material keeps its current
                // texture.
                if(texture != null)
                {
                    // Writing to the shared material changes every renderer that uses that
                    // material.
                    materials[i].sharedMaterial.SetTexture(materials[i].shaderSlot, texture);
                    textures.Add(texture);
                }
            }
        }
    }
}
