/*
 * In both Awake and Start, sets the mip map bias of the renderer's shared main texture to bias. It
 * skips when the renderer, the material or the texture is missing.
 */
using UnityEngine;

public class TextureMipMapBiasRuntime : MonoBehaviour
{

    public float bias;

    private Renderer _renderer;

    void Awake()
    {
        Set();
    }

    void Start()
    {
        Set();
    }

    private void Set()
    {
        if(_renderer == null)
        {
            _renderer = GetComponent<Renderer>();
        }

        if(_renderer != null && _renderer.sharedMaterial != null && _renderer.sharedMaterial.mainTexture != null)
        {
            _renderer.sharedMaterial.mainTexture.mipMapBias = bias;
        }
    }
}
