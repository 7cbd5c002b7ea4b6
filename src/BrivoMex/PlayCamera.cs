/*
 * Drives the play camera as a small state machine stepped in FixedUpdate by mode. Follow eases the
 * camera toward an orbit point around target, built from yaw, pitch and bank about the level's
 * orientation axes. Target, View, Intro and Rotate reuse or replace that step. Rotate sets bank
 * directly, optionally animated, and reports whole quarter turns through the ROTATE CHANGE and
 * ROTATE COMPLETE events. Flip mirrors the view by 180 degrees and swaps the front and back
 * environments. History hooks save and restore bank and target, and post-processing toggles
 * chromatic aberration during rotation.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using System.Collections.Generic;

namespace BrivoMex {
    public class PlayCamera : MonoBehaviour {

        #region Vars
        /// <summary>
        /// Zoom limits for the orbit distance; View_End resets radius to the lower bound, 10.
        /// </summary>
        private static readonly Range RADIUS = new Range(10, 30);

        private static readonly Range YAW_RANGE = new Range(-45, 45);
        private static readonly Range PITCH_RANGE = new Range(-40, 20);

        private const string ROTATE_START_SOUND = "FLIP START";
        private const string ROTATE_END_SOUND = "FLIP END";

        /// <summary>
        /// Normal is an alias of Follow. Idle, and any value without a case, gets no update in
        /// FixedUpdate, so the camera stays where it is.
        /// </summary>
        public enum Mode {
            Idle = -1,
            Follow = 0,
            Normal = Follow,
            Rotate = 1,
            Intro = 2,
            Target = 3,
            View = 4
        }

        // Camera
        public const float ZOOM = 10;
        /// <summary>
        /// Fraction of the remaining gap closed per fixed step; at 0.05, a 10 unit gap shrinks to
        /// 9.5.
        /// </summary>
        private const float FOLLOW_LERP = 0.05f;
        [HideInInspector]public bool followClamp = true;
        [HideInInspector]public float followLerp = FOLLOW_LERP;
        [HideInInspector]public Mode mode;
        [HideInInspector]public Transform target;
        [HideInInspector]public float radius = ZOOM;
        [HideInInspector]public Camera localCamera;
        [HideInInspector]public Transform _transform;
        
        /// <summary>
        /// Each pair holds the smoothed value actually applied and the goal it is lerped toward.
        /// </summary>
        private Vector3 position;
        private Vector3 positionTo;
        private Quaternion rotation;
        private Quaternion rotationTo;

        private const float PAUSE = 5;
        private const float PITCH = -20;
        private const float YAW = -30;
        private const float ELEVATION = 0;

        /// <summary>
        /// -1 means the intro object, -2 the exit trigger, and 0 or more an index into the non-home
        /// jellies.
        /// </summary>
        private int viewIndex = -1;

        private bool active = true;

        // View
        private float yawPrevious = YAW;
        private float pitch = PITCH; // Up-down
        private float yaw; // Left-right
        [HideInInspector]public PlayIntro intro;

        [HideInInspector]public bool flipped = false;
        /// <summary>
        /// Builds up while the yaw is held against a limit; past 0.03 it triggers a flip.
        /// </summary>
        private float yawPush = 0; // Using this to decide when to flip the state

        // Rotate
        [HideInInspector]public float bank;
        [HideInInspector]public float bankPrevious;
        private int bankDelta;

        private bool rotateAnimActive = false;
        private float rotateAnimFrom;
        private float rotateAnimTo;
        private float rotateAnimTime;
        private float rotateAnimTimeTotal;

        private float pauseTime;

        // Target
        private float targetTime;
        private float targetTimeTotal;
        private Transform targetPrevious;
        
        // Splat
        private ParticleSystem particlesSplat;

        // History
        private HistoryTarget_Camera history;

        // Events
        private EventObject __rotateChange;
        private EventObject __rotateComplete;

        // Post processing
        private bool postIsActive;
        private PostProcessVolume postVolume;
        private PostProcessLayer postLayer;
        private ChromaticAberration postSettingChromaticAberration;
        private AmbientOcclusion postSettingAmbientOcclusion;
        #endregion

        #region Init
        /// <summary>
        /// yaw is set here only if an intro is already assigned; otherwise Intro_Init sets it. A
        /// HistoryTarget_Camera is added if the object has none.
        /// </summary>
        public void Awake() {
            // Connect
            PlayGlobal.camera = this;

            // Standard component references
            localCamera = GetComponent<Camera>();

            // Pitch
            if (intro != null) yaw = YAW + intro.yawOffset;

            // History
            history = GetComponent<HistoryTarget_Camera>();
            if (history == null) history = gameObject.AddComponent<HistoryTarget_Camera>();
            
            // Transform accessor
            _transform = transform;

            // Idle
            mode = Mode.Idle;

            // Position
            position.z = _transform.position.z;
            positionTo = position;

            // Rotation
            rotationTo = rotation = _transform.rotation;

            // Post processing
            PostProcess_Init();

            // Events
            Events_Set();
        }
        #endregion

        #region Update & Run
        /// <summary>
        /// Time.deltaTime read inside FixedUpdate returns the fixed timestep, so the timers here
        /// advance by fixed steps. When active is false every mode is frozen.
        /// </summary>
        public void FixedUpdate() {
            if (active) {
                switch (mode) {
                    case Mode.Intro: Intro_Update(); break;
                    case Mode.Follow: Follow_Update(); break;
                    case Mode.Target:
                        Follow_Update();
                        Target_Update();
                        break;
                    case Mode.Rotate:
                        RotateAnim_Update();
                        Rotate_Update();
                        break;
                    case Mode.View:
                        Follow_Update();
                        break;
                }
            }
        }

        public void OnDestroy() {
            // Kill history
            DestroyObject(history);

            // Events
            Events_Clear();
        }
        #endregion
        
        #region Tweaks
        /// <summary>
        /// pZoom defaults to ZOOM, so each Set without a zoom also resets radius to 10.
        /// </summary>
        public void Set(Transform pTarget, float pZoom = ZOOM) {
            target = pTarget;
            radius = pZoom;
        }

        /// <summary>
        /// Computes the goal pose and applies it without easing, so the camera jumps straight to
        /// it.
        /// </summary>
        public void Focus() {
            Follow_Update();

            position = positionTo;
            rotation = rotationTo;

            _transform.position = position;
            _transform.rotation = rotation;
        }

        public void SetOrientation(Orientation3D pOrientation) {
            _transform.position = position = positionTo = pOrientation.position;
            _transform.rotation = rotation = rotationTo = pOrientation.rotation;
        }

        public void Interrupt() {
            active = false;
        }

        public void Resume() {
            active = true;
        }

        /// <summary>
        /// With pImmediate set, the first Follow_Update computes the new rotation goal, which adds
        /// 180 degrees of yaw, and the camera snaps to it. The second pass recomputes the position
        /// from the snapped forward vector, because the first position was derived from the
        /// pre-snap, lerped orientation.
        /// </summary>
        public void Flip(bool pImmediate = true) {
            // State
            flipped = !flipped;

            // Environment swap
            PlayGlobal.environment.front.SetActive(!flipped);
            PlayGlobal.environment.back.SetActive(flipped);

            // Level orientation is backwards baby!
            PlayGlobal.level.jellies.LookAtReset();

            // Update camera

            // One frame back and one forward
            if (pImmediate) {
                // Backwards
                Follow_Update();
                rotation = rotationTo;
                position = positionTo;
                _transform.rotation = rotation;
                _transform.position = position;

                // Forwards
                Follow_Update();
                position = positionTo;
                _transform.position = position;
            }
        }
        #endregion
        
        #region Post processing
        /// <summary>
        /// Runs only when both a layer and a volume are present; postIsActive then lets
        /// PostProcess_SetRotate touch the profile. Ambient occlusion starts on and chromatic
        /// aberration starts off.
        /// </summary>
        private void PostProcess_Init() {
            postLayer = GetComponent<PostProcessLayer>();
            postVolume = GetComponent<PostProcessVolume>();

            if (postLayer != null && postVolume != null) {
                postIsActive = true;

                postLayer.enabled = true;
                postVolume.enabled = true;

                postSettingChromaticAberration = postVolume.profile.GetSetting<ChromaticAberration>();
                postSettingAmbientOcclusion = postVolume.profile.GetSetting<AmbientOcclusion>();

                postSettingChromaticAberration.enabled.value = false;
                postSettingAmbientOcclusion.enabled.value = true;
            }
        }

        private void PostProcess_SetRotate(bool pActive) {
            if (postIsActive) {
                postSettingChromaticAberration.enabled.value = pActive;
            }
        }
        #endregion

        #region Follow
        public void Follow_Start() {
            mode = Mode.Follow;
        }

        /// <summary>
        /// Yaw turns about the level's down axis, pitch about its left axis and bank about its
        /// forward axis. The transform rotation is written before the position so that forward,
        /// used for the radius offset, reflects the eased rotation. ELEVATION is 0, so that term
        /// adds nothing.
        /// </summary>
        private void Follow_Update() {
            // Targetin
            if (target != null) {
                // Target rotation is based on both level orientation and local banking
                rotationTo = Quaternion.AngleAxis(yaw + (flipped ? 180 : 0), PlayGlobal.level.orientation.down) *
                            Quaternion.AngleAxis(pitch, PlayGlobal.level.orientation.left) *
                            Quaternion.AngleAxis(bank, PlayGlobal.level.orientation.forward);
                rotation = Quaternion.Lerp(rotation, rotationTo, followLerp);

                // Look at
                _transform.rotation = rotation;
                
                // Position
                positionTo = target.position + _transform.forward * radius * -1 +
                            PlayGlobal.level.orientation.down * ELEVATION;
                position = Vector3.Lerp(position, positionTo, followLerp);
                _transform.position = position;
            }
        }
        #endregion

        #region Outro
        /// <summary>
        /// Switching to Idle stops FixedUpdate from moving the camera, leaving PlayExit to drive
        /// its position.
        /// </summary>
        public void Outro(Transform pFollow) {
            followLerp = 0.3f;
            followClamp = false;

            mode = Mode.Idle;
        }
        #endregion

        #region Intro
        public void Intro_Init(PlayIntro pIntro) {
            intro = pIntro;
            yaw = YAW + intro.yawOffset;
        }

        /// <summary>
        /// intro.Play receives Intro_Completed as its callback, and Intro_Update steps the intro
        /// manually each fixed step.
        /// </summary>
        public void Intro_Start() {
            mode = Mode.Intro;

            intro.Play(_transform, Intro_Completed);
        }

        private void Intro_Update() {
            intro.ManualUpdate(Time.deltaTime);
        }

        /// <summary>
        /// Closes the intro dialogs, shows the Play UI, begins the level and hands control to
        /// Follow, in that order.
        /// </summary>
        private void Intro_Completed() {
            // Close off the dialogs
            EventManager.Get("DIALOGS_CLOSE").Call("INTRO");

            // View
            PlayGlobal.ui.View(PlayUIView.Type.Play);

            // Start the level
            PlayGlobal.level.Begin();

            // Start
            mode = Mode.Follow;
        }

        /// <summary>
        /// Stops the intro animation and runs the same completion path immediately.
        /// </summary>
        public void Intro_Skip() {
            // Quit animation
            intro.Stop();

            // Direct call
            Intro_Completed();
        }
        #endregion

        #region Pause
        private void Pause_Start() {
            pauseTime = 0;
        }

        /// <summary>
        /// Accumulates time and returns to Follow once PAUSE, 5 seconds, has passed.
        /// </summary>
        private void Pause_Update() {
            pauseTime += Time.deltaTime;

            if (pauseTime >= PAUSE) Follow_Start();
        }
        #endregion

        #region View
        /// <summary>
        /// The current target is kept in targetPrevious so that View_End can restore it. The view
        /// starts on the intro object with faster easing, and pinch input is enabled while rotate
        /// input is disabled.
        /// </summary>
        public void View_Begin() {
            mode = Mode.View;

            // Reset roof
            intro.RefreshPosition();

            // Focus on the roof first
            viewIndex = -1;
            yawPush = 0;
            targetPrevious = target;
            target = intro.transform;

            // Rates
            followLerp = 0.3f;
            
            // Input
            PlayGlobal.game.inputAllowPinch = true;
            PlayGlobal.game.inputAllowRotate = false;

            // UI
            PlayGlobal.ui.View(PlayUIView.Type.View);
        }

        /// <summary>
        /// Restores the saved target and resets yaw, pitch and radius: yaw to YAW plus the intro
        /// offset, pitch to -20 and radius to 10.
        /// </summary>
        public void View_End() {
            target = targetPrevious;
            mode = Mode.Follow;

            PlayGlobal.game.inputAllowPinch = false;
            PlayGlobal.game.inputAllowRotate = true;

            yaw = YAW + intro.yawOffset;
            pitch = PITCH;
            radius = RADIUS.from;

            PlayGlobal.level.jellies.View_Stop();

            PlayGlobal.ui.View(PlayUIView.Type.Play);
        }

        /// <summary>
        /// Rotate through all jellies
        /// </summary>
        public void View_Rotate(float pX, float pY) {
            // Left/right
            yawPrevious = yaw;
            yaw += pX * ZOOM;
            yaw = YAW_RANGE.Clamp(yaw);

            if (Mathf.Abs(yaw - yawPrevious) < 0.001f && Mathf.Abs(pX) > 0.001f)
                yawPush += Mathf.Abs(pX) * Time.deltaTime;
            else
                yawPush = 0;

            if (yawPush > 0.03f) {
                yawPush = 0;
                
                // Jumps to the opposite limit, so with the 180 degrees Flip adds, the orbit
                // continues past the limit instead of reversing.
                yaw = yaw > 0 ? YAW_RANGE.from : YAW_RANGE.to;
                Flip(false);
            }

            // Vertical input is inverted: pY = 1 lowers pitch by 10 degrees, clamped to -40..20.
            pitch += pY * (-1 * ZOOM);
            pitch = PITCH_RANGE.Clamp(pitch);
        }

        /// <summary>
        /// Zoom with pinches
        /// </summary>
        public void View_Zoom(float pValue) {
            // The step is pValue * -0.3, so pValue = 10 pulls in by 3 units, clamped to 10..30.
            radius = RADIUS.Clamp(radius + (pValue * (-1 * ZOOM * 0.03f)));
        }
        
        /// <summary>
        /// Switch the view jellies
        /// </summary>
        public void View_Switch() {
            // Reset
            viewIndex++;
            PlayGlobal.level.jellies.View_Stop();

            // Get
            List<Jelly> all = PlayGlobal.level.jellies.stack.FindAll((Jelly oFind) => !oFind.home);

            if (viewIndex >= all.Count)
                viewIndex = -2;

            // Exit
            if (viewIndex == -2) {
                // Look for the exit
                TriggerExit exit = (PlayGlobal.level.triggers.stack.Find((Trigger oFind) => oFind is TriggerExit)) as TriggerExit;

                if (exit != null)
                    target = exit.transform;
                else
                    viewIndex = -1;
            }


            // Intro
            if (viewIndex == -1)
                target = intro.transform;

            // Each jelly
            if (viewIndex >= 0) {
                target = all[viewIndex].transform;
                // Shows the fall arrows of the jelly now in view; View_Stop above clears the
                // previous one.
                all[viewIndex].FallArrow_SetAll();
            }
        }
        #endregion
        
        #region Target
        /// <summary>
        /// Calls made while already in Target mode are ignored, so the original target stays saved
        /// in targetPrevious.
        /// </summary>
        public void Target(Transform pTarget, float pTime) {
            if (mode != Mode.Target) {
                targetPrevious = target;
                Set(pTarget);

                targetTime = 0;
                targetTimeTotal = pTime;
                mode = Mode.Target;
            }
        }

        private void Target_Update() {
            targetTime += Time.deltaTime;

            // Set restores the previous target with the default zoom, so any custom radius is
            // replaced by 10.
            if (targetTime >= targetTimeTotal) {
                Set(targetPrevious);
                targetPrevious = null;

                Follow_Start();
            }
        }
        #endregion

        #region Rotate
        /// <summary>
        /// bankPrevious records the starting bank, so Rotate_Update and Rotate_Complete measure the
        /// turn relative to it.
        /// </summary>
        public void Rotate_Start() {
            // State
            mode = Mode.Rotate;

            // Banks
            bankPrevious = bank;
            bankDelta = 0;

            // Sound
            PlayGlobal.audio.PlayClip(ROTATE_START_SOUND, "SFX");

            // Level
            PlayGlobal.level.SetState(PlayLevel.State.Rotating);

            // Board
            PlayGlobal.ui.View_Show(PlayUIView.Type.Rotate);

            // Post
            PostProcess_SetRotate(true);

            // Call
            EventManager.Call("ROTATE START");
        }

        /// <summary>
        /// Input is negated when flipped so that on-screen drag direction matches the mirrored
        /// view.
        /// </summary>
        public void Rotate_By(float xValue) {
            bank += xValue * (flipped ? -1 : 1);
        }

        /// <summary>
        /// The animation is stopped first so that bank sits at its animated end before snapping to
        /// a multiple of 90. The turn is counted in quarters: from 0 to 180 gives 2, which is
        /// passed to the level. bankPrevious is then updated so the next rotation counts from here.
        /// </summary>
        public void Rotate_Complete() {
            // FX
            PlayGlobal.audio.PlayClip(ROTATE_END_SOUND, "SFX");
            RotateAnim_Stop();

            // Level
            PlayGlobal.level.SetState(PlayLevel.State.Play);
            Rotate_Snap();

            float rotated = bank - bankPrevious;
            rotated = Mathf.Round(rotated / 90);
            PlayGlobal.level.Orientation_Flip_Manual((int)rotated);

            bankPrevious = bank;
            mode = Mode.Follow;

            __rotateComplete.Call();

            // Board
            PlayGlobal.ui.View_Show(PlayUIView.Type.Play);

            // Post
            PostProcess_SetRotate(false);
        }

        /// <summary>
        /// Unlike Follow_Update, bank is applied first about the level's forward axis, and yaw and
        /// pitch use world axes. The pose is set directly, without easing.
        /// </summary>
        public void Rotate_Update() {
            // Target rotation is based on both level orientation and local banking
            rotation = rotationTo = Quaternion.AngleAxis(bank, PlayGlobal.level.orientation.forward) *
                        Quaternion.AngleAxis(yaw + (flipped ? 180 : 0), Vector3.down) *
                        Quaternion.AngleAxis(pitch, Vector3.left);

            // Look at
            _transform.rotation = rotation;

            // Position
            position = positionTo = target.position + _transform.forward * radius * -1 + _transform.up * ELEVATION;
            _transform.position = position;

            // Check if difference
            int delta = (int)Mathf.Round((bank - bankPrevious) / 90);

            if (bankDelta != delta) {
                bankDelta = delta;

                Orientation orientationTo = Orientation.FromDir(PlayGlobal.level.orientation, bankDelta);
                __rotateChange.Call(orientationTo);
            }
        }

        /// <summary>
        /// Rounds bank to the nearest multiple of 90; 130 becomes 90.
        /// </summary>
        public void Rotate_Snap() {
            float fromExact = Mathf.Round(bank / 90);
            bank = fromExact * 90;
        }

        #region RotateAnim
        /// <summary>
        /// If an animation is running, the new end point stacks on the old end point, not on the
        /// current bank. Two quick +90 calls from 0 therefore end at 180. The new animation starts
        /// from the current, mid-way bank.
        /// </summary>
        public void RotateAnim_Start(float pDelatAngle, float pTime) {
            // Start
            rotateAnimFrom = bank;
            rotateAnimTo = (rotateAnimActive ? rotateAnimTo : bank) + pDelatAngle;

            // Clock
            rotateAnimTime = 0;
            rotateAnimTimeTotal = pTime;

            // Go
            rotateAnimActive = true;
        }

        private void RotateAnim_Update() {
            if (!rotateAnimActive) return;
            rotateAnimTime += Time.deltaTime;

            // Overrunning the duration ends the animation through RotateAnim_Stop, which lands
            // bank exactly on rotateAnimTo.
            if (rotateAnimTime > rotateAnimTimeTotal) {
                RotateAnim_Stop();
                return;
            }

            RotateAnim_Lerp(rotateAnimTime / rotateAnimTimeTotal);
        }

        /// <summary>
        /// Eases the 0..1 ratio with ExponentialOut and maps it onto the from-to span, so most of
        /// the turn happens early.
        /// </summary>
        private void RotateAnim_Lerp(float pRatio) {
            float time = TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.ExponentialOut);

            bank = rotateAnimFrom + ((rotateAnimTo - rotateAnimFrom) * time);
        }

        private void RotateAnim_Stop() {
            if (rotateAnimActive) {
                rotateAnimActive = false;
                RotateAnim_Lerp(1);
            }
        }

        #endregion
        #endregion

        #region Splat
        /// <summary>
        /// Spawns the jelly's splat particles as a child 2 units along the camera's local forward
        /// axis. The latest instance is kept so that Splat_Clean can stop and destroy it.
        /// </summary>
        public void Splat(Jelly pJelly) {
            particlesSplat = Instantiate(pJelly.particlesSplat).GetComponent<ParticleSystem>();
            particlesSplat.transform.parent = transform;
            particlesSplat.transform.localPosition = new Vector3(0, 0, 2);
            particlesSplat.transform.localRotation = Quaternion.identity;
        }

        public void Splat_Clean() {
            particlesSplat.Stop();
            Destroy(particlesSplat.gameObject);
        }
        #endregion

        #region History
        /// <summary>
        /// Records the settled bank (bankPrevious), not the live value, so a mid-rotation snapshot
        /// stores the last completed orientation.
        /// </summary>
        public void History_Get(ref HistoryItem_Camera oItem) {
            oItem.bank = bankPrevious;
            oItem.target = target;
        }

        /// <summary>
        /// bank, bankPrevious and rotateAnimTo are all set to the saved bank so that the follow,
        /// rotation and animation steps agree after an undo.
        /// </summary>
        public void History_Set(HistoryItem_Camera oItem) {
            // Undo bank
            bank = oItem.bank;
            bankPrevious = oItem.bank;
            rotateAnimTo = oItem.bank;

            // Target using the target
            target = oItem.target;

            // Start
            mode = Mode.Follow;
        }
        #endregion

        #region Events
        /// <summary>
        /// The ROTATE CHANGE and ROTATE COMPLETE handles are stored so that Rotate_Update and
        /// Rotate_Complete can call them; Events_Clear removes them by name.
        /// </summary>
        private void Events_Set() {
            // Scenery events
            EventManager.AddListener("Scene_Loaded", Events_Loaded);

            // Game events
            __rotateChange = EventManager.RegisterEvent("ROTATE CHANGE");
            __rotateComplete = EventManager.RegisterEvent("ROTATE COMPLETE");
        }

        private void Events_Clear() {
            // Events
            EventManager.Remove("ROTATE CHANGE");
            EventManager.Remove("ROTATE COMPLETE");

            // Scenery
            EventManager.RemoveListener("Scene_Loaded", Events_Loaded);
        }

        /// <summary>
        /// Uses the same two-pass snap as Flip. The first pass fixes the rotation, and the second
        /// recomputes the position from the snapped forward vector before both are applied.
        /// </summary>
        private void Events_Loaded(object pData) {
            // Snap to
            Follow_Update();

            _transform.position = positionTo;
            _transform.rotation = rotationTo;

            Follow_Update();
            _transform.position = position = positionTo;
            _transform.rotation = rotation = rotationTo;
        }
        #endregion
    }
}
