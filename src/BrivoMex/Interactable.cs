/*
 * Moves a grid-placed object through pushes, gravity falls and rides on a ferry, and tracks
 * whether it is normal, impaled or dead. Awake attaches the history target and caches the grid and
 * affector components; Start registers with the level and its grid. Falling advances in
 * FixedUpdate and riding in Update, both only while the level is in Play. Callers queue work with
 * DoWhenDone, which fires once the current push or fall ends through the __pushed and __fell
 * events, and History_Get and History_Set copy the fields the history target records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	public class Interactable : Base3D
	{
		/// <summary>
		/// Values double as indices into states: Normal shows states[0], Impailed states[1], Dead
		/// states[2].
		/// </summary>
		public enum State
		{
			Normal,
			Impailed,
			Dead
		}
		/// <summary>
		/// One visual GameObject per State; SetState activates only the entry whose index equals
		/// the state and deactivates the rest.
		/// </summary>
		public GameObject[] states;
		public ParticleSystem particlesImpale;
		public string audioBreak;

		[HideInInspector]
		public InteractableManager manager;
		[HideInInspector]
		public GridObject grid;
		[HideInInspector]
		public State state;
		[HideInInspector]
		public TriggerAffector affector;

		/// <summary>
		/// Position before the latest ride step or fall check; Passenger_Update steps back to it
		/// when the ride collides.
		/// </summary>
		private Vector3 positionPrevious;

		public bool fallable = true;
		[HideInInspector]
		public bool falling;
		/// <summary>
		/// In units per second: Fall starts it at 6, Fall_Update adds gravity per second and caps
		/// it at fallSpeedMax.
		/// </summary>
		private float fallSpeed;
		private float fallSpeedMax = 100.0f;
		private float gravity = 6.0f;
		private Vector3 fallPositionRounded;
		private List<GridObject> fallBelow = new List<GridObject>();

		public bool moveable = true;
		[HideInInspector]
		public bool moving;

		/// <summary>
		/// While riding, Fall and Fall_CheckIfCan will not start a fall and moveable is held false;
		/// passengerMoveable keeps the earlier value for Passenger_Clear.
		/// </summary>
		private bool passenger;
		private bool passengerMoveable;
		private Transform passengerFerry;
		private Vector3 passengerOffset;
		private GridObject passengerGrid;

		private bool pushing;
		/// <summary>
		/// Callbacks queued by DoWhenDone; each event is invoked once and then cleared.
		/// </summary>
		private event Action __pushed;

		private event Action __fell;

		public override void Awake ()
		{
			base.Awake();
			gameObject.AddComponent<HistoryTarget_Interactable>();
			grid = GetComponent<GridObject>();
			affector = GetComponent<TriggerAffector>();
			_transform = transform;
			position = _transform.position;
		}
		public void Start ()
		{
			PlayGlobal.level.interactables.Add(this);
			PlayGlobal.level.grid.Add(grid);
			SetState(State.Normal);
		}
		public void Update ()
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play)
			{
				Passenger_Update();
			}
		}
		public void FixedUpdate ()
		{
			if (PlayGlobal.level.state == PlayLevel.State.Play)
			{
				Fall_Update();
			}
		}
		public void Show ()
		{
			gameObject.SetActive(true);
		}
		public void Hide ()
		{
			gameObject.SetActive(false);
		}
		/// <summary>
		/// Pushing is checked first, so an action queued mid-push runs in Pushing_Complete before
		/// any fall that push starts; with pIncludeFalling false a falling object runs the action
		/// at once.
		/// </summary>
		public void DoWhenDone (Action pAction, bool pIncludeFalling = true)
		{
			if (pushing)
			{
				__pushed += pAction;
			}
			else if (falling && pIncludeFalling)
			{
				__fell += pAction;
			}
			else
			{
				pAction();
			}
		}
		public void Die ()
		{
			PlayGlobal.audio.PlayClip(audioBreak, "SFX");

			moveable = false;
			fallable = false;

			if (particlesImpale != null)
			{
				particlesImpale.Play();
			}
			SetState(State.Dead);
		}
		/// <summary>
		/// With a second state visual the object snaps and stays as an impaled, grounded grid cell
		/// that keeps its trigger; with one or none it dies and releases the trigger.
		/// </summary>
		public void Impale (Trigger pTigger)
		{
			if (states.Length > 1)
			{
				PlayGlobal.audio.PlayClip(audioBreak, "SFX");

				moveable = false;
				fallable = false;
				
				Snap();

				if (particlesImpale != null)
				{
					particlesImpale.Play();
				}
				SetState(State.Impailed);
			}
			else
			{
				Die();
				pTigger.Affector_Release();
			}
		}
		/// <summary>
		/// Switching to Dead or Impailed also cancels pushing and falling and releases the
		/// affector; Normal only clears pushing, so a fall in progress keeps running.
		/// </summary>
		private void SetState (State pState)
		{
			state = pState;
			
			if (states.Length > 0)
			{
				for (int i = 0; i < states.Length; i++)
				{
					states[i].SetActive(i == (int)state);
				}
			}
			
			switch (state)
			{
				case State.Dead:
					grid.active = false;
					grid.ground = false;
					
					pushing = false;
					falling = false;
					
					affector.Set(TriggerAffector.State.Released);
					break;
					
				case State.Impailed:
					grid.active = true;
					grid.ground = true;
					
					pushing = false;
					falling = false;
					
					affector.Set(TriggerAffector.State.Released);
					break;
					
				case State.Normal:
					grid.dynamic = true;
					grid.active = true;
					grid.ground = false;
					
					pushing = false;
					break;
			}
		}
		public void SetFinalPosition (Vector3 pPosition)
		{
			position = positionPrevious = pPosition;
		}
		public void Pushing ()
		{
			PlayGlobal.audio.PlayClip("PUSH", "SFX");
			pushing = true;
		}
		public void Pushing_Complete ()
		{
			pushing = false;
			
			if (__pushed != null)
			{
				__pushed();
				__pushed = null;
			}
			
			// A finished push can leave the object over an empty cell, so gravity is checked
			// straight away.
			if (Fall_CheckIfCan())
			{
				Fall();
			}
		}
		public void Fall ()
		{
			// The conditions are repeated here because Fall_CheckIfCan also returns true when
			// falling is disabled, which lets callers call Fall after it without extra checks.
			if (falling == false && fallable && passenger == false && GlobalReference.data.levels.level.thingsCanFall == true)
			{
				fallSpeed = 6.0f;
				falling = true;
			}
		}
		private Vector3 _bottomMost;
		private GridObject _below;
		public void Fall_Update ()
		{
			if (GlobalReference.data.levels.level.thingsCanFall == true && falling == true)
			{
				// Inside FixedUpdate, Time.deltaTime is the fixed step, so speed grows at a steady
				// rate per physics step.
				fallSpeed += gravity * Time.deltaTime;
				fallSpeed = Mathf.Min(fallSpeed, fallSpeedMax);
				position += fallSpeed * PlayGlobal.level.orientation.down * Time.deltaTime;
				
				// Rounds the leading coordinate along down outward: when downValue is not positive
				// and position.y is 3.4 it floors to 3; if the grid holds an object at that cell,
				// position snaps to 3 plus round(-down.y), which is 4 when down.y is -1, and the
				// fall completes.
				_bottomMost = position;
				_bottomMost[PlayGlobal.level.orientation.downIndex] = PlayGlobal.level.orientation.downValue > 0 ? Mathf.Ceil(_bottomMost[PlayGlobal.level.orientation.downIndex]) : Mathf.Floor(_bottomMost[PlayGlobal.level.orientation.downIndex]);
				_bottomMost.x = Mathf.Round(_bottomMost.x);
				_bottomMost.y = Mathf.Round(_bottomMost.y);
				_bottomMost.z = Mathf.Round(_bottomMost.z);
				_below = PlayGlobal.level.grid.At(Mathf.Round(_bottomMost.x), Mathf.Round(_bottomMost.y), Mathf.Round(_bottomMost.z), grid);
				if (_below != null)
				{
					position.x = Mathf.Round(_bottomMost.x) + Mathf.Round(PlayGlobal.level.orientation.down.x * -1);
					position.y = Mathf.Round(_bottomMost.y) + Mathf.Round(PlayGlobal.level.orientation.down.y * -1);
					position.z = Mathf.Round(_bottomMost.z) + Mathf.Round(PlayGlobal.level.orientation.down.z * -1);
					falling = false;
					Fall_Complete();
				}
				
				// Written every step, including the snapped landing position.
				_transform.position = position;
			}
		}
		public bool Fall_CheckIfCan ()
		{
			// b stays null when falling is disabled, the object is not fallable or it is riding,
			// so the result is true in those cases too.
			GridObject b = null;
			if (GlobalReference.data.levels.level.thingsCanFall == true && fallable == true && passenger == false)
			{
				positionPrevious = _transform.position;
				// Probes the cell one step along down; any non-null result means ground is there
				// and no fall is needed.
				b = PlayGlobal.level.grid.FellToGround(position + PlayGlobal.level.orientation.down, PlayGlobal.level.orientation, grid);
			}
			return b == null;
		}
		private void Fall_Complete ()
		{
			fallSpeed = 0;
			if (__fell != null)
			{
				__fell();
				__fell = null;
			}
		}
		/// <summary>
		/// A second call while already riding is ignored, so the first ferry and offset stay until
		/// Passenger_Clear.
		/// </summary>
		public void Passenger (Transform pFerry, Vector3 pOffset)
		{
			if (passenger == false)
			{
				passenger = true;
				passengerFerry = pFerry;
				passengerOffset = pOffset;
				passengerGrid = passengerFerry.GetComponent<GridObject>();
				passengerMoveable = moveable;
				moveable = false;
			}
		}
		private void Passenger_Update ()
		{
			if (passenger == true)
			{
				positionPrevious = position;
				SetPosition(passengerFerry.position + passengerOffset);
				// On a collision the object returns to positionPrevious and detaches, which also
				// restores its earlier moveable value.
				if (PlayGlobal.level.grid.Collide(position, new List<GridObject> {grid, passengerGrid}) == true)
				{
					SetPosition(positionPrevious);
					Passenger_Clear();
				}
			}
		}
		public void Passenger_Clear ()
		{
			passenger = false;
			passengerFerry = null;
			moveable = passengerMoveable;
		}
		public bool Passenger_Is (Transform pFerry)
		{
			return pFerry == passengerFerry;
		}
		public void History_Get (ref HistoryItem_Interactable oItem)
		{
			oItem.falling = falling;
			oItem.movable = moveable;
			oItem.fallable = fallable;
			oItem.state = state;
			oItem.position = position;
			oItem.passenger = passenger;
			oItem.passengerFerry = passengerFerry;
			oItem.passengerOffset = passengerOffset;
		}
		/// <summary>
		/// falling is set before SetState, so restoring a Dead or Impailed state forces falling
		/// back to false.
		/// </summary>
		public void History_Set (HistoryItem_Interactable oItem)
		{
			falling = oItem.falling;
			moveable = oItem.movable;
			fallable = oItem.fallable;
			SetState(oItem.state);
			SetPosition(oItem.position);
			passenger = oItem.passenger;
			passengerFerry = oItem.passengerFerry;
			passengerOffset = oItem.passengerOffset;
		}
	}
}
