using System;
using System.Collections.Generic;
using UnityEngine;
using BrivoMex.Data;

// class Jelly - operator base for a controlled gelatinos bipedal slime :
// - calls on jelly data in the global datamanager
// - wobbles through its corners when moving, landing or being selected
// - can push movable objects, fall and change gravities using GridObject
// - calls events to move start / complete and fall start / complete

namespace BrivoMex {

[RequireComponent(typeof(TriggerAffector))]
public class Jelly : Base3D {

	public static readonly Vector3 PULSE_SCALE = new Vector3(1.2f, 1.2f, 1.2f);

	// emote states
	public enum EmoteState {
		Idle,
		Fall,
	}

	public enum Type {
		Bianca,
		Bloat,
		Brain,
		Brawn,
		Bubbles,
		Brute
	};

	// constants
	public const float					FALL_LIMIT						= 20f;      // maximum distance to fall before is destroyed
	public const float					SPECIAL_TIME					= 1f;       // length of timer
	public const float					PULSE_TIME						= 1f;

	public static readonly System.Type[] TYPE_CLASS = {
		typeof(Jelly_Bianca),
		typeof(Jelly_Bloat),
		typeof(Jelly_Brain),
		typeof(Jelly_Brawn),
		typeof(Jelly_Bubbles),
		typeof(Jelly_Brute),
	};

	// editor references
	private Vector3                     _bottomMost;

	public GameObject					assetJelly						= null;
	public GameObject					assetBrain						= null;
	public GameObject					assetBrainBrain					= null;
	public ParticleSystem				particlesSelect					= null;
	public GameObject					particlesSplat					= null;
	public GameObject					sourceFallArrow					= null;
	public float						moveTimeTotal					= 0.25f;	// could be inversely proportional to weight

	[Header("Special")]
	public Color						specialGlowColor;
	public ParticleSystem				specialParticles				= null;


	[Header("Movement Curves")]
	public AnimationCurve				moveCurve						= null;
	public AnimationCurve				moveCurveY						= null;
	public AnimationCurve				moveCurveBob					= null;

	public Animator						localAnimator					= null;

	// bindings
	[HideInInspector] public DataJelly							data			= null;
	[HideInInspector] public Orientation						orientation		= new Orientation();
	[HideInInspector] public Vector3							velocity		= new Vector3();
	[HideInInspector] public GridObject							grid			= null;

	[HideInInspector] public bool								home			= false;                    // is the jelly home?
	[HideInInspector] public bool								dead			= false;                    // is the jelly dead?

	[HideInInspector] public Material							materialJelly	= null;                     // main body material

	private Quaternion                  lookAtRotation = Quaternion.identity; // current look at rotation
	private bool                        lookAtPlayer;
	private Quaternion                  lookAtRotationTarget = Quaternion.identity; // look at target for slerp

	private float								gravity							= 6f;                       // acceleration of fall
	private float								maxVelocity						= 1000f;                     // maximum speed of fall

	// current movement
	[HideInInspector] public bool				fallable						= true;                     // can be fallable
	[HideInInspector] public bool				moving							= false;					// is the jelly moving right now?
	private int                                 moveAxis;
	private int                                 moveDir;
	private Vector3								moveTo;                                                     // move to direction
	private Vector3								moveFrom;                                                   // move from direction
	private float								moveTime						= 0f;                       // current time elapsed while moving

	// rotation during move
	private Quaternion							moveRotationFrom				= Quaternion.identity;

	// move check
	private Interactable                moveCheckInteractable;
	private List<GridObject>            moveCheckExceptions = new List<GridObject>();
	private List<GridObject>            moveCheckIntersections = new List<GridObject>();

	// moving onto interactables that can be moved still
	protected bool						pushing							= false;
	protected Interactable				pushObject						= null;

	// falling state
	private FallArrow[]					fallArrows						= new FallArrow[4];
	[HideInInspector] public bool				falling							= false;                    // is the jelly falling right now?
	[HideInInspector] public Vector3			fallfrom						= new Vector3();            // where is the jelly falling form?

	// pulsing (selected emote0
	private bool                        pulsing;
	private float                       pulseTime;
	private Vector3                     pulseScale;

