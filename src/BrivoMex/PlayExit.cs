/*
 * Runs the level exit's win sequence. Begin records the camera's offset from the exit model, puts
 * the camera in Outro/Idle and plays the ray-retract animation; while Rising, LateUpdate holds the
 * camera at that offset. Fly then switches to FlyingToCam, and the model eases toward a point near
 * the camera before the stored callback fires. Separately, level events turn the exit's rays and
 * trigger on or off depending on whether the model faces level-up.
 */
using UnityEngine;

namespace BrivoMex {
    public class PlayExit : MonoBehaviour {
        #region Vars
        private const string ANIMATION_RAYS_RETRACT = "Exit Rays Retract";
        private const string ANIMATION_RAYS_ACTIVATE = "Exit Rays Activate";
        private const string ANIMATION_RAYS_DEACTIVATE = "Exit Rays Deactivate";

        private const float FLY_TIME = 1;

        /// <summary>
        /// Selects the per-frame work in LateUpdate; Idle does nothing.
        /// </summary>
        enum State {
            Idle,
            Rising,
            FlyingToCam
        }

        public GameObject model;
        
        private State state = State.Idle;
        private Transform _transform;
        private Vector3 _position;
        private Quaternion _rotation;
        private Vector3 positionFrom;
        private Vector3 positionTo;
        private Quaternion rotationFrom;
        private Quaternion rotationTo;

        private Vector3 risingOffset;

        private float flyTime;
        
        private bool raysActive = true;

        private TriggerExit trigger;
        #endregion

        #region Init
        void Awake() {
            // Connect
            PlayGlobal.exit = this;

            // references
            _transform = model.transform;

            // Trigger
            trigger = GetComponent<TriggerExit>();

            // Events
            Events_Set();
        }
        #endregion

        /// <summary>
        /// Running in LateUpdate places this after the frame's animation has moved the model, so
        /// the camera tracks the animated position.
        /// </summary>
        void LateUpdate() {
            // Manually tie the camera to the rising exit
            switch (state) {
                case State.Rising: PlayGlobal.camera.transform.position = _transform.position + risingOffset; break;
                case State.FlyingToCam: Fly_Update(); break;
            }
        }

        #region Events
        private void OnDestroy() {
            Events_Clear();
        }
        #endregion

        /// <summary>
        /// The trigger flag is written on every call, but the animations play only when the value
        /// changes. Sample applies the new clip's pose in the same frame.
        /// </summary>
        public void SetRays(bool pValue) {
            trigger.active = pValue;

            if (pValue != raysActive) {
                raysActive = pValue;
                GetComponent<Animation>().Stop();

                if (raysActive) {
                    GetComponent<Animation>().Play(ANIMATION_RAYS_ACTIVATE);
                    GetComponent<Animation>().Sample();
                } else {
                    GetComponent<Animation>().Play(ANIMATION_RAYS_DEACTIVATE);
                    GetComponent<Animation>().Sample();
                }
            }
        }

        private System.Action __completed;

        // Animation and win sequence
        public void Begin(System.Action pCallback = null) {
            state = State.Rising;
            // The offset is captured now so that LateUpdate can keep the same camera-to-model gap
            // while the model rises.
            risingOffset = PlayGlobal.camera.transform.position - _transform.position;
            __completed = pCallback;

            PlayGlobal.camera.Outro(model.transform);

            GetComponent<Animation>().Play(ANIMATION_RAYS_RETRACT);
        }

        public void Fly() {
            PlayGlobal.camera.Set(null);
            PlayGlobal.camera.mode = PlayCamera.Mode.Idle;

            // The goal is a point 2.5 units along the model's down axis from the camera. The model
            // travels along that line but stops 1 unit short of the point, and it turns to face
            // along the travel direction.
            Vector3 diff = PlayGlobal.camera.transform.position + (_transform.up * -2.5f) - _transform.position;
            float distance = diff.magnitude;
            diff.Normalize();

            positionFrom = _transform.position;
            rotationFrom = _transform.rotation;

            positionTo = positionFrom + (diff * (distance - 1));
            rotationTo = Quaternion.LookRotation(diff, model.transform.up);

            state = State.FlyingToCam;
        }

        private void Fly_Update() {           
            // Go
            flyTime += Time.deltaTime;

            // On finishing, the final pose is applied before the state returns to Idle and the
            // optional callback runs.
            if (flyTime >= FLY_TIME) {
                Fly_Lerp(1);
                state = State.Idle;

                if (__completed != null)
                    __completed();
            }
            else
                Fly_Lerp(flyTime / FLY_TIME);
        }

        /// <summary>
        /// The ease is CubicIn, slow then fast. Doubling the eased time makes the rotation finish
        /// when the eased position reaches the halfway point of its ease. Vector3.Slerp also
        /// interpolates the length of the position vectors.
        /// </summary>
        private void Fly_Lerp(float pRatio) {
            float time = TweenHelper.Ease(0, 1, pRatio, TweenHelper.EaseType.CubicIn);

            // Lerp
            _position = Vector3.Slerp(positionFrom, positionTo, time);
            _rotation = Quaternion.Slerp(rotationFrom, rotationTo, Mathf.Min(time * 2, 1));

            // Set
            _transform.position = _position;
            _transform.rotation = _rotation;
        }


        private void Events_Set() {
            // Events
            EventManager.AddListener("FLIP_COMPLETE", Event_UpdateRays);
            EventManager.AddListener("LEVEL_BEGIN", Event_UpdateRays);
            EventManager.AddListener("LEVEL_UNDO", Event_UpdateRays);
        }

        protected virtual void Events_Clear() {
            // Events
            EventManager.RemoveListener("FLIP_COMPLETE", Event_UpdateRays);
            EventManager.RemoveListener("LEVEL_BEGIN", Event_UpdateRays);
            EventManager.RemoveListener("LEVEL_UNDO", Event_UpdateRays);
        }

        // Turn off if we are facing the wrong way
        protected virtual void Event_UpdateRays(object pData) {
            // The rays stay on only when the model's up axis is within about 8 degrees of level up
            // (dot > 0.99).
            SetRays(Vector3.Dot(PlayGlobal.level.orientation.down * -1, _transform.up) > 0.99f);
        }

        // Animation trigger
        private void Event_Animation_Rays() {
            // Moves from the Rising phase to the fly-to-camera phase.
            Fly();
        }
    }
}
