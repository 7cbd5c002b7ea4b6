using UnityEngine;
using UnityEngine.Serialization;
using BrivoMex;

namespace BrivoMex
{
	/// <summary>
	/// Pressure button trigger. When an affector enters, the button plays its down clip, runs the
	/// Enter actions from its TriggerButton_Data, and tweens the affector onto itself, squashing it
	/// along the button's up axis. On exit it plays the up clip, runs the Exit actions and tweens
	/// the scale back. Update drives both tweens from affectorTime and uses the affector's state to
	/// tell capture from release. After a flip or an undo, the button waits one frame and then
	/// snaps the affector straight to its captured or released pose.
	/// </summary>
	public class TriggerButton : Trigger
	{
		private const string ANIMATION_DOWN = "Button Down";
		private const string ANIMATION_UP = "Button Up";
		/// <summary>
		/// Height above the button's origin, along its up axis, where a captured affector is
		/// placed.
		/// </summary>
		private const float AFFECTOR_OFFSET = 0.14f;
		
		private const float CAPTURE_TIME = 1.0f;
		private const float RELEASE_TIME = 1.0f;
		/// <summary>
		/// Share of size kept along the press axis when squashed: 0.7 keeps 70%.
		/// </summary>
		private const float CAPTURE_SCALE = 0.7f;
		
		public TriggerButton_Data data;
		
		[HideInInspector]
		public bool on;
		private HistoryTarget_Button localHistory;
		private Animation animation;
		private GridObject grid;
		
		private float affectorTime;
		private Vector3 affectorScaleFrom = new Vector3(1.0f, 1.0f, 1.0f);
		private Vector3 affectorScaleTo;
		private Vector3 affectorPositionTo;
		private Vector3 affectorPositionFrom;
		private bool affectorRefreshRewind;
		private bool affectorRefreshFlip;
		/// <summary>
		/// Affector held when an undo began, so the rewind refresh can reset it if the undo leaves
		/// the button empty.
		/// </summary>
		private TriggerAffector affectorPrevious;
		/// <summary>
		/// Counts frames since the last flip or undo; the refresh runs when it reaches 1.
		/// </summary>
		private int affectorRefreshFrame;

		private float affectorTimeTotal = 1.0f;

		public override void Awake()
		{
			base.Awake();

			cameraTarget = data.cameraTarget;
			animation = GetComponent<Animation>();

			grid = GetComponent<GridObject>();

			// Each button gets its own history component, added at runtime.
			localHistory = gameObject.AddComponent<HistoryTarget_Button>();
		}
		public override void Start()
		{
			base.Start();
			
			// Only buttons that carry a GridObject take up a cell in the level grid.
			if(grid != null)
			{
				PlayGlobal.level.grid.Add(grid);
			}
		}
		private void Update()
		{
			// Capture tween: it advances by the frame time, and once it reaches the total it snaps
			// to the end pose, sets the final position and calls Event_Affector_Captured. Example:
			// with CAPTURE_TIME 1.0 and 0.25 s frames, the ratio goes 0.25, 0.5, 0.75, then the
			// snap.
			if(affector != null && occupied && affector.state == TriggerAffector.State.Capturing)
			{
				affectorTime += Time.deltaTime;
				
				if(affectorTime >= affectorTimeTotal)
				{
					Affector_Capture_Lerp(1.0f);
					affector.SetPosition(_transform.position);
					Event_Affector_Captured();
				}
				else
				{
					Affector_Capture_Lerp(affectorTime/affectorTimeTotal);
				}
			}

			// Release tween mirrors the capture tween but only rescales; it ends on the frame
			// where the time exceeds the total.
			if(affector != null && occupied && affector.state == TriggerAffector.State.Releasing)
			{
				affectorTime += Time.deltaTime;
				
				if(affectorTime > affectorTimeTotal)
				{
					Affector_Release_Lerp(1.0f);
					Event_Affector_Released();
				}
				else
				{
					Affector_Release_Lerp(affectorTime/affectorTimeTotal);
				}
			}

			// Deferred refresh after a flip or undo fires on the first frame after the event reset
			// the counter. A flag is cleared only when its check passes; if it fails on that
			// frame, it is not tried again until another flip or undo resets the counter.
			if(affectorRefreshRewind || affectorRefreshFlip)
			{
				if(affectorRefreshFrame < 1)
				{
					affectorRefreshFrame++;
					
					if(affectorRefreshFrame >= 1)
					{
						if(affectorRefreshFlip && affector != null && occupied && affector.state == TriggerAffector.State.Captured && affector.IsFalling() == false)
						{
							Affector_Captured();
							affectorRefreshFlip = false;
						}
						
						// The undo removed the affector: restore the previous one's released pose,
						// but only once it has stopped falling.
						if(affectorRefreshRewind && affector == null && affectorPrevious != null && occupied == false && affectorPrevious.IsFalling() == false)
						{
							Affector_Released(affectorPrevious);
							affectorRefreshRewind = false;
						}
						
						// The undo left an affector on the button: snap it to the captured pose.
						if(affectorRefreshRewind && affector != null && occupied && affector.IsFalling() == false)
						{
							Affector_Captured();
							affectorRefreshRewind = false;
						}
					}
				}
			}
		}