	// passenger
	private bool                        passenger;
	private Transform                   passengerFerry;
	private Vector3                     passengerOffset;

	// corners
	public JellyCorners					corners							= null;

	// emote
	protected PlayUISpeech				speech							= null;

	// references
	private Transform					brainTransform;                     // cached transform of the little brain in camera

	private TriggerAffector				affector;							// holds special trigger effects

	private AudioDropbag				audioSquish						= null;
	private AudioPlayerClip				audioFall						= null;

	private bool                        specialActive;
	private float                       specialTime;
	private Material                    specialMaterial             = null;
	private Color                       specialGlowBaseColor;

	// events
	protected EventObject				eventMoveStart, eventMoveComplete, eventFallStart, eventFallComplete, eventSpecial, eventSelected;
	protected event Action				__moved = null;
	protected event Action				__fell = null;


	public virtual bool busy {
		get {
			return (moving || falling || affector.state == TriggerAffector.State.Capturing);
		}
	}

	public Jelly.Type type {
		get {
			int i;
			Jelly.Type t = Jelly.Type.Bianca;
			for(i = 0; i < TYPE_CLASS.Length; i++) {
				if(GetType() == TYPE_CLASS[i]) {
					t = (Jelly.Type)i;
					break;
				}
			}

			return t;
		}
	}

	// initialize and set references
	public virtual void Awake() {
		base.Awake();

		gameObject.AddComponent<HistoryTarget_Jelly>();

		// fetch data once the globals are initialized
		if(GlobalReference.initialized) {
			// a copy of its own: Brute and Brawn toggle canPush and canLift on it
			this.data = JsonUtility.FromJson<DataJelly>(JsonUtility.ToJson(GlobalReference.data.jellies.FromType(this.type)));
		}

		grid                        = GetComponent<GridObject>();
		affector                    = GetComponent<TriggerAffector>();

		position                    = transform.position;
		scale                       = transform.localScale;
		rotation                    = transform.rotation;

		brainTransform		        = assetBrain.transform;
		if(assetBrainBrain != null) {
			specialMaterial              = assetBrainBrain.GetComponent<Renderer>().material;
			specialGlowBaseColor         = specialMaterial.color;
		}

		corners				        = new JellyCorners(this);
		materialJelly               = assetJelly.GetComponentInChildren<SkinnedMeshRenderer>().material;

		FallArrow_Init();

		Events_Set();
	}


	// at start of game
	public virtual void Start() {
		Emote_Set(EmoteState.Idle);
		LookAt_Reset();
	}


	// update once per frame
	protected virtual void Update() {
		if(PlayGlobal.level.state != PlayLevel.State.Play) {
			return;
		}

		Move_Update();
		Pulse_Update();
		Special_Update();

		Passenger_Update();
	}


	// update once per physics engine step 50fps
	protected virtual void FixedUpdate() {
		if(PlayGlobal.level.state == PlayLevel.State.Play) {
			lookAtRotation = Quaternion.Lerp(lookAtRotation, lookAtRotationTarget, 0.2f);
			brainTransform.rotation                     = lookAtRotation;
			corners.FixedUpdate();
		}

		Fall_Update();
	}


	// update once per second 1fps
	public virtual void SlowUpdate() {
		if(Fall_CheckIfCan()) {
			Fall();
		}

		LookAt_Player_Update();
	}


	// destroy jelly
	protected virtual void OnDestroy() {
		Events_Clear();
	}


	// jelly reached home
	public void Home() {
		Interrupt();
		home                        = true;
		gameObject.SetActive(false);
		grid.active                 = false;

		PlayGlobal.game.Input_Flush();
		PlayGlobal.level.jellies.Event_Jelly_Home(this);
	}


	// undo home?
	private void HomeUndo() {
		home = false;
		grid.active = true;
		gameObject.SetActive(true);

		PlayGlobal.level.jellies.Event_Jelly_HomeUndo(this);
	}


	// called by corners when a jelly has died
	public virtual void Die() {
		if(PlayGlobal.level.state != PlayLevel.State.Play) {
			return;
		}

		PlayGlobal.audio.PlayClip("SQUISH DEATH", "SFX");
		Interrupt();
		Emote_Set(EmoteState.Idle);
		dead = true;
		gameObject.SetActive(false);
		grid.active = false;
		PlayGlobal.camera.Splat(this);
		PlayGlobal.level.Failed();
	}


