/*
 * Keeps the list of jellies in a level and which one the player controls, and runs selection,
 * falling and picking queries across all of them. Jellies join through Add and leave through
 * Remove or the home event, and both keep count equal to stack.Count because every loop runs up to
 * count. Set makes a jelly current: it stops wobble and pulse on all jellies, refreshes the UI and
 * points the camera at the new one. Flip-complete and level-begin listeners are added in Awake and
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;

namespace BrivoMex
{
	public class JellyManager : MonoBehaviour
	{
		public const int LAYER 			= 9;
		/// <summary>
		/// Only bit 9 is set (value 512), so the raycast in Input_CollisionCheck can hit only
		/// objects on layer 9.
		/// </summary>
		public const int LAYER_MASK 	= 1 << LAYER;
		
        public	Jelly								jelly;
        
		private	HistoryTarget_JellyManager			history;
		[HideInInspector]
		public	List<Jelly>							stack;
		[HideInInspector]
		public	int									count;
		[HideInInspector]
		public	bool								busy		{ get { var i = 0; var r = false; for(i = 0; i < count; i++) { if(stack[i].busy) { r = true; break; } } return r; } }
		[HideInInspector]
		public	bool								falling		{ get { var i = 0; var r = false; for(i = 0; i < count; i++) { if(stack[i].falling) { r = true; break; } } return r; } }
		
		private Ray	_ray;
		private RaycastHit _hit;
		private Vector3 _screen;
		
		private void Awake()
		{
			history = gameObject.AddComponent<HistoryTarget_JellyManager>();
            
			Events_Set();
        }
		
		private void Start()
		{
		}
		
		public void SlowUpdate()
		{
			for(var i = 0; i < count; i++) stack[i].SlowUpdate();
		}
		
		private void OnDestroy()
		{
			stack.Clear();
			stack = null;
			history = null;
			Events_Clear();
		}
		
		public void Set(Jelly pJelly)
		{
			jelly = pJelly;
			StopWobbling();
			StopPulsing();
			jelly.Select();
			PlayGlobal.ui.Jellies_Render();
			PlayGlobal.camera.Set(jelly.transform, PlayGlobal.camera.radius);
			// Bank is the angle of the jelly's left vector in the xy plane, in degrees, plus 180.
			// For example, left (1,0) gives 0+180=180 and left (0,1) gives 90+180=270.
			if(GlobalReference.data.levels.level.jellySpace)
			PlayGlobal.camera.bank = Mathf.Atan2(jelly.orientation.left.y, jelly.orientation.left.x) / Mathf.PI * 180f + 180;
			PlayGlobal.camera.Follow_Start();
		}
		
		public void Add(Jelly pJelly)
		{
			if(stack == null) stack = new List<Jelly>();
			if(!stack.Contains(pJelly)) stack.Add(pJelly);
			count = stack.Count;
		}
		
		public void Remove(Jelly pJelly)
		{
			stack.Remove(pJelly);
			count = stack.Count;
		}
		
		public void Fall()
		{
			// Only jellies whose Fall_CheckIfCan returns true are told to fall.
			for(var i = 0; i < count; i++) if(stack[i].Fall_CheckIfCan()) stack[i].Fall();
		}
		
		public bool Safe()
		{
			var i = 0;
			var r = true;
			
			// Uses &= rather than a break, so Safe is called on every jelly. An empty list gives
			// true.
			for(i = 0; i < count; i++) r &= stack[i].Safe();
			
			return r;
		}
		
		public Jelly CalculateIntersect(Vector3 pScreenPosition)
		{
			Jelly r = null;
			var i = 0;
            // A unit cube is moved to each jelly's position in turn. The nearest jelly whose cube
            // the screen ray crosses wins, and null is returned if none is hit.
            Bounds b = new Bounds(Vector3.zero, Vector3.one);
            float d = float.MaxValue;
            float t = 0f;
            Ray ray = PlayGlobal.camera.localCamera.ScreenPointToRay(pScreenPosition);
			
			for(i = 0; i < count; i++)
			{
				b.center = stack[i].transform.position;
				if(b.IntersectRay(ray, out t) && t < d)
				{
					
					r = stack[i];
					d = t;
					
				}
			}
			
			return r;
		}
		
		public void	StopWobbling()
		{
			for(var i = 0; i < count; i++) if(stack[i].corners.active) stack[i].corners.Stop();
		}
		
		public void StopPulsing()
		{
			for(var i = 0; i < count; i++) stack[i].Pulse_Stop();
		}
		
		public Jelly GetClosestVisible(Vector3 pPosition, float pMaxDistance, Vector3 pViewDirection, float pViewDot, GridObject oCaster)
		{
			Jelly r = null;
			Jelly h = null;
			var i = 0;
			float t = 0;
			float d = float.MaxValue;
			
			Ray ray = new Ray(pPosition, pViewDirection);
			
			for(i = 0; i < count; i++)
			{
				Vector3 v = stack[i].position - ray.origin;
				t = v.magnitude;
				// Setting Ray.direction normalizes it, so the dot product below is the cosine of
				// the angle to pViewDirection when that is unit length. For example, a pViewDot of
				// 0.5 accepts jellies within 60 degrees.
				ray.direction = v;
				
				if(t <= pMaxDistance && Vector3.Dot(ray.direction, pViewDirection) >= pViewDot)
				{
					// A jelly is accepted only if the grid raycast toward it hits that same jelly
					// first, so a jelly hidden behind another object is skipped.
					var o = PlayGlobal.level.grid.Raycast(ray, 30, 0.5f, oCaster);
					
					if(o != null)
					{
						h = o.GetComponent<Jelly>();
						if(h == stack[i])
						{
							if(t < d)
							{
								r = h;
								d = t;
							}
						}
					}
				}
			}
			
			return r;
		}
		
		public bool FallToDeath(int pDownIndex, int pDownValue)
		{
			var i = 0;
			bool r = false;
			
			// Reports true at the first jelly that is off the ground and has no ground below it
			// for the given down index and value.
			for(i = 0; i < count; i++) if(!stack[i].grid.ground && PlayGlobal.level.grid.Ground(stack[i].position.x, stack[i].position.y, stack[i].position.z, pDownIndex, pDownValue) == null) { r = true; break; }
			
			return r;
		}
		
		public void LookAtReset()
		{
			for(var i = 0; i < count; i++) stack[i].LookAt_Reset();
		}
		
		public Jelly GetJellyAtPosition(Vector3 pPosition)
		{
			Jelly r = null;
			
			// Unity's Vector3 == allows a tiny tolerance. If several jellies match, the last one
			// in stack is returned.
			for(var i = 0; i < count; i++) if(stack[i].transform.position == pPosition) r = stack[i];
			
			return r;
		}
		
		public void View_Start()
		{
			// Fall arrows are shown only for jellies that are neither home nor dead. View_Stop
			// clears them on all jellies.
			for(var i = 0; i < count; i++) if(!stack[i].home && !stack[i].dead) stack[i].FallArrow_SetAll();
		}
		
		public void View_Stop()
		{
			for(var i = 0; i < count; i++) stack[i].FallArrow_Clear();
		}
		
		public Jelly Input_CollisionCheck()
		{
		    Jelly selected = null;
		    			
			// The tap position is written into _screen and then turned into a camera ray. The hit
			// must lie within 200 units and on the jelly layer.
			InputHelper.Tap_Position(ref _screen);

			_ray = PlayGlobal.camera.localCamera.ScreenPointToRay(_screen);
					        
	        if(Physics.Raycast(_ray, out _hit, 200, LAYER_MASK))
	        {
	            selected = _hit.transform.gameObject.GetComponent<Jelly>();
	        }
	        
	        return selected;
		}
		
		private void Events_Set()
		{
			EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);
			EventManager.AddListener("LEVEL_BEGIN", Event_Level_Begin);
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);
			EventManager.RemoveListener("LEVEL_BEGIN", Event_Level_Begin);
		}
		
		private void Event_Flip_Complete(object pData)
		{
			var i = 0;
			Jelly n = null;
			
			for(i = 0; i < count; i++)
			{
				// Fall_ToDeath is called on jellies in order. If the current jelly is among those
				// returning true the scan stops there and control stays with it; otherwise control
				// moves to the last jelly that returned true.
				if(stack[i].Fall_ToDeath())
				{
					n = stack[i];
					if(n == jelly) break;
				}
			}
			
			if(n != null && n != jelly) Set(n);
			
			// Runs after any change of selection, so remaining jellies drop once the flip ends.
			Fall();
		}
		
		private void Event_Level_Begin(object pData)
		{
			// Reapplies the current jelly so the camera and UI are set at level start. jelly must
			// already be assigned.
			Set(jelly);
		}
		
		public void Event_Input_Switch()
		{
			if(jelly != null)
			{
				// Moves to the next jelly in list order and wraps around. For example, with count
				// 3 and current index 2, (2+1)%3 gives 0. A jelly missing from stack gives IndexOf
				// -1, which leads to index 0.
				var i = stack.IndexOf(jelly);
				i++;
				i %= count;
				Set(stack[i]);
			}
		}
		
		public void Event_Jelly_Home(Jelly oJelly)
		{
			Remove(oJelly);
			
			// The level completes when the last jelly reaches home. Otherwise control passes to
			// the first remaining jelly.
			if(count == 0) { PlayGlobal.level.Completed(); return; }
			
			Set(stack[0]);
		}
		
		public void Event_Jelly_HomeUndo(Jelly oJelly)
		{
			// Add ignores duplicates, so undoing twice does not list the jelly twice.
			Add(oJelly);
			Set(oJelly);
		}
	}
}
