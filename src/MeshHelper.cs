/*
 * Gives every vertex of the mesh the same color by replacing its color array.
 */
using UnityEngine;

public static class MeshHelper
{
	public static void SetColor(Color pColor, ref Mesh pMesh)
	{
		Color[] oColors = new Color[pMesh.vertexCount];
		for (int i = 0; i < oColors.Length; i++) oColors[i] = pColor;
		pMesh.colors = oColors;
	}
}
