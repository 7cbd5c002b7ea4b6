/*
 * Draws one straight laser segment. Init stores the emitter and a LaserData (a ray and a length),
 * then Render places the object at the ray origin facing along it. Render also stretches content
 * by the length, tints every child mesh and both particle systems with the emitter's color, and
 * moves the end particles to the far end. LaserData is a serializable pair of ray and distance.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Laser : MonoBehaviour
	{
		public GameObject content;
		public ParticleSystem particlesStart;
		public ParticleSystem particlesEnd;

		private LaserData data;
		private LaserEmitter emitter;
	    
	    private Transform _transform;
	    private Mesh[] meshes;
	    private Color32[] _colors;
		
	    private void Awake()
	    {
	    	_transform = transform;
	    	var i = 0;
	    	var f = content.GetComponentsInChildren<MeshFilter>();
	    	meshes = new Mesh[f.Length];
	    	
	    	for(i = 0; i < meshes.Length; i++)
	    	meshes[i] = f[i].mesh;
	    }
		
		public void Init(LaserEmitter pEmitter, LaserData pData)
		{
			emitter = pEmitter;
			data = pData;
			Render();
		}
		
		private void Render()
		{
			_transform.position = data.ray.origin;
			_transform.rotation = Quaternion.LookRotation(data.ray.direction);
			// The length comes from scaling local z. For example, distance 4 gives a scale of
			// (1,1,4).
			content.transform.localScale = new Vector3(1, 1, data.distance);
			
			for(var i = 0; i < meshes.Length; i++)
			{
				// Every vertex of every child mesh gets the emitter's color each time Render runs.
				this._colors = new Color32[meshes[i].vertexCount];
				for (int c = 0; c < this._colors.Length; c++)
				{
				    this._colors[c] = (Color32) this.emitter.color;
				}
				meshes[i].colors32 = this._colors;
			}
			particlesStart.startColor = emitter.color;
		    particlesEnd.startColor = emitter.color;
            // Places the end particles where the ray ends: the origin plus direction times
            // distance.
            particlesEnd.transform.position = _transform.position + data.ray.direction * data.distance;
		}
		
		public void Dispose()
		{
			// Destroys the copied meshes before the GameObject.
			for(var i = 0; i < meshes.Length; i++) Destroy(meshes[i]);
			Destroy(gameObject);
		}
	}
	
	[System.Serializable]
	public class LaserData
	{
		public float distance;
		public Ray	 ray;
		
		public LaserData(Ray pRay, float pDistance)
		{
			ray = pRay;
			distance = pDistance;
		}
	}
}
