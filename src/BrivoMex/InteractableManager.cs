/*
 * Keeps the lists of interactables and their treasures and runs batch work over them: Add and
 * Remove keep both lists in step through each object's Treasure component, SlowUpdate starts
 * gravity checks when the level lets things fall, busy reports any fall in progress,
 * RefreshVisible hides objects behind a point, and Treasures_Ratio scores how many treasures are
 * home.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex
{
	public class InteractableManager : MonoBehaviour
	{
		[HideInInspector]
		public List<Interactable> stack = new List<Interactable>();
		[HideInInspector]
		public List<Treasure> treasures = new List<Treasure>();
		
		private int count = 0;
		
		/// <summary>
		/// Only falling counts; an object that is being pushed does not make the manager busy.
		/// </summary>
		public bool busy
		{
			get
			{
				int i;
				bool b = false;
				for (i = 0; i < stack.Count; i++)
				{
					if (stack[i].falling == true)
					{
						b = true;
						break;
					}
				}
				return b;
			}
		}
		
		private void Awake ()
		{
		}
		public void SlowUpdate ()
		{
			if (GlobalReference.data.levels.level.thingsCanFall == true)
			{
				Fall();
			}
		}
		private void OnDestroy ()
		{
			stack.Clear();
			treasures.Clear();
			
			stack = null;
			treasures = null;
		}
		public void Add (Interactable pObject)
		{
			stack.Add(pObject);
			count = stack.Count;
			Treasure t = pObject.GetComponent<Treasure>();
			if (t != null)
			{
				treasures.Add(t);
			}
		}
		public void Remove (Interactable pObject)
		{
			if (stack.Contains(pObject))
			{
				stack.Remove(pObject);
			}
			Treasure t = pObject.GetComponent<Treasure>();
			if (t != null)
			{
				treasures.Remove(t);
			}
			
			count = stack.Count;
		}
		public void Fall ()
		{
			int i;
			// Objects are checked in list order, each against the grid as it stands at that
			// moment.
			for (i = 0; i < stack.Count; i++)
			{
				if (stack[i].Fall_CheckIfCan() == true)
				{
					stack[i].Fall();
				}
			}
		}
		public void RefreshVisible (Vector3 pPoint)
		{
			int i;
			for (i = 0; i < stack.Count; i++)
			{
				// Shows objects at or ahead of pPoint along the forward axis: with forwardIndex 2,
				// forwardValue 1 and pPoint.z 5, an object at z 4 gives -1 and is hidden, one at z
				// 5 gives 0 and is shown.
				if (((stack[i].transform.position[PlayGlobal.level.orientation.forwardIndex] - pPoint[PlayGlobal.level.orientation.forwardIndex]) * PlayGlobal.level.orientation.forwardValue) >= 0)
				{
					stack[i].Show();
				}
				else
				{
					stack[i].Hide();
				}
			}
		}
		/// <summary>
		/// Fraction of treasures with home set: 1 when the list is empty, 0.5 when 2 of 4 are home.
		/// </summary>
		public double Treasures_Ratio ()
		{
			int i;
			double r = 1;
			if (treasures.Count > 0)
			{
				double t = 0;
				for (i = 0; i < treasures.Count; i++)
				{
					t += treasures[i].home ? 1 : 0;
				}
				r = t / treasures.Count;
			}
			return r;
		}
	}
}
