/*
 * Caches its transform and deactivates itself in Awake, leaving a hidden point that carries a data
 * string.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Marker : MonoBehaviour
	{
		public string data;

		[HideInInspector]
		public Transform _transform;

		private void Awake()
		{
			_transform = transform;
			gameObject.SetActive(false);
		}
	}
}
