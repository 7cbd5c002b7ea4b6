/*
 * Drives SlowUpdate on the level's triggers. Each registered Trigger is updated every frame while
 * at least one jelly is falling. Otherwise it is updated only when a jelly finishes a move or
 * something calls SlowUpdate from outside. Falling is tracked as a counter fed by the jelly fall
 * start and fall complete events.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class TriggerManager : MonoBehaviour
	{
		[HideInInspector]
		public List<Trigger> stack;
		List<TriggerAffector> affectors = new List<TriggerAffector>();
		/// <summary>
		/// Cached copy of stack.Count, refreshed on every Add and Remove; the loops use it instead
		/// of the list's count.
		/// </summary>
		private int stackCount;
		private int affectorsCount;
		
		private int jellyFalling;
		
		private void Start()
		{
			Events_Set();
		}
		
		private void OnDestroy()
		{
			if(stack != null)
			{
				stack.Clear();
			}
			stack = null;
			
			affectors.Clear();
			affectors = null;
			
			Events_Clear();
		}
		
		private void Update()
		{
			// Every-frame path, taken only while something falls, so it never overlaps the
			// SlowUpdate path.
			if(jellyFalling > 0)
			{
				for(int i = 0; i < stackCount; i++)
				{
					stack[i].SlowUpdate();
				}
			}
		}
		
		public void SlowUpdate()
		{
			// Ignored while something falls, because Update already covers those frames.
			if(jellyFalling == 0)
			{
				for(int i = 0; i < stackCount; i++)
				{
					stack[i].SlowUpdate();
				}
			}
		}
		
		public void Add(Trigger pObject)
		{
			// The list is created lazily, so stack stays null until the first Add; OnDestroy sets
			// it back to null.
			if(stack == null)
			{
				stack = new List<Trigger>();
			}
			
			stack.Add(pObject);
			
			stackCount = stack.Count;
		}
		
		public void Remove(Trigger pObject)
		{
			if(stack != null)
			{
				stack.Remove(pObject);
				
				stackCount = stack.Count;
			}
		}
		
		public void Affector_Add(TriggerAffector pAffector)
		{
			this.affectors.Add(pAffector);
			affectorsCount = this.affectors.Count;
		}
		
		public void Affector_Remove(TriggerAffector pAffector)
		{
			affectors.Remove(pAffector);
			affectorsCount = this.affectors.Count;
		}
		
		private void Events_Set()
		{
			EventManager.AddListener("JELLY_MOVE_COMPLETE", Event_Jelly_Move_Complete);
			EventManager.AddListener("JELLY_FALL_START", Event_Jelly_Fall_Start);
			EventManager.AddListener("JELLY_FALL_COMPLETE", Event_Jelly_Fall_Complete);
		}
		
		private void Events_Clear()
		{
			EventManager.RemoveListener("JELLY_MOVE_COMPLETE", Event_Jelly_Move_Complete);
			EventManager.RemoveListener("JELLY_FALL_START", Event_Jelly_Fall_Start);
			EventManager.RemoveListener("JELLY_FALL_COMPLETE", Event_Jelly_Fall_Complete);
		}
		
		private void Event_Jelly_Move_Complete(object pData)
		{
			SlowUpdate();
		}
		
		private void Event_Jelly_Fall_Start(object pData)
		{
			jellyFalling++;
		}
		
		private void Event_Jelly_Fall_Complete(object pData)
		{
			jellyFalling--;
			// Clamped at zero so an unmatched complete event cannot leave the counter negative,
			// where neither update path would run.
			jellyFalling = Mathf.Max(jellyFalling, 0);
		}
	}
}
