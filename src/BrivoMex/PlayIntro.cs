/*
 * Plays a camera flyover at the start of a level. Play puts the camera's start orientation in
 * front of the authored waypoints and sets the level to Intro, and ManualUpdate then moves a state
 * machine from Path to PauseAtEnd to ReturnToPlayer, pushing each orientation into localCamera.
 * The path is sampled by CurveHelper over totalTime, held for pauseAtEndTime, then eased from
 * wherever the camera is back to the start over returnToPlayerTime before __complete is called.
 * Nothing advances unless the caller feeds elapsed time into ManualUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace BrivoMex
{
    public class PlayIntro : MonoBehaviour
    {
        [HideInInspector] public State state;

        public PlayCamera localCamera;
        public float totalTime;
        public float pauseAtEndTime;
        public float returnToPlayerTime;
        /// <summary>
        /// Play inserts the start waypoint at index 0 and Stop removes it, so each Play must be
        /// followed by Stop before the next Play, or start entries build up.
        /// </summary>
        public List<Orientation3D> waypoints = new List<Orientation3D>();
        public TweenHelper.EaseType ease;
        public float yawOffset;

        Transform _transform;

        float time;
        int index;

        /// <summary>
        /// Array snapshot taken in Play; waypoints added afterwards do not affect the run in
        /// progress.
        /// </summary>
        Orientation3D[] _waypoints;

        Orientation3D waypointStart;
        Orientation3D waypointLast;
        Orientation3D _orientation = new Orientation3D();

        public System.Action __complete;
        public void Awake()
        {
            _transform = transform;
            localCamera.Intro_Init(this);
        }
        public void RefreshPosition()
        {
            _transform.position = PlayGlobal.level.grid.center;
        }

        /// <summary>
        /// All three updates run on each call, but only the one matching the state acts; a state
        /// change made by one lets the next act in the same call, e.g. Path_Update switching to
        /// PauseAtEnd with time 0 is followed at once by Pause_Update adding pElapsed.
        /// </summary>
        public void ManualUpdate(float pElapsed)
        {
            Path_Update(pElapsed);
            Pause_Update(pElapsed);
            ReturnToPlayer_Update(pElapsed);
        }

        public void Play(Transform pStartAndEnd, Action pCompleted)
        {
            __complete = pCompleted;
            PlayGlobal.level.SetState(PlayLevel.State.Intro);

            time = 0;

            waypointStart = Orientation3D.FromTransform(pStartAndEnd);
            waypoints.Insert(0, waypointStart);

            _waypoints = waypoints.ToArray();

            // Places the camera at the start of the path before the first update.
            Path_Lerp(0);

            state = State.Path;
        }
        public void Stop()
        {
            PlayGlobal.level.SetState(PlayLevel.State.Play);

            waypoints.RemoveAt(0);
            state = State.Idle;
        }

        public void Flush()
        {
            waypoints.Clear();
        }

        public void Add(Transform pTransform)
        {
            waypoints.Add(Orientation3D.FromTransform(pTransform));
        }


        public enum State
        {
            Idle,
            Path,
            PauseAtEnd,
            ReturnToPlayer,
        }

        void Path_Update(float pElapsed)
        {
            if (state == State.Path)
            {
                time += pElapsed;
                // The last step snaps to ratio 1 so the path ends exactly on its final waypoint; a
                // totalTime of 0 reaches this branch at once and never divides. Otherwise, with
                // totalTime 4 and time 1, the ratio is 0.25.
                if (time >= totalTime)
                {
                    Path_Lerp(1);
                    state = State.PauseAtEnd;
                    time = 0;
                }
                else
                {
                    Path_Lerp(time / totalTime);
                }
            }
        }
        void Path_Lerp(float pRatio)
        {
            CurveHelper.Path_Lerp(pRatio, _waypoints, ease, ref _orientation);
            localCamera.SetOrientation(_orientation);
        }
        void Pause_Update(float pElapsed)
        {
            if (state == State.PauseAtEnd)
            {
                time += pElapsed;
                if (time >= pauseAtEndTime)
                {
                    ReturnToPlayer();
                }
            }
        }
        void ReturnToPlayer()
        {
            state = State.ReturnToPlayer;
            time = 0;
            // The return begins from the camera's actual transform, not from the last path point.
            waypointLast = Orientation3D.FromTransform(localCamera.transform);
        }
        void ReturnToPlayer_Update(float pElapsed)
        {
            if (state == State.ReturnToPlayer)
            {
                time += pElapsed;
                if (time >= returnToPlayerTime)
                {
                    ReturnToPlayer_Lerp(1);
                    // Stop resets the level to Play and removes the start waypoint before the
                    // completion callback runs.
                    if (!editorActive)
                    {
                        Stop();
                    }
                    if (__complete != null) __complete();
                }
                else
                {
                    ReturnToPlayer_Lerp(time / returnToPlayerTime);
                }
            }
        }
        void ReturnToPlayer_Lerp(float pRatio)
        {
            // This local ease shadows the ease field and is applied here; the path uses the same
            // ease type through CurveHelper.
            float ease = TweenHelper.Ease(0, 1, pRatio, this.ease);
            localCamera.SetOrientation(Orientation3D.Lerp(waypointLast, waypointStart, ease));
        }

        bool editorActive = false;
    }
}
