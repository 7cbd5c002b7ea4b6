// Stand-in for UnityEngine's Physics2D and RaycastHit2D (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Physics2D
	{
		// Hits of the enabled 2D colliders on active objects whose layer is in the mask, nearest first.
		public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
		{
			var hits = new List<RaycastHit2D>();
			direction.Normalize();
			foreach (var o in Object.FindObjectsOfType<Collider2D>())
			{
				if (!o.enabled || (layerMask & 1 << o.gameObject.layer) == 0) continue;
				float d = o.Enter(origin, direction);
				if (d >= 0f && d <= distance) hits.Add(new RaycastHit2D { collider = o, point = origin + direction * d, distance = d });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			int n = Math.Min(hits.Count, results.Length);
			hits.CopyTo(0, results, 0, n);
			return n;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; set; }
		public float distance { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}
}
