/*
 * On Awake, writes bias into the mipMapBias of every texture in the array; Set can be called
 * again.
 */
using UnityEngine;

public class TextureMipMapBias : MonoBehaviour
{

    public Texture2D[] textures;
    public float bias;

    public void Awake()
    {
        Set();
    }

    public void Set()
    {
        for(int i = 0; i < textures.Length; i++)
        {
            textures[i].mipMapBias = bias;
        }
    }
}
