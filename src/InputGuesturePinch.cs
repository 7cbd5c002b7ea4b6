/*
 * Tracks a pinch with two or more fingers. It starts as soon as all listed fingers are down, then
 * each frame computes their centre and their average distance to it (length), with the change
 * since the last frame as delta. Any lifted finger stops it.
 */
using System;
using UnityEngine;

public class InputGuesturePinch : InputGuesture
{
    //-------------------------------------------------------------------------
    private int[] fingers;
    // outputs
    public Vector3 center;
    public float length;
    public float delta;
    // cache datas
    private float lengthPrevious;
    /// <summary>
    /// Latest position per finger, indexed like fingers.
    /// </summary>
    private Vector3[] positionsCurrent;
    //-------------------------------------------------------------------------

    public InputGuesturePinch(int[] pFingers)
    {
        fingers = pFingers;
        positionsCurrent = new Vector3[fingers.Length];

        // show error if number of fingers is not enought
        if (pFingers.Length < 2)
            Debug.LogError(">>> InputGuesturePinch: Not enought finger indexes. Needs 2 or more.");
    }
    //-------------------------------------------------------------------------
    protected override void ProcessIdle()
    {
        base.ProcessIdle();
        int i;
        Boolean ok = true;
        for (i = 0; i < fingers.Length; i++)
        {
            // detecting fingers down & get position
            if (InputHelper.Tap_Down(fingers[i]))
            {
                InputHelper.Tap_Position(ref positionsCurrent[i], fingers[i]);
            }
            else
            {
                ok = false;
                break;
            }
        }

        // There is no distance or time test, so the gesture starts on the first frame all fingers
        // are down.
        if (ok)
            Start();
    }

    //-------------------------------------------------------------------------
    protected override void ProcessStarted()
    {
        base.ProcessStarted();
        int i;
        Boolean ok = true;
        for (i = 0; i < fingers.Length; i++)
        {
            if (InputHelper.Tap_Down(fingers[i]))
                InputHelper.Tap_Position(ref positionsCurrent[i], fingers[i]);
            else
            {
                ok = false;
                break;
            }
        }
        if (ok)
            Update();
        else
            Stop();
    }

    //-------------------------------------------------------------------------
    protected override void Start()
    {
        ProcessLength();
        // Resetting both values means __start sees a delta of 0 rather than the distance from the
        // last gesture.
        lengthPrevious = length;
        delta = 0;
        base.Start();
    }

    //-------------------------------------------------------------------------
    protected override void Update()
    {
        ProcessLength();
        base.Update();
    }

    //-------------------------------------------------------------------------
    protected void ProcessLength()
    {
        // get center of all fingers' positions
        center = Vector3.zero;
        for (int i = 0; i < fingers.Length; i++)
            center += positionsCurrent[i];
        center /= fingers.Length;

        // calculate distall-average  distance to center
        lengthPrevious = length;
        // Mean distance to centre: fingers at (0,0) and (10,0) give centre (5,0) and length 5;
        // spreading them to (-1,0) and (11,0) gives 6, so delta is 1.
        length = 0;
        for (int i = 0; i < fingers.Length; i++)
            length += Vector3.Distance(positionsCurrent[i], center);
        length /= fingers.Length;

        // calculate delta
        delta = length - lengthPrevious;
    }
}
