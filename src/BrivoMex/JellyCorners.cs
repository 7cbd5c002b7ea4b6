/*
 * Animates a jelly's eight named corner bones as damped springs that pull back toward their rest
 * local positions. Squish and WobbleTop give corners a velocity and raise active. FixedUpdate then
 * runs Process, which moves each active corner and settles it once it is slow and close to rest. A
 * corner that leaves the bounds of the jelly's grid cell snaps back to rest and loses the
 * world-axis velocity it crossed with. Stop resets every corner, and GetTop picks out the corners
 * that lie above the jelly's center.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	public class JellyCorners
	{
		/// <summary>
		/// Per-bone spring state; origen is the rest local position each corner is pulled toward.
		/// </summary>
		public struct JellyCorner
		{
			public bool active;
			public Transform transform;
			public Vector3 velocity;
			public Vector3 origen;
		}

		/// <summary>
		/// Settling needs every offset under OFFSET_THRESHOLD and every velocity component under
		/// VELOCITY_THRESHOLD; WOBBLE is the spring stiffness.
		/// </summary>
		private const float OFFSET_THRESHOLD = .01f;
		private const float VELOCITY_THRESHOLD = .001f;
		private const float WOBBLE = 300f;

		/// <summary>
		/// Master flag: Process skips all work while it is false, even if single corners are still
		/// marked active.
		/// </summary>
		public bool active;

		/// <summary>
		/// Each name is looked up under assetJelly, and the order here fixes each corner's index in
		/// the corners array.
		/// </summary>
		private static string[] CORNERS_NAMES = {
			"Bone_-X_Y_Z",
			"Bone_-X_-Y_Z",
			"Bone_-X_Y_-Z",
			"Bone_-X_-Y_-Z",
			"Bone_X_Y_Z",
			"Bone_X_-Y_Z",
			"Bone_X_Y_-Z",
			"Bone_X_-Y_-Z"
		};

		private Jelly jelly;
		private JellyCorner[] corners;

		private Bounds _bounds;

		/// <summary>
		/// Scratch vectors reused by Process for each corner on every step.
		/// </summary>
		private Vector3 _updatePos;
		private Vector3 _updateWorldPos;
		private Vector3 _updateWorldVelocity;
		private Vector3 _updateDelta;

		public JellyCorners(Jelly pJelly)
        {
			jelly = pJelly;
			Init();
		}

		void Init()
        {
			corners = new JellyCorner[CORNERS_NAMES.Length];
			for(int i = 0; i < CORNERS_NAMES.Length; i++)
            {
				corners[i] = new JellyCorner();
				corners[i].active = false;

				// Every name must resolve, because the next line reads localPosition from the
				// found transform.
				corners[i].transform = jelly.assetJelly.transform.Find(CORNERS_NAMES[i]);
				// The rest position is read only here, so it records the bone's pose when the
				// object is built.
				corners[i].origen = new Vector3(corners[i].transform.localPosition.x, corners[i].transform.localPosition.y, corners[i].transform.localPosition.z);
				corners[i].velocity = new Vector3();
			}
		}

		public void FixedUpdate()
        {
			Process();
        }

		public void Process()
        {
			int i, e;
			int updateIndex = 0;
			float t = 0;

			if (active)
			{
				t = Time.fixedDeltaTime;

				// Fills _bounds for the jelly's current cell; every corner below is kept inside
				// it.
				PlayGlobal.level.grid.CubeBounds(jelly.position, ref _bounds);
				for (i = 0; i < corners.Length; i++)
				{
					if (corners[i].active)
					{

						_updatePos.x = corners[i].transform.localPosition.x;
						_updatePos.y = corners[i].transform.localPosition.y;
						_updatePos.z = corners[i].transform.localPosition.z;

						_updateDelta.x = corners[i].origen.x - _updatePos.x;
						_updateDelta.y = corners[i].origen.y - _updatePos.y;
						_updateDelta.z = corners[i].origen.z - _updatePos.z;

						// Spring pull toward rest: an x offset of 0.1 with t = 0.02 adds 0.1 *
						// 0.02 * 300 = 0.6 to velocity.x.
						corners[i].velocity += _updateDelta * t * WOBBLE;
						// Damping of .99^max(t*100, 1): t = 0.02 gives .99^2 = .9801, and any
						// shorter step still applies at least one 1% cut.
						corners[i].velocity *= Mathf.Pow(.99f, Mathf.Max(t * 100, 1));

						_updatePos.x += corners[i].velocity.x * t;
						_updatePos.y += corners[i].velocity.y * t;
						_updatePos.z += corners[i].velocity.z * t;

						// All six checks must pass; the corner then snaps exactly to origen and
						// drops out of later steps.
						if (Mathf.Abs(corners[i].velocity.x) < VELOCITY_THRESHOLD && Mathf.Abs(corners[i].velocity.y) < VELOCITY_THRESHOLD && Mathf.Abs(corners[i].velocity.z) < VELOCITY_THRESHOLD && Mathf.Abs(corners[i].origen.x - _updatePos.x) < OFFSET_THRESHOLD && Mathf.Abs(corners[i].origen.y - _updatePos.y) < OFFSET_THRESHOLD && Mathf.Abs(corners[i].origen.z - _updatePos.z) < OFFSET_THRESHOLD)
						{
							corners[i].velocity.x = 0;
							corners[i].velocity.y = 0;
							corners[i].velocity.z = 0;
							_updatePos = corners[i].origen;
							corners[i].active = false;
						}

						// The new position is written before the collision test, because that test
						// reads the resulting world position.
						corners[i].transform.localPosition = _updatePos;

						bool collide = false;
						_updateWorldPos = corners[i].transform.position;
						// Velocity is moved into world space so it can be zeroed per axis against
						// the world-aligned bounds.
						_updateWorldVelocity = jelly.transform.TransformDirection(corners[i].velocity);

						for (e = 0; e <= 2; e++)
						{
							if (_updateWorldPos[e] < _bounds.min[e] || _updateWorldPos[e] > _bounds.max[e])
							{
								collide = true;
								_updateWorldVelocity[e] = 0;
							}
						}

						if (collide)
						{
							// A corner that leaves the cell is reset to rest, not clamped at the
							// edge; only the velocity components that crossed are dropped.
							corners[i].transform.localPosition = corners[i].origen;
							corners[i].velocity = jelly.transform.InverseTransformDirection(_updateWorldVelocity);
						}

						// A corner that settled during this step is still counted, so active
						// clears on the step after the last corner settles.
						updateIndex++;
					}
				}

				if (updateIndex == 0)
				{
					active = false;
				}
			}
		}

		public void Squish()
        {
			int i;
			for(i = 0; i < corners.Length; i++)
            {
				corners[i].active = true;
				// Outward kick along the rest direction from the center, at a random speed up to
				// 8.
				corners[i].velocity = corners[i].origen.normalized * Random.value * 8;
			}
			active = true;
        }

		/// <summary>
		/// pDelta is a world-space push: its length scales the speed and its direction, taken in
		/// local space, aims top corners. Bottom corners are reset to rest.
		/// </summary>
		public void WobbleTop(Vector3 pDelta, Range pForce)
        {
			int i;
			float distance = pDelta.magnitude;
			Vector3 direction = jelly.transform.InverseTransformDirection(pDelta).normalized;
			Vector3 delta;

			delta = new Vector3(0, 0, 0);

			for (i = 0; i < corners.Length; i++)
			{
				// A corner is on top when it lies on the opposite side of the center from down.
				// With down along -y (downValue -1), a corner at y 0.5 over a center at 0 gives
				// (-0.5 - 0) * -1 = 0.5 > 0.
				if((corners[i].transform.position[PlayGlobal.level.orientation.downIndex] * PlayGlobal.level.orientation.downValue - jelly.transform.position[PlayGlobal.level.orientation.downIndex] * PlayGlobal.level.orientation.downValue) * -1 > 0)
				{
					// Each axis gets up to ±0.1 of jitter so the top corners do not move in
					// lockstep.
					delta.x = direction.x + Random.RandomRange(-.1f, .1f);
					delta.y = direction.y + Random.RandomRange(-.1f, .1f);
					delta.z = direction.z + Random.RandomRange(-.1f, .1f);

					corners[i].active = true;
					corners[i].velocity = delta * distance * Random.RandomRange(pForce.from, pForce.to);
				}
                else
                {
					corners[i].active = false;
					corners[i].velocity = Vector3.zero;
					corners[i].transform.localPosition = corners[i].origen;
				}
			}
			active = true;
		}

		/// <summary>
		/// Same top test as WobbleTop; the returned structs are copies, but their transform fields
		/// still refer to the live bones.
		/// </summary>
		public JellyCorner[] GetTop()
        {
			int i;
			List<JellyCorner> rCorners = new List<JellyCorner>();
			for (i = 0; i < corners.Length; i++)
			{
				if ((corners[i].transform.position[PlayGlobal.level.orientation.downIndex] * PlayGlobal.level.orientation.downValue - jelly.transform.position[PlayGlobal.level.orientation.downIndex] * PlayGlobal.level.orientation.downValue) * -1 > 0)
				{
					rCorners.Add(corners[i]);
				}
			}

			return rCorners.ToArray();
		}

		/// <summary>
		/// Stops all motion at once and puts every bone back at rest.
		/// </summary>
		public void Stop()
        {
			int i;
			for (i = 0; i < corners.Length; i++)
			{
				corners[i].active = false;
				corners[i].velocity = Vector3.zero;
				corners[i].transform.localPosition = corners[i].origen;
			}
			active = false;
		}
	}
}
