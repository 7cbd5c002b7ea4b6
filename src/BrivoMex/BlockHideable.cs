/*
 * A block that opens and closes through a four-state machine. It drives an optional legacy
 * Animation clip and optional tweeners, both looked up by name. Open and Close first call Resolve,
 * which snaps any unfinished transition back to its starting pose, and then start the new
 * transition. The tweeners' completion events finish each transition: Event_Closed hides the block
 * and takes it off the grid, and Event_Opened kills any jelly standing on the block's position.
 * Start applies the state set in the inspector, so a block can begin closed.
 */
using UnityEngine;

namespace BrivoMex
{
	public class BlockHideable : Block
	{
		public enum State
		{
			Opening,
			Open,
			Closing,
			Closed
		}

		public State state = State.Open;

		public string animationOpen;

		public string animationClose;

		private HistoryTarget_Hideable history;

		private Renderer renderer;

		private Animation animation;

		private Tweener tweenerOpen;

		private Tweener tweenerClose;

		public override void Awake()
		{
			base.Awake();

			this.history = gameObject.AddComponent<HistoryTarget_Hideable>();

			// The renderer comes from the asset itself or, failing that, from a child of the
			// asset. Hide and Show toggle it.
			this.renderer = asset.GetComponent<Renderer>();
			if(renderer == null)
				this.renderer = asset.GetComponentInChildren<Renderer>();

			this.animation = GetComponent<Animation>();

			this.tweenerOpen = TweenHelper.FindFromName(this.gameObject, this.animationOpen);
			if(this.tweenerOpen)
				this.tweenerOpen.__completed += Event_Opened;

			this.tweenerClose = TweenHelper.FindFromName(this.gameObject, this.animationClose);
			if(this.tweenerClose)
				this.tweenerClose.__completed += Event_Closed;
		}

		public override void Start()
		{
			base.Start();

			SetState(state);
		}

		private void OnDestroy()
		{
		}

		public virtual void Open(bool pForce = false)
		{
			Resolve();

			// pForce lets SetState replay a transition whatever the current state is.
			if((state == State.Closing || state == State.Closed) || pForce)
			{				
				Show();
				this.state = State.Opening;

				if(this.animation != null)
				{
					this.animation.Play(animationOpen);
					// Sample applies the clip's first frame at once, so the previous pose is not
					// shown for a frame.
					this.animation.Sample();
				}

				if(this.tweenerOpen)
					this.tweenerOpen.Play();
			}
		}

		public virtual void Close(bool pForce = false)
		{
			Resolve();

			if((state == State.Open || state == State.Opening) || pForce)
			{
				this.state = State.Closing;

				if(this.animation != null)
				{
					this.animation.Play(animationClose);
					this.animation.Sample();
				}

				if(this.tweenerClose)
					this.tweenerClose.Play();
			}
		}

		public virtual void Toggle()
		{
			// A block that is still opening counts as open, so toggling it mid-open starts a
			// close.
			if(this.state == State.Open || this.state == State.Opening)
				Close();
			else
				Open();
		}

		public virtual void Hide()
		{
			if(this.animation != null)
			{
				// Hide rewinds the open clip and tween to time zero, so a later Open starts from
				// the closed pose. The block then stops counting as active on the grid.
				UnityHelper.Animation_SampleAt(0.0f, this.animationOpen, this.animation);
				this.animation.Stop();
			}

			if(this.tweenerClose)
				this.tweenerClose.Stop();

			if(this.tweenerOpen)
			{
				this.tweenerOpen.Lerp(0.0f);
				this.tweenerOpen.Stop();
			}

			this.grid.active = false;
			this.renderer.enabled = false;
		}

		public virtual void Show()
		{
			this.renderer.enabled = true;

			if(this.animation != null)
			{
				// Show rewinds the close clip and tween to time zero, so a later Close starts from
				// the open pose.
				UnityHelper.Animation_SampleAt(0.0f, this.animationClose, this.animation);
				this.animation.Stop();
			}

			if(this.tweenerOpen)
				this.tweenerOpen.Stop();

			if(this.tweenerClose)
			{
				this.tweenerClose.Lerp(0.0f);
				this.tweenerClose.Stop();
			}

			this.grid.active = true;
		}
			
		public void SetState(State pState)
		{
			this.state = pState;

			switch(pState)
			{
				case State.Closing:
					Close(true);
					break;

				case State.Opening:
					Open(true);
					break;

				case State.Closed:
					Hide();
					break;

				case State.Open:
					Show();
					break;
			}
		}

		/// <summary>
		/// Only the pose is reset here, not the state. Open and Close set the state right after
		/// calling this.
		/// </summary>
		private void Resolve()
		{
			if(this.state == State.Opening)
				Hide();

			if(this.state == State.Closing)
				Show();
		}

		public virtual void Event_Opened()
		{
			this.state = State.Open;

			var oJelly = PlayGlobal.level.jellies.GetJellyAtPosition(transform.position);
			if(oJelly != null)
				oJelly.Die();
		}

		public virtual void Event_Closed()
		{
			this.state = State.Closed;

			Hide();
		}
	}
}
