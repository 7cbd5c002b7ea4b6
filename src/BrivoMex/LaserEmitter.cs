/*
 * Fires a laser along the emitter's forward axis through the level grid. The beam bounces off
 * reflectors, stops at jellies, triggers or other objects, and kills a jelly that stays in it too
 * long. In the Off state all effects are cleared. Charging plays particles until chargeTimeTotal
 * elapses and then switches to On, and On recasts every frame while the level is in Play or None.
 * Cast rebuilds only the segments that differ, and when any changed it swaps the active trigger
 * and recreates the Laser objects.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class LaserEmitter : MonoBehaviour
	{
		public enum State { Off, Charging, On }

		/// <summary>
		/// Each segment samples up to 30 grid points one unit apart. At most 8 segments are kept,
		/// which allows up to 7 reflections.
		/// </summary>
		private const int ITERATIONS 		= 30;
		private const float STEP_SIZE 		= 1f;
		private const int MAX_LASERS		= 8;

		public State state;
		public ParticleSystem particlesCharge;
		public Laser laserSource;
		public Color color;
		public GridObject owner;

		public float chargeTimeTotal;
		public float killTimeTotal;

		private List<Laser> lasers = new List<Laser>();
		/// <summary>
		/// Segments from the last cast. Cast_CheckChange compares against them to detect changes.
		/// </summary>
		private List<LaserData> parts = new List<LaserData>();
		private LaserTrigger trigger;

		private Transform _transform;
		private Ray _ray;
		private Bounds _box = new Bounds(Vector3.zero, Vector3.one);
		private RaycastHit _raycastHit;

		private float chargeTime;
		private Jelly killJelly;
		private float killTime;

		private void Awake()
		{
			_transform = transform;
			
			Events_Set();
		}
		
		private void Start()
		{
		    Set(state);
		}
		
		private void Update()
		{
			if(PlayGlobal.level.state == PlayLevel.State.Play || PlayGlobal.level.state == PlayLevel.State.None)
			{
				if(state == State.Charging) { chargeTime += Time.deltaTime; if(chargeTime >= chargeTimeTotal) Set(State.On); }

				if(state == State.On)
				{
					Cast();
					
					if(killJelly != null)
					{
						// Cast clears killJelly each frame and resets killTime when no jelly is
						// hit, so the time only builds while the beam stays on a jelly.
						killTime += Time.deltaTime;
						if(killTime > killTimeTotal)
						killJelly.Die();
					}
				}
			}
		}
		
		private void OnDestroy()
		{
			Events_Clear();
		}
		
		public void Set(State pState)
		{
			state = pState;

			// Entering On clears parts first, so the next Cast sees every segment as new and
			// renders the lasers.
			if(pState == State.Off) { Charge_Clear(); Lasers_Clear(); }
			else if(pState == State.On) { Charge_Clear(); parts.Clear(); Cast(); }
			else if(pState == State.Charging) { Lasers_Clear(); Charge(); }
		}

		private void Cast()
		{
			var i = 0;
			Vector3 v;
			GridObject p = owner;
			GridObject n = null;
			LaserTrigger t = null;
			killJelly = null;
			
			_ray.origin = _transform.position;
			// TransformPoint includes scale, so the local +z step is normalized to get a unit
			// direction.
			_ray.direction = Vector3.Normalize(_transform.TransformPoint(0, 0, 1) - _transform.position);
			_box.center = _ray.origin;
			
			float d;
			
			bool c = false;
			int f = 0;
			
			for(i = 0; i < ITERATIONS; i++)
			{
				v = _ray.origin + _ray.direction * i * STEP_SIZE;
				// Each sample point is rounded to a grid cell. The object the ray last left is
				// passed in: first owner, then the latest reflector.
				n = PlayGlobal.level.grid.At(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z), p);
				
				if(n)
				{
					// Ends up holding the Jelly of the last object reached, or null if that object
					// is not a jelly.
					killJelly = n.GetComponent<Jelly>();
					var r = n.GetComponent<LaserReflector>();
					t = n.GetComponent<LaserTrigger>();

					if(killJelly)
					{
						_box.center = n._transform.position;
						// Against a jelly, the segment ends where the ray enters the jelly's unit
						// box.
						if(_box.IntersectRay(_ray, out d)) { Cast_CheckChange(ref c, f, _ray, d); break; }
					}
					
					if(t)
					{
						v = t.transform.position - _ray.origin;
						d = v.magnitude;
						// Against a trigger, the segment is re-aimed at the trigger's center and
						// ends there. A trigger different from the active one forces a change.
						_ray.direction = v;
						Cast_CheckChange(ref c, f, _ray, d);
						if(t != trigger) { c = true; break; }
						break;
					}
					
					// The reflector's surface collider is raycast within twice the distance walked
					// so far in this segment.
					if(r && r.surface.Raycast(_ray, out _raycastHit, i * STEP_SIZE * 2))
					{
						d = _raycastHit.distance;

						Cast_CheckChange(ref c, f, _ray, d);
						
						// Stops once the eighth segment has been recorded.
						if(f >= MAX_LASERS - 1) break;
						
						_ray.direction = r.Reflect(_ray.direction);
						_ray.origin = _raycastHit.point;
						p = n;
						// The next segment starts at the hit point with the reflected direction.
						// Setting i to 0 and then the loop's i++ makes its first sample one step
						// past the surface.
						f++; i = 0;
					}
					else
					{
						_box.center = n._transform.position;
						// Any other object blocks the beam where it enters that object's unit box.
						if(_box.IntersectRay(_ray, out d)) { Cast_CheckChange(ref c, f, _ray, d); break; }
					}
				}
			}

			if(killJelly == null) killTime = 0;
			
			// If no object is met, the last segment runs the full 30 units.
			if(i >= ITERATIONS) Cast_CheckChange(ref c, f, _ray, (ITERATIONS * STEP_SIZE));
			
			if(c)
			{
				// When the struck trigger differs from the active one, the old trigger is turned
				// off before the new one is turned on.
				if(t != trigger)
				{
					if(trigger) trigger.Off();
					trigger = t;
					if(trigger) trigger.On(this);
				}
				Lasers_Render();
			}
		}
		
		private void Cast_CheckChange(ref bool pChanged, int pIndex, Ray pRay, float pDistance)
		{
			// Compares a segment with the cached one at the same index. At the first difference,
			// parts is cut from that index and every later segment is appended. For example, with
			// 3 cached parts and index 1 differing, RemoveRange(1,2) runs and the new segment
			// becomes part 1.
			if(!pChanged) { if(pIndex >= parts.Count || parts[pIndex].distance != pDistance || parts[pIndex].ray.origin != pRay.origin || parts[pIndex].ray.direction != pRay.direction) { parts.RemoveRange(pIndex, parts.Count - pIndex); pChanged = true; } }
			if(pChanged) parts.Add(new LaserData(pRay, pDistance));
		}

		private void Charge()
		{
			chargeTime = 0;
			if(particlesCharge) { particlesCharge.enableEmission = true; particlesCharge.Play(); }
		}
		
		private void Charge_Clear()
		{
			if(particlesCharge) { particlesCharge.enableEmission = false; particlesCharge.Stop(); }
		}
		
		private void Lasers_Clear()
		{
			for(var i = 0; i < lasers.Count; i++)
			{
				lasers[i].Dispose();
			}
			lasers.Clear();
		}
		
		private void Lasers_Render()
		{
			// All Laser objects are destroyed and one is instantiated per part, parented to the
			// emitter.
			Lasers_Clear();
			
			for(var i = 0; i < parts.Count; i++)
			{
				Laser l = Instantiate(laserSource, parts[i].ray.origin, Quaternion.LookRotation(parts[i].ray.direction));
				l.transform.parent = transform;
				l.Init(this, parts[i]);
				lasers.Add(l);
			}
		}
		
		private void Events_Set()
		{
			EventManager.AddListener("JELLY_SAVED", Event_Jelly_Saved);
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener("JELLY_SAVED", Event_Jelly_Saved);
		}
		
		private void Event_Jelly_Saved(object pData)
		{
			// A saved jelly stops the kill countdown at once.
			killTime = 0;
			killJelly = null;
		}
	}
}