	private void DieUndo() {
		dead                        = false;
		grid.active                 = true;
		gameObject.SetActive(true);
	}

	public void DoWhenDone(Action pAction, bool pIncludeFalling = true) {
		if(moving) {
			__moved += () => DoWhenDone(pAction, pIncludeFalling);
			return;
		}
		else if(falling && pIncludeFalling) {
			__fell += pAction;
			return;
		}

		pAction.Invoke();
	}

	// on selected
	public void Select() {
		Jelly_Bloat bloat                       = this as Jelly_Bloat;
		if(bloat == null || (bloat != null && bloat.bloated == false)) {
			corners.WobbleTop(PlayGlobal.level.orientation.down, new Range(1f, 3f));
		}

		particlesSelect.Play();

		Pulse();

		eventSelected.Call(this);
	}


	// called when game starts or undo / redo
	protected void Interrupt() {
		moving                      = false;
		falling                     = false;
		pulsing                     = false;
		passenger                   = false;
	}


	// check if in direction arg is safe
	public bool Safe() {
		bool safe                   = true;

		// fall to death?
		safe                        = !Fall_ToDeath();

		if(safe) {
			safe                    = !PlayGlobal.level.blocks.Movable_InPath(position);
		}

		return safe;
	}


	public virtual void Special() {
		PlayGlobal.history.Capture();

		eventSpecial.Call(this);
	}

	protected void Special_Glow(bool pActive) {
		specialActive = pActive;
		specialMaterial.color = specialGlowBaseColor;
		specialTime = 0f;

		if(pActive) {
			specialParticles.Play();
		}
		else {
			specialParticles.Stop();
		}
	}

	protected void Special_Update() {
		if(specialActive) {
			specialTime += Time.deltaTime;
			specialTime %= SPECIAL_TIME;
			Special_Lerp(specialTime / SPECIAL_TIME);
		}
	}

	protected void Special_Lerp(float pRatio) {
		float lerp = Mathf.Sin(pRatio * Mathf.PI);
		specialMaterial.color = Color.Lerp(specialGlowBaseColor, specialGlowColor, lerp);
	}

	// look at something
	protected void LookAt_Set(Vector3 pDirection) {
		Orientation o = GlobalReference.data.levels.level.jellySpace ? orientation : PlayGlobal.level.orientation;
		lookAtRotationTarget = Quaternion.LookRotation(pDirection, o.down * -1f);
	}


	// look at normal position
	public void LookAt_Reset() {
		lookAtPlayer = false;
		Orientation o = GlobalReference.data.levels.level.jellySpace ? orientation : PlayGlobal.level.orientation;
		lookAtRotationTarget = Quaternion.LookRotation(o.forward * (PlayGlobal.camera.flipped ? -1 : 1), o.down * -1f);
	}

	// look at the player instead of using vector
	public void LookAt_Player() {
		lookAtPlayer = true;
	}

	// look at position of player every frame
	private void LookAt_Player_Update() {
		if(lookAtPlayer) {
			Orientation o = GlobalReference.data.levels.level.jellySpace ? orientation : PlayGlobal.level.orientation;
			Vector3 p = PlayGlobal.camera.transform.position - _transform.position;
			p *= -1f;
			p.Normalize();
			lookAtRotationTarget = Quaternion.LookRotation(p, o.down * -1f);
		}
	}

	// set emote face
	protected virtual void Emote_Set(EmoteState pState) {
		localAnimator.SetInteger("STATE", (int)pState);
	}

	// cache dropbag for audio
	private void Audio_Init() {
		audioSquish = PlayGlobal.audio.GetDropbag("SQUISH");
		audioFall = PlayGlobal.audio.GetClip("SQUISH FALL");
	}

	// play squish sound
	private void Audio_Squish() {
		PlayGlobal.audio.PlayClip(audioSquish.Get(), PlayGlobal.audio.sfx);
	}

