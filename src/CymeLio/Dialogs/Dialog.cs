/*
 * Represents one dialog instance inside a DialogManager stack. Open activates the object, fires
 * events.open and plays an entrance: a tween found under the animations.open name, else that clip
 * on the legacy Animation component, else nothing, in which case it finishes at once through
 * Opened. Close mirrors this, and Closed reports to the manager, runs the one-shot __closed
 * callback and then Dispose destroys the object. With ignoreTimeScale set, a Global update hook
 * drives the current clip on unscaled time.
 */
using UnityEngine;
using System;

namespace CymeLio.Dialogs
{
	public class Dialog : MonoBehaviour
	{
		public	string 		uid					= string.Empty;
		public	bool		blocker				= true;
		public	bool		overlay				= true;
		public	bool		pause				= true;
		public	bool		destroyImmediate		= true;
		public 	bool 		ignoreTimeScale;
		protected bool active = true;

		public enum State
		{
			Closed,
			Opening,
			Open,
			Closing,
		}

		/// <summary>
		/// One-shot callbacks: Opened and Closed invoke them and then set them to null, so each
		/// subscription fires at most once.
		/// </summary>
		public event Action __closed;
		public event Action __opened;

		/// <summary>
		/// The manager reads from, distance and to from this value to stack dialogs along z and to
		/// place the blocker and overlay next to them.
		/// </summary>
		public 	Range 		depth;
		public 	DialogAnimations animations;
		public 	DialogEvents events;

		protected DialogManager manager;
		protected Animation _stateAnimation;
		private string _stateAnimationClip;
		
		/// <summary>
		/// Set by the manager when the prefab came from Resources; OnDestroy then calls
		/// Resources.UnloadUnusedAssets.
		/// </summary>
		[HideInInspector] public bool resourceAsset;

		public virtual void Init(DialogManager pManager)
		{
			this.manager = pManager;
		}

		protected virtual void Awake()
		{
			// Runs before the Animation lookup, so the manual update hook is added even when the
			// early return below is taken.
			Events_Set();
			_stateAnimation = GetComponent<Animation>();

			if(_stateAnimation == null)
			{
				Debug.LogWarning("Dialog : Dialog system does not appear to have the needed animation items");
				return;
			}
			
			if(animations.open != null && animations.open.Length > 0)
			{
				UnityHelper.Animation_SampleAt(0, animations.open, _stateAnimation);
			}
		}

		protected virtual void OnDestroy()
		{
			// Guards against Global.instance being null here, which Dispose does not check.
			if(ignoreTimeScale && Global.instance != null)
			{
				Global.instance.__update -= Event_ManualUpdate;
			}

			if(resourceAsset == true)
			{
				Resources.UnloadUnusedAssets();
			}
		}

		public virtual void Dispose()
		{
			if( ignoreTimeScale )
			{
				Global.instance.__update -= Event_ManualUpdate;
			}

			Events_Clear();

			// When false, destruction waits 0.1 s through Global.Wait, scoped to the global or
			// scene scope according to manager.global; if(this) skips a dialog that was already
			// destroyed meanwhile.
			if(destroyImmediate)
			{
				Destroy(this.gameObject);
			}
			else
			{
				Global.instance.Wait(0.1f, delegate 
				{ 
					if(this)
					{
						Destroy(this.gameObject);
					}
				}, true).scope = (manager.global ? Global.Scope.Global : Global.Scope.Scene);

			}
		}

		public virtual void Open()
		{
			// Clears the clip first, so the manual update does not advance a clip left over from
			// an earlier state.
			_stateAnimationClip = null;
			Show();

			events.open.Call();
			
			// A tween with the open name takes priority over any clip, and its completion reaches
			// Opened through Event_Opened.
			Tweener tween = TweenHelper.FindFromName(this.gameObject, animations.open);
			if(tween != null)
			{
				tween.__completed += Event_Opened;
				tween.Play();
			}
			else if( GetComponent<Animation>() != null )
			{
				if(animations.open != null && animations.open.Length > 0)
				{
					_stateAnimationClip = animations.open;

			        // Play returns false when no clip has that name, and Opened is then called
			        // directly; when it succeeds, nothing in this method calls Opened.
			        bool played = _stateAnimation.Play(_stateAnimationClip);
                    _stateAnimation.Sample();
                    if(played == false)
                    {
                        this.Opened();
                    }
				}
				else
				{
			        this.Opened();
				}
			}
			else if(_stateAnimation == null && tween == null)
			{
                this.Opened();
			}
		}

