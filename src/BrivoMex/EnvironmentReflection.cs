/*
 * In Start, copies the global environment cubemap into the material's named texture slot, but only
 * when the slot holds a different texture.
 */
using UnityEngine;

namespace BrivoMex
{
	public class EnvironmentReflection : MonoBehaviour
	{
		public Material material;
		public string textureName;

		public void Start()
		{
			if (PlayGlobal.environment.environmentMap != material.GetTexture (textureName)) {
				material.SetTexture (textureName, PlayGlobal.environment.environmentMap);
			}
		}
	}
}
