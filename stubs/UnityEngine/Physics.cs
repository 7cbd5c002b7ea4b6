// Stand-in for UnityEngine's Physics, RaycastHit, LayerMask, Rigidbody, Collision and ContactPoint (engine not available here).
namespace UnityEngine
{
	public class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		// Nearest hit among the enabled colliders on active objects whose layer is in the mask.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			bool r = false;
			hitInfo = default;
			foreach (var o in Object.FindObjectsOfType<Collider>())
				if ((layerMask & 1 << o.gameObject.layer) != 0 && o.Raycast(ray, out var h, maxDistance))
				{
					hitInfo = h;
					maxDistance = h.distance;
					r = true;
				}
			return r;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public struct LayerMask
	{
		int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int value) => new LayerMask { m_Mask = value };
	}

	// Nothing is simulated: a force only changes the velocity as one physics step would.
	public class Rigidbody : Component
	{
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public void AddForce(Vector3 force) => velocity += force * (Time.fixedDeltaTime / mass);
	}

	public class Collision
	{
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
	}
}
