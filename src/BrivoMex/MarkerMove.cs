/*
 * Serializable move toward a marker, with an interval, speed and easing.
 */
using System;
using UnityEngine;

namespace BrivoMex
{
	[Serializable]
	public class MarkerMove
	{
		public float interval;
		public float speed;
		public Marker marker;
		public TweenHelper.EaseType easeType;

		/// <summary>
		/// Example: 6 units from the marker, with pAddDistance 2 and speed 4, the time is (6 + 2) /
		/// 4 = 2 s.
		/// </summary>
		public float TimeFromSpeed(Vector3 pFrom, float pAddDistance = 0)
		{
			return ((Vector3.Distance(pFrom, marker._transform.position) + pAddDistance) / speed);
		}
	}
}
