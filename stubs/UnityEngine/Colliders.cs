// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider, Collider2D, BoxCollider2D and CircleCollider2D (engine not available here).
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			if (!enabled || !gameObject.activeInHierarchy || !Cast(ray, out float d, out Vector3 n) || d > maxDistance) return false;
			hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, normal = n, distance = d, collider = this };
			return true;
		}

		// Distance along the ray to where it enters the shape; a ray starting inside hits nothing, as in the engine.
		internal abstract bool Cast(Ray ray, out float distance, out Vector3 normal);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Slab test in the transform's local space; the ray parameter is the same there, the mapping being affine.
		internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
		{
			var t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformPoint(ray.origin + ray.direction) - o, c = center, e = size * 0.5f, n = Vector3.zero;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0f;
			normal = default;
			for (int i = 0; i < 3; i++)
			{
				float oi = o[i] - c[i];
				if (d[i] == 0f)
				{
					if (Math.Abs(oi) > e[i]) return false;
					continue;
				}
				float a = (-e[i] - oi) / d[i], b = (e[i] - oi) / d[i], s = -1f;
				if (a > b) { (a, b) = (b, a); s = 1f; }
				if (a > near) { near = a; n = Vector3.zero; n[i] = s; }
				far = Math.Min(far, b);
			}
			if (near > far || near < 0f) return false;
			distance = near;
			normal = t.TransformDirection(n);
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(center), m = ray.origin - c;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			float b = Vector3.Dot(m, ray.direction), q = m.sqrMagnitude - r * r, k = b * b - q;
			distance = -b - MathF.Sqrt(Math.Max(k, 0f));
			normal = (ray.origin + ray.direction * distance - c) / r;
			return q > 0f && b < 0f && k >= 0f;
		}
	}

	// 2D shapes live in the world xy plane: the transform's x/y position, z angle and x/y scale.
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		// A zero direction makes Enter a containment test.
		public bool OverlapPoint(Vector2 point) => enabled && gameObject.activeInHierarchy && Enter(point, Vector2.zero) == 0f;

		// Distance along a unit direction to where the ray enters the shape: 0 when it starts inside (as the engine's
		// 2D queries do), -1 when it misses.
		internal abstract float Enter(Vector2 origin, Vector2 direction);

		// World xy into the transform's frame: relative to its position, turned back by its z angle, not scaled.
		internal Vector2 Frame(Vector2 p, bool point)
		{
			var t = transform;
			if (point) p -= (Vector2)t.position;
			float a = -t.rotation.eulerAngles.z * Mathf.Deg2Rad, c = MathF.Cos(a), s = MathF.Sin(a);
			return new Vector2(p.x * c - p.y * s, p.x * s + p.y * c);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		internal override float Enter(Vector2 origin, Vector2 direction)
		{
			Vector3 s = transform.lossyScale, o = Frame(origin, true), d = Frame(direction, false), f = offset, z = size;
			float near = 0f, far = float.PositiveInfinity;
			for (int i = 0; i < 2; i++)
			{
				float e = z[i] * 0.5f, oi = o[i] / s[i] - f[i], di = d[i] / s[i];
				if (di == 0f)
				{
					if (Math.Abs(oi) > e) return -1f;
					continue;
				}
				float a = (-e - oi) / di, b = (e - oi) / di;
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
			}
			return near <= far ? near : -1f;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal override float Enter(Vector2 origin, Vector2 direction)
		{
			Vector3 s = transform.lossyScale;
			Vector2 d = Frame(direction, false), m = Frame(origin, true) - new Vector2(offset.x * s.x, offset.y * s.y);
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)), b = Vector2.Dot(m, d), q = Vector2.Dot(m, m) - r * r, k = b * b - q;
			return q <= 0f ? 0f : b >= 0f || k < 0f ? -1f : -b - MathF.Sqrt(k);
		}
	}
}
