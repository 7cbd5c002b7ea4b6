/*
 * Animates the overlay with the legacy Animation clips animationOpen and animationClose. The
 * action methods return the Play result, so a missing component or clip completes the transition
 * at once. When a clip does play, nothing in this class calls OnOpened or OnClosed. With
 * ignoreTimeScale set and timeScale not 1, the clip is advanced manually on unscaled time and its
 * events are forwarded with SendMessage.
 */
using UnityEngine;

namespace CymeLio.Dialogs
{
	public class DialogOverlayAnimation : DialogOverlay
	{
		[Header("Animation Settings")]
		public string animationOpen;
		public string animationClose;
		
		private Animation _animation;
		private string _animationClip;
		
		protected override void Awake()
		{
			base.Awake();
			_animation = GetComponent<Animation>();
		}
		
		protected override bool Open_Action()
		{
			bool ok = true;
			
			if(_animation != null)
			{
				_animation.Stop();
			}
			
			if(_animation != null)
			{
				_animationClip = animationOpen;
				ok = _animation.Play(_animationClip);
				// Rewinds a clip that may have played before, and Sample applies its first frame
				// immediately.
				if(ok) _animation[animationOpen].time = 0;
				_animation.Sample();
			}
			else
			{
				ok = false;
			}
			
			return ok;
		}
		
		protected override bool Close_Action()
		{
			bool ok = true;
			
			if(_animation != null)
			{
				_animation.Stop();
				
				_animationClip = animationClose;
				ok = _animation.Play(_animationClip);
				if(ok) _animation[_animationClip].time = 0;
				_animation.Sample();
			}
			else
			{
				ok = false;
			}
			
			return ok;
		}
		
		protected override void Events_Set()
		{
			// Subscribed from Start through the base class, so ignoreTimeScale must already be set
			// by then.
			if( ignoreTimeScale )
			{
				Global.instance.__update += Event_ManualUpdate;
			}
		}
		
		protected override void Events_Clear()
		{
			if( ignoreTimeScale )
			{
				Global.instance.__update -= Event_ManualUpdate;
			}
		}
		
		protected void Event_ManualUpdate()
		{
			if( Time.timeScale != 1 && ignoreTimeScale && _animation != null )
			{
				if( _animation.isPlaying && _animationClip != null )
				{
					float animTimeLast = _animation[_animationClip].time;
					float animTime = animTimeLast + Time.unscaledDeltaTime;
					_animation[_animationClip].time = animTime;
					
					for(int i = 0; i < _animation[_animationClip].clip.events.Length; i++)
					{
						AnimationEvent eventLast = _animation[_animationClip].clip.events[i];
						// Same inclusive window as in Dialog: going from 0.4 to 0.45, an event at
						// 0.45 fires on this frame and on the next one.
						if (eventLast.time >= animTimeLast && eventLast.time <= animTime)
							SendMessage(eventLast.functionName, eventLast.stringParameter);
					}
					
					// Past the clip end, it forgets the clip and stops the animation.
					if( animTime >= _animation[_animationClip].length )
					{
						_animationClip = null;
						_animation.Stop();
					}
				}
			}
		}
	}
}
