/*
 * Grid-bound robot that travels between markers and fires a laser at nearby jellies. Start adds
 * its GridObject to the level grid, hooks SlowUpdate onto the level's __slowUpdate, and starts
 * moving if playOnAwake is set. Update advances the moving, waiting, lasering and cooling timers
 * only while the level is in Play, and each timer hands off to Complete or to the next laser step
 * when it expires. Detect can break into any state to laser a target, storing the earlier state so
 * it resumes when the target is lost. While moving, the robot kills any Jelly or Interactable
 * found at its grid position.
 */
using UnityEngine;

namespace BrivoMex
{
    [RequireComponent( typeof(GridObject) )]
    [RequireComponent( typeof(Snappable) )]
    public class Robot : MonoBehaviour
    {
        public bool playOnAwake = true;
        public bool loop = true;
        public bool automatic = true;
        public MarkerMove[] markers;

        public float laserTimeTotal = 1;
        public float coolingTimeTotal = 1;
        public float detectionRadius = 1;
        public float detectionDot = 0.7f;

        public LaserEmitter laser;

        /// <summary>
        /// Starts at -1 so the first Move targets marker 0.
        /// </summary>
        int markerIndex = -1;

        GridObject grid;
        Transform _transform;

        /// <summary>
        /// Reused for every move and every lerp frame instead of being created anew.
        /// </summary>
        Orientation3D moveFrom = new Orientation3D();
        Orientation3D moveTo = new Orientation3D();
        Orientation3D moveCurrent = new Orientation3D();

        State state;
        float time;
        float moveTime;
        TweenHelper.EaseType moveEaseType;
        float waitTime;

        float laserTime;
        Transform laserTarget;
        /// <summary>
        /// Records only a state other than Lasering or Cooling, so the repeating laser and cool
        /// cycle keeps the state held before the first shot.
        /// </summary>
        State laserPreviousState;
        float coolTime;

        public enum State
        {
            Idle,
            Moving,
            Waiting,
            Lasering,
            Cooling,
        }

        public void Awake()
        {
            grid = GetComponent<GridObject>();
            _transform = transform;
        }
        public void Start()
        {
            PlayGlobal.level.grid.Add(grid);

            Events_Set();
            if (playOnAwake)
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
                Laser_Update();
                Cooling_Update();
            }
        }
        void OnDestroy()
        {
            Events_Clear();
        }

        void SlowUpdate()
        {
            Detect();
        }

        void Complete()
        {
            switch (state)
            {
                case State.Moving:
                    // After a move the robot waits if it is automatic and markers remain, or at
                    // the last marker only if loop is also set; otherwise it goes Idle. E.g. with
                    // 3 markers it waits after indices 0 and 1, and after index 2 only when
                    // looping.
                    if ((markerIndex >= markers.Length - 1 && automatic && loop) ||
                        (markerIndex < markers.Length - 1 && automatic))
                    {
                        Wait();
                    }
                    else
                    {
                        state = State.Idle;
                    }
                    break;
                case State.Waiting:
                    Move();
                    break;
            }
        }

        void Detect()
        {
            Jelly target = PlayGlobal.level.jellies.GetClosestVisible(laser.transform.position, detectionRadius, _transform.forward, detectionDot, grid);
            if (target)
            {
                // Restarts the laser only for a new target or when not already lasering or
                // cooling, so the same target is not charged again each slow tick.
                if (laserTarget != target.transform || (state != State.Lasering && state != State.Cooling))
                {
                    Laser(target.transform, state);
                }
            }
            else
            {
                if (state == State.Lasering || state == State.Cooling)
                {
                    Laser_TargetLost();
                }
            }
        }

