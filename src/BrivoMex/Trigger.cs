/*
 * Each slow tick while the level is in play, this polls the grid cell at the enter offset and
 * traps the first dynamic object carrying a TriggerAffector found there, marking the trigger
 * occupied and telling the affector. Once the affector reports Captured, the trigger releases it
 * when the object has left both the exit and enter cells, or when gravity turns away from an
 * activeOnUp trigger. Enter and exit can each point the camera at a target for a set time. Awake
 * subscribes to the flip and undo events, and OnDestroy unsubscribes from them.
 */
using CymeLio;
using UnityEngine;

namespace BrivoMex
{
	/// <summary>
	/// Captures a dynamic grid object that enters the trigger and releases it when it leaves.
	/// Can make the camera look at a target on enter and exit.
	/// </summary>
	public class Trigger : MonoBehaviour
	{
		#region Variables
		
		public bool active = true;

		// Positions
		public Vector3 offsetEnter;
		public Vector3 offsetExit;

		[System.Serializable]
		public class CameraTarget
		{
			// Data
			public float time;
			public Transform target;
			public bool enter;
			public bool exit;
			public bool useTriggerer;
			/// <summary>
			/// Zero means no limit. Otherwise it caps the camera looks from enter and exit
			/// together: with 2, the first two fire and later ones are skipped.
			/// </summary>
			public int count;
		}

		// Components
		public CameraTarget cameraTarget;

		protected Transform _transform;

		// Exposed
		[HideInInspector] public bool occupied;
		[HideInInspector] public GridObject occupier;
		[HideInInspector] public TriggerAffector affector;
		/// <summary>
		/// When set, capture only happens while the level's down vector equals the trigger's up
		/// vector reversed, so gravity presses into the trigger.
		/// </summary>
		public bool activeOnUp;
		
		// Hidden
		protected HistoryTarget_Trigger history;
		private Global.WaitItem waitHandle;
		protected int cameraTargetCount;		// How many times we've been a camera target (if there is darget count)
		private GridObject _objectA;
		private GridObject _objectB;

		#endregion

		#region MonoBehaviour
		public virtual void Awake()
		{
			history = gameObject.AddComponent<HistoryTarget_Trigger>();
			_transform = transform;
			
			// The offsets are authored in local space and rotated once here, so a later rotation
			// of the trigger does not update them. For example, an enter offset of (0,1,0) on a
			// trigger turned 180° about z becomes (0,-1,0).
			offsetEnter = _transform.rotation * offsetEnter;
			offsetExit = _transform.rotation * offsetExit;
			
			Events_Set();
		}

		protected virtual void OnDestroy()
		{
			_transform = null;
			occupier = null;

			Events_Clear();
		}
		
		protected virtual void OnEnable()
		{
			_transform = transform;
		}

		public virtual void Start()
		{
			PlayGlobal.level.triggers.Add(this);
			
			Init();
		}
		
		public virtual void SlowUpdate()
		{
			// Polling stops outside the Play state, so nothing is captured or released then.
			if (PlayGlobal.level.state != PlayLevel.State.Play) return;
			
			Check();
		}

		#endregion

		#region Inits
		public virtual void Init()
		{
		}

		public virtual void Check()
		{
			if (!active) return;
			
			// Check if we are not occupied and there's something to occupy us
			if (!occupied && (!activeOnUp || activeOnUp && PlayGlobal.level.orientation.down == _transform.up * -1f))
			{
				_objectA = PlayGlobal.level.grid.Dynamic_At(_transform.position.x + offsetEnter.x, _transform.position.y + offsetEnter.y, _transform.position.z + offsetEnter.z);
				// The assignment inside the condition overwrites affector even when the object has
				// no TriggerAffector, leaving it null.
				if (_objectA != null && (affector = _objectA.GetComponent<TriggerAffector>()))
				{
					occupied = true;
					occupier = _objectA;
	
					Enter(affector);
					return;
				}
			}
			else if (occupied && affector)
			{
				// If object is different to occupier and the affector is captured
				if (affector.state == TriggerAffector.State.Captured)
				{
					// Release waits for the affector to reach Captured, which is set outside this
					// class. Before that, this branch does nothing.
					_objectA = PlayGlobal.level.grid.Dynamic_At(_transform.position.x + offsetExit.x, _transform.position.y + offsetExit.y, _transform.position.z + offsetExit.z);
					_objectB = PlayGlobal.level.grid.Dynamic_At(_transform.position.x + offsetEnter.x, _transform.position.y + offsetEnter.y, _transform.position.z + offsetEnter.z);

					// The object must be gone from the exit cell. If it still sits in the enter
					// cell, it is only released when activeOnUp is set and gravity no longer
					// points into the trigger.
					if (_objectA != occupier )
					{
						// It didn't grab the same object again (being moved to) and pressure wasn't applied (active on down)
						if (_objectB != occupier || (_objectB == occupier && activeOnUp && PlayGlobal.level.orientation.down != _transform.up * -1f))
						{
							Exit(affector);
						}
					}
				}
			}
		}
		
		#endregion

		#region Core
		protected virtual void Enter(TriggerAffector pAffector)
		{
			Affector_Capture();	// Player item we need to trap :D
			DoCameraLook(cameraTarget.useTriggerer ? pAffector.transform : cameraTarget.target, cameraTarget.enter);
		}

		protected virtual void Exit(TriggerAffector pAffector)
		{
			Affector_Release();
			DoCameraLook(cameraTarget.useTriggerer ? pAffector.transform : cameraTarget.target, cameraTarget.exit);
		}

		protected void DoCameraLook(Transform pTarget, bool pStateActive)
		{
			// If our target exists use it, always look at it for some time
			if (cameraTarget.time > 0f && pTarget != null && pStateActive)
			{
				if (cameraTarget.count == 0 || cameraTargetCount < cameraTarget.count)
				{
					PlayGlobal.camera.Target(pTarget, cameraTarget.time);
					cameraTargetCount++;
				}
			}
		}

		protected virtual void Affector_Capture()
		{
			// This sets only Capturing. Check's release branch then waits until the affector
			// itself reaches Captured.
			affector.Set(TriggerAffector.State.Capturing);

			// Post capture events
			Event_Affector_Captured();
		}

		public virtual void Affector_Release()
		{
			affector.Set(TriggerAffector.State.Releasing);

			// Post release events
			Event_Affector_Released();
		}
		#endregion

		#region Events
		protected virtual void Events_Set()
		{
			EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);
			EventManager.AddListener("LEVEL_UNDO", Event_Level_Undo_Completed);
			EventManager.AddListener("LEVEL_UNDO_STARTED", Event_Level_Undo_Started);
		}

		protected virtual void Events_Clear()
		{
			EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);
			EventManager.RemoveListener("LEVEL_UNDO", Event_Level_Undo_Completed);
			EventManager.RemoveListener("LEVEL_UNDO_STARTED", Event_Level_Undo_Started);
		}

		protected virtual void Event_Flip_Complete(object pData)
		{
		}
		
		protected virtual void Event_Level_Undo_Completed(object pData)
		{
		}
		
		protected virtual void Event_Level_Undo_Started(object pData)
		{
		}

		protected virtual void Event_Affector_Captured()
		{
			affector.Captured(this);
		}

		protected virtual void Event_Affector_Released()
		{
			// Occupied is cleared before the callback so the affector sees a free trigger.
			// Occupier and affector are nulled afterwards because Released is called through
			// affector.
			occupied = false;
			affector.Released(this);
			occupier = null;
			affector = null;
		}
		#endregion
	}
}