	// play impact sound
	private void Audio_Fell() {
		float velocitylinear = Mathf.Clamp01((velocity.magnitude - 6f) / 2f);		// normalize and clamp velocity 6 - 8
		PlayGlobal.audio.PlayClip(audioFall, PlayGlobal.audio.sfx, velocitylinear * 0.8f);
	}


	// pulse
	public void Pulse() {
		Pulse_Interpolate(0f);
		pulseTime                           = 0f;
		pulsing                             = true;
	}

	protected virtual void Pulse_Update() {
		if(pulsing) {
			pulseTime += Time.deltaTime;

			if(pulseTime >= PULSE_TIME) {
				pulseTime %= PULSE_TIME;
			}

			Pulse_Interpolate(pulseTime / PULSE_TIME);
		}
	}

	protected virtual void Pulse_Interpolate(float pRatio) {
		// create sin curve
		float sin                           = (Mathf.Sin(Mathf.PI * 2 * pRatio) + 1) * 0.5f;

		pulseScale = Vector3.Lerp(Vector3.one, PULSE_SCALE, sin);

		brainTransform.localScale = pulseScale;
	}

	public void Pulse_Stop() {
		pulsing                 = false;
		brainTransform.localScale   = Vector3.one;
	}


	// check collision and move
	public virtual void Move(int pAxis, int pDir) {
		if( !moving && !falling && !dead && !passenger && !(affector.state == TriggerAffector.State.Capturing || affector.state == TriggerAffector.State.Releasing)) {
			moveAxis                    = pAxis;
			moveDir                     = pDir;
			moveFrom					= position;
			moveTo						= position;
			moveTo[moveAxis]			+= pDir;

			if(Move_Check(data.canPush, moveDir, ref moveFrom, ref moveTo, ref pushing, ref pushObject)) {
				eventMoveStart.Call(this);

				PlayGlobal.history.Capture();
				moveRotationFrom            = transform.rotation;

				if(pushObject != null && pushing) {
					pushObject.Pushing();
				}

				LookAt_Set((moveFrom - moveTo) * 1000f);

				moveTime = 0f;
				moving = true;
			}
		}
	}

	// collision and level processing after move completed
	public virtual void Event_Move_Complete() {
		PlayGlobal.level.statistics.moves++;

		LookAt_Reset();

		Audio_Squish();

		if(pushing) {
			pushObject.Pushing_Complete();
			pushing = false;
			pushObject = null;
		}

		eventMoveComplete.Call(this);

		if(!Fall_CheckIfCan()) {
			corners.WobbleTop(moveTo - moveFrom, new Range(3f, 6f));
		}
		else {
			Fall();
		}

		// run once and clear
		if(__moved != null) {
			__moved.Invoke();
			__moved = null;
		}
	}

