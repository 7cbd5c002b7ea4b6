/*
 * Serves as the base for polled multi-touch gestures: a two-state machine (Idle, Started) advanced
 * by calling Process once per frame. Subclasses override ProcessIdle to decide when to call Start,
 * and ProcessStarted to call Update or Stop, which set the state and raise __start, __update and
 * __stop.
 */
using System;
using UnityEngine;

public class InputGuesture
{
    //-------------------------------------------------------------------------
    public bool active;
    public State state;
    //-------------------------------------------------------------------------

    public InputGuesture()
    {
        // A new gesture is inactive; Process does nothing until active is set.
        active = false;
        state = State.Idle;
    }

    //-------------------------------------------------------------------------
    public virtual Boolean Process()
    {
        if (active)
        {
            switch (state)
            {
                case State.Idle: ProcessIdle(); break;
                case State.Started: ProcessStarted(); break;
            }
        }
        // Reports whether the gesture is running after this step; an inactive gesture just reports
        // its unchanged state.
        return state == State.Started;
    }

    //-------------------------------------------------------------------------
    protected virtual void ProcessIdle()
    {
    }

    //-------------------------------------------------------------------------
    protected virtual void ProcessStarted()
    {
    }

    //-------------------------------------------------------------------------
    protected virtual void Start()
    {
        state = State.Started;
        if (__start != null)
            __start(this);
    }

    //-------------------------------------------------------------------------
    protected virtual void Update()
    {
        if (__update != null)
            __update(this);
    }

    //-------------------------------------------------------------------------
    protected virtual void Stop()
    {
        state = State.Idle;
        if (__stop != null)
            __stop(this);
    }

    //-------------------------------------------------------------------------
    public virtual void Cancel()
    {
        // Returns to Idle without raising __stop.
        state = State.Idle;
    }

    //-------------------------------------------------------------------------
    public virtual void Dispose()
    {
        // Detaches all listeners; state and active are left as they are.
        __start = null;
        __update = null;
        __stop = null;
    }

    //-------------------------------------------------------------------------
    public event InputGuestureCallback __start;
    public event InputGuestureCallback __stop;
    public event InputGuestureCallback __update;
    //-------------------------------------------------------------------------
    public delegate void InputGuestureCallback(InputGuesture pGuesture);
    //-------------------------------------------------------------------------
    public enum State
    {
        Idle,
        Started
    }
}
