/*
 * Each frame, moves this object to its starting position plus the target's x and y scaled by
 * speed, keeping the starting z. For example, a speed of 0.5 with the target at x 10 shifts it by
 * 5.
 */
using UnityEngine;

namespace BrivoMex
{
	public class MapParalax : MonoBehaviour
	{
		public float speed;

		public Transform target;

		private Transform _transform;

		private Vector3 _position;

		private Vector3 _temp;

		private void Awake()
		{
			_transform = transform;
			_position = _transform.position;
		}

		private void Update()
		{
			_temp = _position;
			_temp.x = _position.x + target.position.x * speed;
			_temp.y = _position.y + target.position.y * speed;
			_transform.position = _temp;
		}
	}
}