	// movecheck and possible push block
	protected virtual bool Move_Check(bool pPush, int pMoveDir, ref Vector3 pMoveFrom, ref Vector3 pMoveTo, ref bool pPushing, ref Interactable pPushObject) {
		bool can                                    = true;
		GridObject checkCollideTo = null;
		GridObject checkCollideToGround = null;
		Vector3 offset = pMoveTo - pMoveFrom;

		pPushing                                    = false;

		moveCheckIntersections.Clear();
		bool checkCollideToBool                     = PlayGlobal.level.grid.Collision(pMoveTo, moveCheckExceptions, ref moveCheckIntersections);

		checkCollideToGround                        = PlayGlobal.level.grid.Ground(pMoveTo.x, pMoveTo.y, pMoveTo.z, PlayGlobal.level.orientation.downIndex, PlayGlobal.level.orientation.downValue);
		moveCheckInteractable                       = checkCollideToBool ? moveCheckIntersections[0].GetComponent<Interactable>() : null;

		// check if there is an interactable object that is in the way that we can push
		if(pPush && checkCollideToGround != null && moveCheckInteractable != null && moveCheckInteractable.moveable && !moveCheckInteractable.falling && moveCheckInteractable.affector.state == TriggerAffector.State.Released) {

			// look under the thing in the direction of the push
			if(PlayGlobal.level.grid.At(moveCheckInteractable.position.x + PlayGlobal.level.orientation.down.x, moveCheckInteractable.position.y + PlayGlobal.level.orientation.down.y, moveCheckInteractable.position.z + PlayGlobal.level.orientation.down.z, moveCheckInteractable.grid) != null) {
				checkCollideToGround                        = PlayGlobal.level.grid.Ground(pMoveTo.x + offset.x, pMoveTo.y + offset.y, pMoveTo.z + offset.z, PlayGlobal.level.orientation.downIndex, PlayGlobal.level.orientation.downValue);

				// check if there is anything in the way of the push
				if(!PlayGlobal.level.grid.Collision(pMoveTo + offset, moveCheckExceptions, ref moveCheckIntersections) && checkCollideToGround != null) {
					pPushing            = true;
					pPushObject = moveCheckInteractable;
				}
				else {
					// blocked by something infront of the object we are trying to push
					pPushing            = false;
				}
			}
		}

		// if blocked and not pushing
		if(!pPushing && checkCollideToBool) {
			// and the collided object is interactable but does not fall
			if(moveCheckInteractable == null || (moveCheckInteractable != null && !moveCheckInteractable.falling)) {
				GridObject checkCollideFromUp = PlayGlobal.level.grid.At(pMoveFrom.x + PlayGlobal.level.orientation.down.x * -1f, pMoveFrom.y + PlayGlobal.level.orientation.down.y * -1f, pMoveFrom.z + PlayGlobal.level.orientation.down.z * -1f, grid);
				checkCollideTo                          = PlayGlobal.level.grid.At(pMoveTo.x + PlayGlobal.level.orientation.down.x * -1f, pMoveTo.y + PlayGlobal.level.orientation.down.y * -1f, pMoveTo.z + PlayGlobal.level.orientation.down.z * -1f, grid);

				// cannot move if either is just one step up
				if(checkCollideFromUp != null || checkCollideTo != null) {
					can                           = false;
				}
				// can we move up one step?
				else {
					pMoveTo                       = pMoveTo + PlayGlobal.level.orientation.down * -1f;
				}
			}

			// run into interactable object
			else if(moveCheckInteractable != null && moveCheckInteractable.falling) {
				can = false;
			}
		}
		// if it's not blocked and not pushng
		else if(!pPushing && checkCollideToGround == null) {  // there is no path downward to fall to
			can                                           = false;
		}
		return can;
	}


	// update the jelly position when moving at a ratio (between two frames)
	protected virtual void Move_Update() {
		if(moving) {
			moveTime					+= Time.deltaTime;

			// end of travel
			if(moveTime >= moveTimeTotal) {
				Move_Stop();
			}
			// set interpolated position
			else {
				Move_Interpolate(moveTime / moveTimeTotal);
			}
		}
	}


	// lerp between postional distance over ratio
	protected virtual void Move_Interpolate(float pRatio) {
		int downIndex					= PlayGlobal.level.orientation.downIndex;
		int leftIndex					= PlayGlobal.level.orientation.leftIndex;
		int forwardIndex				= PlayGlobal.level.orientation.forwardIndex;

		float curve						= moveCurve.Evaluate(pRatio);

		if(moveAxis == PlayGlobal.level.orientation.leftIndex) {
			rotation = Quaternion.AngleAxis(curve * 90f * moveDir * PlayGlobal.level.orientation.leftValue, PlayGlobal.level.orientation.forward) * moveRotationFrom;
		}
		else {
			rotation = Quaternion.AngleAxis(curve * -90f * moveDir, PlayGlobal.level.orientation.left) * moveRotationFrom;
		}

		// move position
		position[leftIndex] = moveFrom[leftIndex] + (moveTo[leftIndex] - moveFrom[leftIndex]) * curve;
		position[forwardIndex] = moveFrom[forwardIndex] + (moveTo[forwardIndex] - moveFrom[forwardIndex]) * curve;
		position[downIndex] = moveFrom[downIndex] + (moveTo[downIndex] - moveFrom[downIndex]) * moveCurveY.Evaluate(pRatio);
		position[downIndex] += moveCurveBob.Evaluate(pRatio) * PlayGlobal.level.orientation.downValue * -1f;

		transform.position = position;
		transform.rotation = rotation;

		// interactableObjects move with jelly
		if(pushing) {
			pushObject.position[moveAxis] = position[moveAxis] + moveDir;
			pushObject.SetPosition(pushObject.position);
		}
	}


