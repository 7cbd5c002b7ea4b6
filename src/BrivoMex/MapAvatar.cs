/*
 * Places the map avatar at a level button's local position plus a fixed offset. Animate tweens it
 * toward a destination over one second, adding the same offset.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	public class MapAvatar : MonoBehaviour
	{
		private const float ANIMATION_TIME = 1.0f;

		private static readonly Vector3 OFFSET = new Vector3(-187, -89, -20);

		private Transform _transform;

		private Vector3 position;

		private TweenerPosition tweener;

		private void Awake()
		{
			_transform = transform;
			position = _transform.localPosition;

			tweener = GetComponent<TweenerPosition>();
		}

		public void Set(MapButton pButton)
		{
			_transform.localPosition = pButton.transform.localPosition + OFFSET;
		}

		public void Animate(Vector3 pDestination, System.Action pCallback)
		{
			tweener.Clear();
			tweener.__completed += pCallback;
			// Callers pass a button's raw local position, because the offset is added here just as
			// it is in Set.
			tweener.PlayTo(ANIMATION_TIME, pDestination + OFFSET);
		}
	}
}