        void Laser(Transform pTarget, State pState)
        {
            // The robot stays locked in the laser cycle; Move_Update and Wait_Update pause because
            // the state is no longer Moving or Waiting.
            if (pState != State.Lasering && pState != State.Cooling) laserPreviousState = pState;
            laserTarget = pTarget;
            state = State.Lasering;
            laserTime = 0;
            laser.Set(LaserEmitter.State.Charging);
        }
        void Laser_Update()
        {
            if (state == State.Lasering)
            {
                laser.transform.LookAt(laserTarget);
                laserTime += Time.deltaTime;
                // After charging for laserTimeTotal it cools for coolingTimeTotal, then charges at
                // the same target again, repeating until Detect finds no target.
                if (laserTime >= laserTimeTotal)
                {
                    Cool();
                }
            }
        }
        void Laser_TargetLost()
        {
            laser.Set(LaserEmitter.State.Off);
            // time is not reset, so a restored Moving or Waiting state continues its timer where
            // it stopped.
            state = laserPreviousState;
        }
        void Cool()
        {
            state = State.Cooling;
            coolTime = 0;
            laser.Set(LaserEmitter.State.Off);
        }
        void Cooling_Update()
        {
            if (state == State.Cooling)
            {
                laser.transform.LookAt(laserTarget);
                coolTime += Time.deltaTime;
                if (coolTime >= coolingTimeTotal)
                {
                    Laser(laserTarget, laserPreviousState);
                }
            }
        }

        public void Move()
        {
            // Ignored while already moving or when there are no markers; the index wraps with
            // modulo, so looping returns to marker 0.
            if (state != State.Moving && markers.Length > 0)
            {
                markerIndex++;
                markerIndex = markerIndex % markers.Length;

                moveFrom.position = _transform.position;
                moveFrom.rotation = _transform.rotation;

                moveTo.position = markers[markerIndex].marker._transform.position;
                moveTo.rotation = markers[markerIndex].marker._transform.rotation;

                moveEaseType = markers[markerIndex].easeType;

                // Quaternion.Angle gives degrees, converted here to radians: a 90 degree turn
                // becomes about 1.571.
                float angle = Quaternion.Angle(moveFrom.rotation, moveTo.rotation) / 180f * Mathf.PI;

                moveTime = markers[markerIndex].TimeFromSpeed(_transform.position, angle);
                time = 0;

                state = State.Moving;
            }
        }

        void Move_Update()
        {
            if (state == State.Moving)
            {
                time += Time.deltaTime;
                if (time >= moveTime)
                {
                    // Snaps to the exact marker pose before Complete decides what follows.
                    Move_Lerp(1);
                    Complete();
                }
                else
                {
                    Move_Lerp(time / moveTime);
                }
            }
        }

        void Move_Lerp(float pRatio)
        {
            float ease = TweenHelper.Ease(0, 1, pRatio, moveEaseType);

            Orientation3D.Lerp(moveFrom, moveTo, ease, ref moveCurrent);
            _transform.rotation = moveCurrent.rotation;
            _transform.position = moveCurrent.position;

            // Looks up a dynamic grid object at the robot's new position, passing its own
            // GridObject, and kills a Jelly and an Interactable if the found object has them.
            GridObject obj = PlayGlobal.level.grid.Dynamic_At(_transform.position.x, _transform.position.y, _transform.position.z, grid);
            if (obj != null)
            {
                Interactable inter = obj.GetComponent<Interactable>();

                Jelly jelly = obj.GetComponent<Jelly>();
                if (jelly != null)
                {
                    jelly.Die();
                }
                if (inter)
                {
                    inter.Die();
                }
            }
        }

        void Wait()
        {
            // The wait length comes from the marker just reached.
            waitTime = markers[markerIndex].interval;
            time = 0;
            state = State.Waiting;
        }

        void Wait_Update()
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

        void Events_Set()
        {
            EventManager.AddListener(PlayGlobal.EVENT_FLIP_COMPLETE, Event_Flip_Complete);
            // Detect runs whenever the level raises __slowUpdate, not every frame.
            PlayGlobal.level.__slowUpdate += SlowUpdate;
        }

        void Events_Clear()
        {
            EventManager.RemoveListener(PlayGlobal.EVENT_FLIP_COMPLETE, Event_Flip_Complete);
            // PlayGlobal.level can already be null here, for example after PlayGlobal.Dispose.
            if (PlayGlobal.level)
            {
                PlayGlobal.level.__slowUpdate -= SlowUpdate;
            }
        }

        void Event_Flip_Complete(object pData)
        {
        }
    }
}
