/*
 * Drives a block along its marker list as a small state machine. Move starts an eased leg towards
 * the next marker, Move_Update advances it each frame while the level is in Play, and Complete
 * either queues a wait or settles to Idle. A Jelly or Interactable in the grid cell one step
 * against the level's down direction is attached as a passenger for the leg and released when it
 * ends. Every interpolated step runs CheckCollisions, which kills or pushes colliding objects.
 * History_Get and History_Set copy the motion fields for the HistoryTarget_Movable component added
 * in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	public class BlockMovable : Block
	{
		public enum State { Idle, Moving, Waiting }

		public BlockMovable_Data data;

		private Transform _transform;
		private State state;
		/// <summary>
		/// Starts at -1 so the first Move increments it to marker 0.
		/// </summary>
		private int markerIndex = -1;
		/// <summary>
		/// Elapsed seconds in the current leg or wait; both states share it and reset it when they
		/// begin.
		/// </summary>
		private float time;
		private float moveTime;
		private Vector3 moveFrom;
		private Vector3 moveTo;
		private TweenHelper.EaseType moveEaseType;
		private float waitTime;
		/// <summary>
		/// Reused between frames: collisions is refilled by each check, collisionException holds
		/// this block's own grid object, and collisionExceptionSquish has one slot that is
		/// overwritten with the object being pushed.
		/// </summary>
		private List<GridObject> collisions = new List<GridObject>();
		private List<GridObject> collisionException = new List<GridObject>();
		private List<GridObject> collisionExceptionSquish = new List<GridObject>();

		private HistoryTarget_Movable history;

		//===================================================
		// Public
		public override void Awake()
		{
			base.Awake();

			history = gameObject.AddComponent<HistoryTarget_Movable>();

			_transform = transform;
			collisionException.Add(grid);
			collisionExceptionSquish.Add(null);
			Events_Set();
		}

		public override void Start()
		{
			base.Start();

			if (data.playOnAwake)
			{
				Move();
			}
		}

		void Update()
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play)
			{
				Move_Update();
				Wait_Update();

				// While Moving, Move_Lerp already runs the check every frame; otherwise hazards
				// check only while the jellies report busy.
				if (state != State.Moving && PlayGlobal.level.jellies.busy && data.hazard)
				{
					CheckCollisions();
				}
			}
		}

		void OnDestroy()
		{
			Events_Clear();
		}

		private void Complete()
		{
			switch (state)
			{
				case State.Moving:

					// Waits before the next leg when automatic and short of the last marker, or at
					// the last marker when also looping. For example, with 3 markers, automatic on
					// and loop off, the block goes Idle after reaching markerIndex 2.
					if ((markerIndex >= data.markers.Length - 1 && data.automatic && data.loop) || (markerIndex < data.markers.Length - 1 && data.automatic))
					{
						Wait();
					}
					else
					{
						state = State.Idle;

						// Once the run has stopped, control can pass to the jelly riding on top if
						// focusToPassenger is set.
						var oJellyPassenger = GetJellyPassenger();
						if (data.focusToPassenger && oJellyPassenger != null)
						{
							PlayGlobal.level.jellies.Set(oJellyPassenger);
						}
					}
					break;

				case State.Waiting:

					Move();
					break;
			}
		}

		private void CheckForPassenger()
		{
			// The cell one step against the level's down direction sits directly above the block,
			// where a rider stands.
			var oPosition = _transform.position + PlayGlobal.level.orientation.down * -1;
			var oObject = PlayGlobal.level.grid.Dynamic_At(oPosition.x, oPosition.y, oPosition.z);
			if (oObject != null)
			{
				var oJelly = oObject.GetComponent<Jelly>();
				var oInteractable = oObject.GetComponent<Interactable>();

				if (oJelly != null)
				{
					oJelly.Passenger(base.transform, PlayGlobal.level.orientation.down * -1);
				}

				if (oInteractable != null)
				{
					oInteractable.Passenger(base.transform, PlayGlobal.level.orientation.down * -1);
				}
			}
		}

		/// <summary>
		/// Looks up the same cell as CheckForPassenger, so it has to run while the block sits at
		/// its final position, as Move_Update does right after the last lerp.
		/// </summary>
		private void ClearPassenger()
		{
			var oPosition = _transform.position + PlayGlobal.level.orientation.down * -1;
			var oObject = PlayGlobal.level.grid.Dynamic_At(oPosition.x, oPosition.y, oPosition.z);
			if (oObject != null)
			{
				var oJelly = oObject.GetComponent<Jelly>();
				var oInteractable = oObject.GetComponent<Interactable>();

				if (oJelly != null)
				{
					oJelly.Passenger_Clear();
				}

				if (oInteractable != null)
				{
					oInteractable.Passenger_Clear();
				}
			}
		}

		private Jelly GetJellyPassenger()
		{
			Jelly oJellyPassenger = null;
			var oPosition = _transform.position + PlayGlobal.level.orientation.down * -1;
			var oObject = PlayGlobal.level.grid.Dynamic_At(oPosition.x, oPosition.y, oPosition.z);
			if (oObject != null)
			{
				oJellyPassenger = oObject.GetComponent<Jelly>();
			}
			return oJellyPassenger;
		}

		/// <summary>
		/// A colliding Jelly or Interactable dies if this block is a hazard and the object is not
		/// riding on it. Otherwise it is detached and pushed whole cells away from the block. It
		/// dies only if its new spot collides with something other than itself.
		/// </summary>
		private void CheckCollisions()
		{
			collisions.Clear();
			if (PlayGlobal.level.grid.Collision(_transform.position, collisionException, ref collisions))
			{
				Debug.Log("COLLISIONS");
				for (int i = 0; i < collisions.Count; i++)
				{
					var oInteractable = collisions[i].GetComponent<Interactable>();
					var oJelly = collisions[i].GetComponent<Jelly>();
					if (oJelly != null && !oJelly.Passenger_Is(_transform) && data.hazard)
					{
						oJelly.Die();
					}
					else if (oInteractable != null && !oInteractable.Passenger_Is(_transform) && data.hazard)
					{
						oInteractable.Die();
					}
					else if (oInteractable != null || oJelly != null)
					{
						// Rounding makes the push move by whole cells; for example, an offset of
						// (0.6, 0, -0.2) becomes (1, 0, 0).
						var oSquish = collisions[i]._transform.position - _transform.position;
						oSquish.x = Mathf.Round(oSquish.x);
						oSquish.y = Mathf.Round(oSquish.y);
						oSquish.z = Mathf.Round(oSquish.z);

						if (oJelly != null)
						{
							oJelly.Passenger_Clear();
						}

						if (oInteractable)
						{
							oInteractable.Passenger_Clear();
						}

						// The colliding object is expected to carry a Base3D.
						var oBlock = collisions[i].GetComponent<Base3D>();
						oBlock.SetPosition(_transform.position + oSquish);

						// Only the pushed object is excluded, so any other occupant at the new
						// spot, this block included, crushes it.
						collisionExceptionSquish[0] = collisions[i];
						if (PlayGlobal.level.grid.Collide(oBlock.position, collisionExceptionSquish))
						{

							Debug.Log("Here");

							if (oJelly != null)
							{
								oJelly.Die();
							}

							if (oInteractable != null)
							{
								oInteractable.Die();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Does nothing while a leg is under way. markerIndex wraps with modulo, so with 3 markers
		/// the legs go 0, 1, 2, 0.
		/// </summary>
		public void Move()
		{
			if (state != State.Moving)
			{
				markerIndex++;
				markerIndex %= data.markers.Length;

				moveFrom = _transform.position;
				moveTo = data.markers[markerIndex].marker._transform.position;
				moveEaseType = data.markers[markerIndex].easeType;
				// The leg's duration is computed by the target marker from the block's current
				// position.
				moveTime = data.markers[markerIndex].TimeFromSpeed(_transform.position, 0);
				time = 0f;

				// The rider is looked up before the block moves, while it still stands on top.
				CheckForPassenger();

				state = State.Moving;
			}
		}

		private void Move_Update()
		{
			if (state == State.Moving)
			{
				time += Time.deltaTime;
				// The last frame lerps to exactly 1, so the block lands on the marker despite
				// frame overshoot. It then releases the rider before Complete starts a wait or
				// goes Idle.
				if (time >= moveTime)
				{
					Move_Lerp(1f);
					ClearPassenger();
					Complete();
				}
				else
				{
					// A zero moveTime always takes the branch above, so this division never sees
					// zero.
					Move_Lerp(time / moveTime);
				}
			}
		}

		private void Move_Lerp(float pRatio)
		{
			// Easing reshapes the linear ratio, so the position follows moveEaseType between
			// moveFrom and moveTo.
			var oRatio = TweenHelper.Ease(0, 1, pRatio, moveEaseType);
			_transform.position = Vector3.Lerp(moveFrom, moveTo, oRatio);

			CheckCollisions();
		}

		/// <summary>
		/// Turning automatic on while Idle or Waiting starts the next leg at once, cutting any wait
		/// short. Turning it off takes effect when a leg ends, where Complete then goes Idle. A
		/// wait already under way still leads to one more Move.
		/// </summary>
		public void Automatic_Toggle()
		{
			if (data.automatic)
			{
				data.automatic = false;
			}
			else
			{
				data.automatic = true;
				if (state != State.Moving)
				{
					Move();
				}
			}
		}

		private void Wait()
		{
			// The pause length is the interval of the marker just reached.
			waitTime = data.markers[markerIndex].interval;
			time = 0f;
			state = State.Waiting;
		}

		private void Wait_Update()
		{
			if (state == State.Waiting)
			{
				time += Time.deltaTime;
				if (time >= waitTime)
				{
					Complete();
				}
			}
		}

		/// <summary>
		/// Copies every motion field so that History_Set can resume exactly mid-leg or mid-wait.
		/// </summary>
		public void History_Get(ref HistoryItem_Movable oItem)
		{
			oItem.position = _transform.position;
			oItem.state = state;
			oItem.time = time;
			oItem.markerIndex = markerIndex;
			oItem.moveTime = moveTime;
			oItem.moveFrom = moveFrom;
			oItem.moveTo = moveTo;
			oItem.moveEaseType = moveEaseType;
			oItem.waitTime = waitTime;
		}

		public void History_Set(HistoryItem_Movable oItem)
		{
			_transform.position = oItem.position;
			state = oItem.state;
			time = oItem.time;
			markerIndex = oItem.markerIndex;
			moveTime = oItem.moveTime;
			moveFrom = oItem.moveFrom;
			moveTo = oItem.moveTo;
			moveEaseType = oItem.moveEaseType;
			waitTime = oItem.waitTime;
		}

		private void Events_Set()
		{
			EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);
		}

		private void Events_Clear()
		{
			EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);
		}

		private void Event_Flip_Complete(object pData)
		{
		}
	}
}
