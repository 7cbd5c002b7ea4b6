/*
 * Tracks a drag made with a set of fingers. It starts when every listed finger is down and their
 * average position lies inside area, then keeps updating that average and its per-frame delta
 * until any finger lifts.
 */
using System;
using UnityEngine;

public class InputGuestureDrag : InputGuesture
{
    //-------------------------------------------------------------------------
    private int[] fingers;
    //
    private Rect area;
    /// <summary>
    /// One slot per entry in fingers, holding that finger's latest position.
    /// </summary>
    private Vector3[] positions;
    private Vector3 positionPrevious;
    //-------------------------------------------------------------------------
    public Vector3 position;
    public Vector3 delta;
    //-------------------------------------------------------------------------

    public InputGuestureDrag(int[] pFingers, Rect pArea)
    {
        fingers = pFingers;
        area = pArea;
        positions = new Vector3[fingers.Length];
        if (pFingers.Length < 1)
            Debug.LogError(">>> InputGuestureDrag: Not enought finger indexes. Needs 1 or more.");
    }

    //-------------------------------------------------------------------------
    protected override void ProcessIdle()
    {
        base.ProcessIdle();
        int i;
        Boolean ok = true;
        for (i = 0; i < fingers.Length; i++)
        {
            if (InputHelper.Tap_Down(fingers[i]))
            {
                InputHelper.Tap_Position(ref positions[i], fingers[i]);
                // The average is recomputed after each finger, partly from older positions, and ok
                // is overwritten each pass, so only the area test after the final finger decides
                // the start.
                ProcessPosition();
                ok = area.Contains(position);
            }
            else
            {
                ok = false;
                break;
            }
        }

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
                InputHelper.Tap_Position(ref positions[i], fingers[i]);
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
        ProcessPosition();
        // Keeps the first Update's delta measured from the starting average.
        positionPrevious = position;
        base.Start();
    }

    //-------------------------------------------------------------------------
    protected override void Update()
    {
        ProcessPosition();
        base.Update();
    }

    //-------------------------------------------------------------------------
    protected void ProcessPosition()
    {
        positionPrevious = position;
        position = Vector3.zero;
        for (int i = 0; i < fingers.Length; i++)
            position += positions[i];
        // Mean position: fingers at (0,0) and (4,2) give (2,1).
        position /= fingers.Length;
        delta = position - positionPrevious;
    }
}
