/*
 * Base HUD panel with tweened open and close. Open activates the content, realigns every anchor
 * beneath it and plays the open tween; when that tween completes, Opened runs the one-shot
 * callback. Close plays the close tween unless the panel is already closed or closing. When the
 * close tween completes, Closed hides the content and runs its callback. Show and Hide skip the
 * tweens.
 */
using UnityEngine;


namespace BrivoMex
{
	public class PlayUIView : MonoBehaviour 
	{
		public enum State
		{
			Closed,
			Opening,
			Open,
			Closing
		}
		public enum Type
		{
			/// <summary>
			/// None is -1 so it never maps to a slot in PlayUI.views; the other values are array
			/// indices.
			/// </summary>
			None = -1,
			Play,
			View,
			Rotate
		}
		
		public GameObject content;
		
		public Tweener tweenOpen;
		public Tweener tweenClose;
		
		private State state = State.Closed;
		
		/// <summary>
		/// Collected in Awake including inactive children, so anchors under hidden content are
		/// still realigned.
		/// </summary>
		private UIScreenAnchor[] anchors;
		
		private System.Action __opened;
		private System.Action __closed;
		//================================================================================
		// MONOBEHAVIOUR
		//================================================================================
		protected virtual void Awake()
		{
			anchors = GetComponentsInChildren<UIScreenAnchor>(true);
			Events_Set();
		}
		
		protected virtual void OnDestroy()
		{
			Events_Clear();
		}
		//================================================================================
		// PUBLIC
		//================================================================================
		
		public virtual void Open(System.Action pCompleted = null)
		{
			__opened = pCompleted;
			content.SetActive(true);
			for(int i = 0; i < anchors.Length; i++)
			{
				anchors[i].Align();
			}
			tweenOpen.Play();
			state = State.Opening;
		}
		
		public virtual void Close(System.Action pCompleted = null)
		{
			__closed = pCompleted;
			// When there is nothing to animate, the callback runs at once so callers chaining on
			// it, such as PlayUI.View, still continue. It replaces any callback a running close
			// had stored.
			if(state == State.Closed || state == State.Closing)
			{
				if(__closed != null)
				{
					__closed();
					__closed = null;
				}
			}
			else
			{
				tweenClose.Play();
				state = State.Closing;
			}
		}
		//================================================================================
		// PROTECTED
		//================================================================================
		private void Opened()
		{
			state = State.Open;
			if(__opened != null)
			{
				__opened();
				__opened = null;
			}
		}
		
		private void Closed()
		{
			state = State.Closed;
			content.SetActive(false);
			if(__closed != null)
			{
				__closed();
				__closed = null;
			}
		}
		
		public void Hide()
		{
			// Jumps straight to the closed state, which also runs any pending close callback.
			Closed();
		}
		
		public void Show()
		{
			Open();
			// Opens the panel, forces the tween to its end value and stops it, then calls Opened
			// directly.
			tweenOpen.Lerp(1f);
			tweenOpen.Stop();
			Opened();
		}

		//================================================================================
		// HANDLERS
		//================================================================================
		
		protected virtual void Events_Set()
		{
			// Hooked in Awake, so both tweens must be assigned before the object wakes.
			tweenOpen.__completed += Opened;
			tweenClose.__completed += Closed;
		}
		
		protected virtual void Events_Clear()
		{
			tweenOpen.__completed -= Opened;
			tweenClose.__completed -= Closed;
		}
	}
}
