/*
 * Reflects an incoming laser direction about the normal transform's forward axis. LaserEmitter
 * raycasts against surface.
 */
using UnityEngine;

namespace BrivoMex
{
	public class LaserReflector : MonoBehaviour
	{
		public Transform normal;
		public BoxCollider surface;
		
		private Transform _transform;
		
		private void Awake()
		{
			_transform = transform;
		}
		
		public Vector3 Reflect(Vector3 pDirection)
		{
			return Vector3.Reflect(pDirection, normal.forward);
		}
	}
}
