/*
 * Paints one color into every vertex of its MeshFilter's shared mesh when asked; the filter lookup
 * is cached after first use.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class MeshEditable : MonoBehaviour
{
    public Color color;
    public Vector2 uvOffset, uvScale;

    private MeshFilter _filter;
    public MeshFilter filter
    {
        get
        {
            if (_filter == null) _filter = GetComponent<MeshFilter>();
            return this._filter;
        }
    }

    public void BakeColor()
    {
        if (filter.sharedMesh != null)
        {
            int i;
            Color[] colors = new Color[filter.sharedMesh.vertexCount];
            for (i = 0; i < colors.Length; i++) colors[i] = color;
            // Writing sharedMesh changes the mesh asset itself, so every object using that mesh
            // shows the color.
            filter.sharedMesh.colors = colors;
        }
    }
}