	// set jelly to end of move - or instant move
	public void Move_Stop() {
		if(!moving) return;
		Move_Interpolate(1f);
		moving                      = false;

		Event_Move_Complete();
	}


	// allow jelly to fall
	public void Fall() {
		if(!moving && !falling && fallable && !passenger && !(affector.state == TriggerAffector.State.Capturing || affector.state == TriggerAffector.State.Releasing)) {
			Orientation o = GlobalReference.data.levels.level.jellySpace ? orientation : PlayGlobal.level.orientation;

			fallfrom                    = transform.position;
			velocity                    = o.down * 6f;  // start with some downward speed
			falling                     = true;

			Emote_Set(EmoteState.Fall);

			eventFallStart.Call(this);
		}
	}

	public void Fall_Update() {
		if(falling) {
			Orientation o = GlobalReference.data.levels.level.jellySpace ? orientation : PlayGlobal.level.orientation;

			// free fall gravity
			velocity                                += gravity * o.down * Time.fixedDeltaTime;
			velocity                                = Vector3.ClampMagnitude(velocity, maxVelocity);
			position              += velocity * Time.fixedDeltaTime;

			_bottomMost = position;
			_bottomMost[o.downIndex] = o.downValue > 0 ? Mathf.Ceil(_bottomMost[o.downIndex]) : Mathf.Floor(_bottomMost[o.downIndex]);

			// check grid for block in the way
			if(PlayGlobal.level.grid.At(Mathf.Round(_bottomMost.x), Mathf.Round(_bottomMost.y), Mathf.Round(_bottomMost.z), grid) != null) {
				position.x                          = Mathf.Round(_bottomMost.x) + Mathf.Round(o.down.x * -1f);
				position.y                          = Mathf.Round(_bottomMost.y) + Mathf.Round(o.down.y * -1f);
				position.z                          = Mathf.Round(_bottomMost.z) + Mathf.Round(o.down.z * -1f);

				Fall_Stop();
			}
			// keep falling up to fall limit
			else if(Mathf.Abs(position[o.downIndex] - fallfrom[o.downIndex]) > FALL_LIMIT) {
				Die();
			}

			transform.position                      = position;
		}
	}


	public bool Fall_CheckIfCan() {
		GridObject checkNext                        = null;

		if(fallable) {
			Orientation o = GlobalReference.data.levels.level.jellySpace ? orientation : PlayGlobal.level.orientation;
			checkNext                           = PlayGlobal.level.grid.At(position.x + o.down.x, position.y + o.down.y, position.z + o.down.z, grid);
		}

		return checkNext == null;
	}


	// stop falling
	public void Fall_Stop() {
		falling                                 = false;
		Emote_Set(EmoteState.Idle);

		Event_Fall_Complete();
	}


	// check if can fall down to death
	public bool Fall_ToDeath() {
		bool deadly = false;

		// cannot fall to death on floor types
		if(!grid.ground) {
			Orientation o = GlobalReference.data.levels.level.jellySpace ? orientation : PlayGlobal.level.orientation;
			deadly = PlayGlobal.level.grid.Ground(_transform.position.x, _transform.position.y, _transform.position.z, o.downIndex, o.downValue) == null;
		}

		return deadly;
	}

	private void FallArrow_Init() {
		int i;
		for(i = 0; i < fallArrows.Length; i++) {
			fallArrows[i] = Instantiate(sourceFallArrow).GetComponent<FallArrow>();
			fallArrows[i].transform.parent = transform;
			fallArrows[i].gameObject.SetActive(false);
		}
	}

	private void FallArrow_Set(Orientation pOrientation) {
		fallArrows[0].gameObject.SetActive(true);
		fallArrows[0].Set(position, pOrientation, true);
	}

	public void FallArrow_SetAll() {
		int i;
		Orientation o = new Orientation();
		Quaternion r = Quaternion.identity;
		Matrix4x4 m = new Matrix4x4();
		for(i = 0; i < fallArrows.Length; i++) {
			r.eulerAngles = new Vector3(0f, 0f, i * 90);
			m.SetTRS(Vector3.zero, r, Vector3.one);
			o.SetMatrix(m);
			fallArrows[i].gameObject.SetActive(true);
			fallArrows[i].Set(position, o, false);
		}
	}