		public void Set(bool pOn)
		{
			// Poses the button by passing the down or up clip to UnityHelper.Animation_SampleLast
			// instead of playing it as Enter and Exit do; it runs no actions.
			if(pOn == true)
			{
				UnityHelper.Animation_SampleLast(ANIMATION_DOWN, GetComponent<Animation>());
			}
			else
			{
				UnityHelper.Animation_SampleLast(ANIMATION_UP, GetComponent<Animation>());
			}
			
			this.on = pOn;
		}
		protected override void Enter (TriggerAffector pObject)
		{
			base.Enter (pObject);

			PlayGlobal.game.Input_Flush();
			
			on = true;
			animation.Play(ANIMATION_DOWN);
			
			PlayGlobal.game.Input_Flush();
			
			// Actions run in array order, each given this button as the caller; an empty array
			// runs nothing.
			for(int i = 0; i < data.actionsEnter.Length; i++)
			{
				data.actionsEnter[i].Execute(this.gameObject);
			}
		}
		protected override void Exit(TriggerAffector pObject)
		{
			base.Exit(pObject);

			PlayGlobal.game.Input_Flush();

			on = false;
			animation.Play(ANIMATION_UP);
			
			for(int i = 0; i < data.actionsExit.Length; i++)
			{
				data.actionsExit[i].Execute(this.gameObject);
			}
		}
		//---------------------------------------------------------------------
		// Affector Capture / Release
		//---------------------------------------------------------------------
		protected override void Affector_Capture()
		{
			// Sets up the capture tween: resets the timer, sets a target AFFECTOR_OFFSET above the
			// button along its up axis, and sets a squash target. The squash maps the button's up
			// axis through the affector's transform. For an unrotated, unscaled affector on an
			// upright button, up maps to (0,1,0); times 0.3 that is (0,0.3,0), and 1 minus that
			// gives (1,0.7,1).
			affector.Set(TriggerAffector.State.Capturing);
			
			affectorTime = 0.0f;
			affectorTimeTotal = TriggerButton.CAPTURE_TIME;
			affectorPositionFrom = affector._transform.position;
			affectorPositionTo = _transform.position + (_transform.up * TriggerButton.AFFECTOR_OFFSET);
			affectorScaleFrom = (new Vector3(1.0f, 1.0f, 1.0f));
			affectorScaleTo = affector._transform.TransformVector(_transform.up) * (1.0f - CAPTURE_SCALE);
			// Absolute values keep the squash positive whichever way the axis points, for example
			// on an upside-down button.
			affectorScaleTo.x = Mathf.Abs(affectorScaleTo.x);
			affectorScaleTo.y = Mathf.Abs(affectorScaleTo.y);
			affectorScaleTo.z = Mathf.Abs(affectorScaleTo.z); 
			affectorScaleTo = new Vector3(1.0f, 1.0f, 1.0f) - affectorScaleTo;
		}
		private void Affector_Capture_Lerp(float pRatio)
		{
			// The squash target is recomputed each frame from the affector's current transform.
			affectorScaleTo = affector._transform.TransformVector(_transform.up) * (1.0f - TriggerButton.CAPTURE_SCALE);
			affectorScaleTo.x = Mathf.Abs(affectorScaleTo.x);
			affectorScaleTo.y = Mathf.Abs(affectorScaleTo.y);
			affectorScaleTo.z = Mathf.Abs(affectorScaleTo.z); 
			affectorScaleTo = new Vector3(1.0f, 1.0f, 1.0f) - affectorScaleTo;
			
			// ElasticOut easing gives the scale a springy overshoot while it blends from
			// affectorScaleFrom toward the squash target.
			float v_ease = TweenHelper.Ease(0.0f, 1.0f, pRatio, TweenHelper.EaseType.ElasticOut);
			affector._transform.localScale = affectorScaleFrom + (affectorScaleTo - affectorScaleFrom) * v_ease;
			// Position lerps from the current position, not the start, so each frame closes pRatio
			// of the remaining gap; at 1.0 it lands exactly on the target.
			affector._transform.position = Vector3.Lerp(affector._transform.position, affectorPositionTo, pRatio);
		}
		private void Affector_Captured()
		{
			// Jumps straight to a finished capture: resets the tween fields, applies the end pose,
			// hands the button position to the affector and marks it Captured, without calling
			// Event_Affector_Captured.
			Affector_Capture();
			
			Affector_Capture_Lerp(1.0f);
			affector.SetPosition(_transform.position);
			affector.Set(TriggerAffector.State.Captured);
		}
		public override void Affector_Release()
		{
			this.affector.Set(TriggerAffector.State.Releasing);

			affectorTime = 0.0f;
			affectorTimeTotal = TriggerButton.RELEASE_TIME;
			// Release starts from whatever scale the affector has now, so an interrupted capture
			// also eases back to (1,1,1).
			affectorScaleFrom = this.affector._transform.localScale;
			affectorScaleTo = new Vector3(1.0f, 1.0f, 1.0f);
		}
		private void Affector_Release_Lerp(float pRatio)
		{
			float v_ease = TweenHelper.Ease(0.0f, 1.0f, pRatio, TweenHelper.EaseType.ElasticOut);
			affector._transform.localScale = affectorScaleFrom + (affectorScaleTo - affectorScaleFrom) * v_ease;
		}
		private void Affector_Released(TriggerAffector pAffector)
		{
			// Takes the affector as a parameter so it can also reset affectorPrevious after the
			// button has lost it.
			pAffector.Set(TriggerAffector.State.Released);
			pAffector._transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		//---------------------------------------------------------------------
		// Events
		//---------------------------------------------------------------------
		protected override void Event_Flip_Complete (object pData)
		{
			base.Event_Flip_Complete (pData);

			// Leaves the pose fix to Update one frame later.
			affectorRefreshFlip = true;
			affectorRefreshFrame = 0;
		}

		protected override void Event_Level_Undo_Completed(object pData)
		{
			base.Event_Level_Undo_Completed(pData);
			
			affectorRefreshRewind = true;
			affectorRefreshFrame = 0;
		}

		protected override void Event_Level_Undo_Started(object pData)
		{
			base.Event_Level_Undo_Started(pData);
			
			// Any tween still running when an undo starts is finished at once, so the undo begins
			// from a settled pose.
			if(affector != null && affector.state == TriggerAffector.State.Capturing)
			{
				Affector_Captured();
			}
			
			if(affector != null && affector.state == TriggerAffector.State.Releasing)
			{
				Affector_Released(affector);
			}

			// Kept so the rewind refresh can still reach this affector if the undo clears the
			// button.
			affectorPrevious = affector;
		}
	}
}