		public virtual void Close()
		{
			if(this)
			{
				_stateAnimationClip = null;
				Events_Clear();
				
				events.close.Call();

				Tweener tween = TweenHelper.FindFromName(this.gameObject, animations.close);
				if(tween != null)
				{
					tween.__completed += Event_Closed;
					tween.Play();
				}
				else
				{
					// With no tween, this remembers the close clip so that Event_ManualUpdate can
					// advance it on unscaled time.
					_stateAnimationClip = animations.close;
				}

				if(tween == null)
				{
					// Short-circuits in order: with no Animation, an empty close name or a failed
					// Play, Closed runs at once.
					if(_stateAnimation == null || this.animations.close.Length == 0 || _stateAnimation.Play(this.animations.close) == false)
					{
						this.Closed();
					}
				}
			}
		}

		/// <summary>
		/// Called by the manager's active setter when this dialog becomes the top one; it only
		/// plays a tween or clip and has no completion callback.
		/// </summary>
		public virtual void Activate()
		{
			Tweener tween = TweenHelper.FindFromName(this.gameObject, this.animations.activate);
			if(tween != null)
			{
				tween.Play();
			}
			else if(GetComponent<Animation>() != null && this.animations.activate != null && this.animations.activate.Length > 0)
			{
				GetComponent<Animation>().Play(this.animations.activate);
			}
		}

		public virtual void Deactivate()
		{
			Tweener tween = TweenHelper.FindFromName(this.gameObject, this.animations.deactivate);
			if(tween != null)
			{
				tween.Play();
			}
			else if(GetComponent<Animation>() != null && this.animations.deactivate != null && this.animations.deactivate.Length > 0)
			{
				GetComponent<Animation>().Play(this.animations.deactivate);
			}
		}

		public virtual void Show()
		{
			gameObject.SetActive(true);
		}

		public virtual void Hide()
		{
			gameObject.SetActive(false);
		}

		[HideInInspector]
		public virtual void Opened()
		{
			manager.OnOpened(this);
			
			this.events.opened.Call();

			if(__opened != null)
			{
				__opened();
				__opened = null;
			}
			
			Events_SetOnOpened();
		}
		
		[HideInInspector]
		public virtual void Closed()
		{
			manager.OnClosed(this);
			this.events.closed.Call();

			if(__closed != null)
			{
				__closed();
				__closed = null;
			}
			
			Dispose();
		}

		protected virtual void Events_Set()
		{
			if( ignoreTimeScale )
			{
				Global.instance.__update += Event_ManualUpdate;
			}
		}

		protected virtual void Events_SetOnOpened()
		{
			
		}
		
		protected virtual void Events_Clear()
		{
		}
		
		/// <summary>
		/// Drops every earlier subscriber, so pEvent becomes the only callback.
		/// </summary>
		public void Events_Closed_ClearSet( Action pEvent )
		{
			this.__closed = null;
			this.__closed += pEvent;
		}

		public void Events_Opened_ClearSet( Action pEvent )
		{
			this.__opened = null;
			this.__opened += pEvent;
		}

		public virtual void Event_Opened()
		{
			Opened();
		}

		public virtual void Event_Closed()
		{
			Closed();
		}

		protected virtual void Event_ManualUpdate()
		{
			// Only acts while timeScale differs from 1; at normal speed, the Animation component
			// plays the clip by itself.
			if( Time.timeScale != 1 && ignoreTimeScale && _stateAnimation != null )
			{
				if( _stateAnimation.isPlaying && _stateAnimationClip != null )
				{
					float animTimeLast = _stateAnimation[_stateAnimationClip].time;
					float animTime = animTimeLast + Time.unscaledDeltaTime;
					_stateAnimation[_stateAnimationClip].time = animTime;
				
					// The window is inclusive at both ends: with time going from 0.20 to 0.25, an
					// event at 0.25 is sent now, and it is sent again on the next frame, where
					// 0.25 is the new lower bound.
					for(int i = 0; i < _stateAnimation[_stateAnimationClip].clip.events.Length; i++)
					{
						AnimationEvent eventLast = _stateAnimation[_stateAnimationClip].clip.events[i];
						if (eventLast.time >= animTimeLast && eventLast.time <= animTime)
							SendMessage(eventLast.functionName, eventLast.stringParameter);
					}
				
					// Once past the clip length, the clip is forgotten and the animation is
					// stopped, which ends the manual stepping.
					if( animTime >= _stateAnimation[_stateAnimationClip].length )
					{
						_stateAnimationClip = null;
						_stateAnimation.Stop();
					}
				}
			}
		}
	}
}