	public void FallArrow_Clear() {
		int i;
		for(i = 0; i < fallArrows.Length; i++) {
			fallArrows[i].gameObject.SetActive(false);
		}
	}


	public void Passenger(Transform pFerry, Vector3 pOffset) {
		passenger                   = true;
		passengerFerry              = pFerry;
		passengerOffset             = pOffset;
	}

	private void Passenger_Update() {
		if(passenger) {
			SetPosition(passengerFerry.position + passengerOffset);
		}
	}

	public void Passenger_Clear() {
		passenger                   = false;
		passengerFerry              = null;

		SetPosition(new Vector3(Mathf.Round(_transform.position.x), Mathf.Round(_transform.position.y), Mathf.Round(_transform.position.z)));
	}

	public bool Passenger_Is(Transform pFerry) {
		return pFerry == passengerFerry;
	}


	// get and set history
	public void History_Get(ref HistoryItem_Jelly oItem) {
		oItem.home                                        = home;
		oItem.dead                                        = dead;
		oItem.falling                                     = falling;
		oItem.position                                    = position;
		oItem.rotation                                    = rotation;
		oItem.passenger                                   = passenger;
		oItem.passengerFerry                              = passengerFerry;
		oItem.passengerOffset                             = passengerOffset;
	}

	public void History_Set(HistoryItem_Jelly oItem) {
		if(home && !oItem.home) {
			HomeUndo();
		}
		if(dead && !oItem.dead) {
			DieUndo();
		}
		if(!home && !dead) {
			falling                                   = oItem.falling;
			if(!falling) {
				Emote_Set(EmoteState.Idle);
			}
			SetPosition(oItem.position);
			_transform.rotation                       = rotation = oItem.rotation;
			passenger                                 = oItem.passenger;
			passengerFerry                            = oItem.passengerFerry;
			passengerOffset                           = oItem.passengerOffset;
		}
		LookAt_Reset();
	}


