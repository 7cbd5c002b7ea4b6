/*
 * Marks an object that triggers can capture and release. It tracks a four-step state and raises C#
 * events when a capture or release finishes. It wraps whichever of Jelly and Interactable sits on
 * the same GameObject, so triggers can ask whether it is falling and set its position without
 * knowing which kind it is. Subclasses hook their events through Events_Set in Awake and
 * Events_Clear in OnDestroy.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;

namespace BrivoMex
{
	public class TriggerAffector : MonoBehaviour
	{
		public event Action<Trigger> __captured;
		public event Action<Trigger> __released;

		public enum State
		{
			Released = 0,
			Capturing = 1,
			Captured = 2,
			Releasing = 3
		}
		
		[HideInInspector]
		public State state;
		[HideInInspector]
		public Transform _transform;
		private Jelly jelly;
		private Interactable interactable;
		
		private void Awake()
		{
			_transform = GetComponent<Transform>();
			jelly = GetComponent<Jelly>();
			interactable = GetComponent<Interactable>();
			
			Events_Set();
		}
		
		private void OnDestroy()
		{
			Events_Clear();
		}
		
		public void Set(State pState)
		{
			state = pState;
		}
		
		public void Captured(Trigger pTrigger)
		{
			// State is set before listeners run, so handlers already see Captured.
			this.Set(State.Captured);
			
			if(__captured != null)
			{
				__captured(pTrigger);
			}
		}
		
		public void Released(Trigger pTrigger)
		{
			this.Set(State.Released);
			
			if(__released != null)
			{
				__released(pTrigger);
			}
		}
		
		public bool IsFalling()
		{
			bool v_result = false;
			
			// If both components exist, the Interactable value wins because it is read last; with
			// neither, the result is false.
			if(jelly != null)
			{
				v_result = jelly.falling;
			}
			
			if(interactable != null)
			{
				v_result = interactable.falling;
			}
			
			return v_result;
		}
		
		public void SetPosition(Vector3 pPosition)
		{
			if(jelly != null)
			{
				jelly.position = pPosition;
			}
			
			if(interactable != null)
			{
				interactable.SetFinalPosition(pPosition);
			}
		}

		protected virtual void Events_Set()
		{
		}

		protected virtual void Events_Clear()
		{
		}
	}
}
