/*
 * Sets this renderer's material texture to the texture LoadableManager returns for loadableID,
 * once at Start.
 */
using UnityEngine;

namespace CymeLio.Loadable
{
    public class LoadableMultiResMeshTexture : MonoBehaviour 
	{
		public string loadableID;
		private Material _material;

		void Awake()
		{
			// Renderer.material gives this object's own material instance, so the texture change
			// does not reach other renderers that share the material.
			_material = GetComponent<Renderer>().material;
		}

		void Start()
		{
			// Runs in Start, after scene Awake calls, so LoadableManager.instance is set by then
			// if the manager is in the scene.
			_material.mainTexture = LoadableManager.instance.Get<Texture2D>(loadableID);
		}
	}
}