	// emulate input that moved the jelly
	public void Touch_Swipe(Vector3 pUnit) {
		// ensure this jelly is the selected jelly
		if(this != PlayGlobal.level.jellies.jelly) {
			PlayGlobal.level.jellies.Set(this);
		}

		float left, forward, up, down;
		Vector3 parentLeft				= PlayGlobal.camera.transform.InverseTransformDirection(PlayGlobal.level.orientation.left);
		parentLeft.z					= 0f;
		parentLeft.Normalize();

		Vector3 parentForward			= PlayGlobal.camera.transform.InverseTransformDirection(PlayGlobal.level.orientation.forward * (PlayGlobal.camera.flipped ? -1f : 1f));
		parentForward.z					= 0f;
		parentForward.Normalize();

		left							= Vector3.Dot(pUnit, parentLeft);
		forward							= Vector3.Dot(pUnit, parentForward);
		up								= Vector3.Dot(pUnit, Vector3.up);
		down							= Vector3.Dot(pUnit, Vector3.left);
		// check movement within axis of unit
		if(Mathf.Abs(left) > Mathf.Abs(forward)) {
			if(left > 0.7f) {
				Move(PlayGlobal.level.orientation.leftIndex, PlayGlobal.level.orientation.leftValue);
			}
			else if(left < -0.7f) {
				Move(PlayGlobal.level.orientation.leftIndex, -1 * PlayGlobal.level.orientation.leftValue);
			}
			else if(down > 0.7f) {
				Move(PlayGlobal.level.orientation.leftIndex, PlayGlobal.level.orientation.leftValue);
			}
			else if(down < -0.7f) {
				Move(PlayGlobal.level.orientation.leftIndex, -1 * PlayGlobal.level.orientation.leftValue);
			}
		}
		else {
			if(forward > 0.7f) {
				Move(PlayGlobal.level.orientation.forwardIndex, PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
			else if(forward < -0.7f) {
				Move(PlayGlobal.level.orientation.forwardIndex, -1 * PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
			else if(up > 0.7f) {
				Move(PlayGlobal.level.orientation.forwardIndex, PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
			else if(up < -0.7f) {
				Move(PlayGlobal.level.orientation.forwardIndex, -1 * PlayGlobal.level.orientation.forwardValue * (PlayGlobal.camera.flipped ? -1 : 1));
			}
		}
	}


	// register events
	protected virtual void Events_Set() {
		eventMoveComplete             = EventManager.RegisterEvent("JELLY_MOVE_COMPLETE");
		eventMoveStart                = EventManager.RegisterEvent("JELLY_MOVE_START");
		eventFallStart                = EventManager.RegisterEvent("JELLY_FALL_START");
		eventFallComplete             = EventManager.RegisterEvent("JELLY_FALL_COMPLETE");
		eventSpecial                  = EventManager.RegisterEvent("JELLY_SPECIAL");
		eventSelected                 = EventManager.RegisterEvent("JELLY_SELECT");
		EventManager.AddListener("Scene_Loaded", Event_Loaded);
		EventManager.AddListener("FLIP_COMPLETE", Event_Flip_Complete);
		EventManager.AddListener("ROTATE CHANGE", Event_Rotate_Change);
		EventManager.AddListener("ROTATE COMPLETE", Event_Rotate_Complete);
	}

	// clear events
	protected virtual void Events_Clear() {
		EventManager.Remove("JELLY_MOVE_COMPLETE");
		EventManager.Remove("JELLY_MOVE_START");
		EventManager.Remove("JELLY_FALL_START");
		EventManager.Remove("JELLY_FALL_COMPLETE");
		EventManager.Remove("JELLY_SPECIAL");
		EventManager.Remove("JELLY_SELECT");
		EventManager.RemoveListener("Scene_Loaded", Event_Loaded);
		EventManager.RemoveListener("FLIP_COMPLETE", Event_Flip_Complete);
		EventManager.RemoveListener("ROTATE CHANGE", Event_Rotate_Change);
		EventManager.RemoveListener("ROTATE COMPLETE", Event_Rotate_Complete);
	}

	// event: scene loaded
	private void Event_Loaded(object pData) {
		Audio_Init();
		PlayGlobal.level.jellies.Add(this);
		PlayGlobal.level.grid.Add(grid);

		// select the first one
		if(PlayGlobal.level.jellies.jelly == this) {
			Select();
		}
	}


	// event: flip under gravity override
	protected virtual void Event_Flip_Complete(object pData) {
		bool sound = (bool)pData;

		Passenger_Clear();

		// update jelly falling up
		if(falling) {
			// round up falling state
			position.x									= Mathf.Round(position.x);
			position.y									= Mathf.Round(position.y);
			position.z									= Mathf.Round(position.z);
			_transform.position                             = position;

			Fall_Stop();

			// unless a possible fall vertex exists
			if(Fall_CheckIfCan()) {
				Fall();
			}
		}
	}

	// event: completed falling back to the grid
	public virtual void Event_Fall_Complete() {
		Audio_Fell();

		eventFallComplete.Call();

		corners.WobbleTop(transform.position - fallfrom, new Range(4f, 8f));

		// run once and clear
		if(__fell != null) {
			__fell.Invoke();
			__fell = null;
		}
	}


	// event: touch tap jellies 
	public virtual bool Event_Touch_Tap() {
		bool tap                                            = false;
		if(PlayGlobal.level.jellies.jelly != this) {
			PlayGlobal.level.jellies.Set(this);
			tap = true;
		}
		// do nothing if this jelly is already selected and tapped
		return tap;
	}


	// event: touch double tap
	public virtual void Event_Touch_DoubleTap() {
		Special();
	}


	// event: touch swipe
	public virtual void Event_Touch_Swipe(Vector3 pUnit) {
		if(!moving && !falling && !dead && !passenger) {
			Touch_Swipe(pUnit);
		}
	}


	// event: rotation while falling
	private void Event_Rotate_Change(object pData) {
		FallArrow_Set((Orientation)pData);
	}

	// event: reset animating
	private void Event_Rotate_Complete(object pData) {
		LookAt_Reset();
		FallArrow_Clear();
	}
}
}
