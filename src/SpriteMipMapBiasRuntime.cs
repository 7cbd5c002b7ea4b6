/*
 * Sets bias as the mip map bias of the sprite's texture, then makes that texture the shared
 * material's main texture. Set runs in both Awake and Start, and caches the SpriteRenderer on
 * first use.
 */
using UnityEngine;

public class SpriteMipMapBiasRuntime : MonoBehaviour
{

    public float bias;

    private SpriteRenderer _renderer;
    private Material _material;

    void Awake()
    {
        Set();
    }

    void Start()
    {
        Set();
    }

    public void Set()
    {
        if(_renderer == null)
        {
            _renderer = GetComponent<SpriteRenderer>();
        }

        // Skips when the object has no SpriteRenderer or that renderer has no shared material.
        if(_renderer != null && _renderer.sharedMaterial != null)
        {
            Texture2D texture = _renderer.sprite.texture;
            texture.mipMapBias = bias;
            _renderer.sharedMaterial.mainTexture = texture;
        }
    }
}
