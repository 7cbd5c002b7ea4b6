/*
 * Offsets this child from its starting local position along the direction of the parent's world
 * position, by that distance times multi.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	public class MapParalaxRelativeChild : MonoBehaviour
	{
		public float multi;

		private Transform _transform;

		private Transform _parent;

		private Vector3 _delta;

		private Vector3 _position;

		private Vector3 _direction;

		private void Awake()
		{
			this._transform = transform;
			this._parent = transform.parent;

			this._delta = this._transform.localPosition;
		}

		private void Update()
		{
			this._direction = this._parent.position;
			// Z is dropped, so only the XY distance counts. A parent at (3, 4, 9) gives a distance
			// of 5 and a direction of (0.6, 0.8), so with multi 2 the shift is (6, 8).
			this._direction.z = 0;

			var oDistance = this._direction.magnitude;
			this._direction.Normalize();

			this._position = _delta + _direction * oDistance * multi;
			this._transform.localPosition = this._position;
		}
	}
}
