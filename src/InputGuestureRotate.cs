/*
 * Tracks a rotation with two or more fingers. It starts once all listed fingers are down and the
 * mean gap between consecutive fingers, converted to inches with Screen.dpi, reaches
 * minPhysicalDistance; closer fingers are simply retested next frame. While started, it reports
 * the angle of the first finger around the centre of all fingers and its shortest signed change
 * per frame, until any finger lifts.
 */
using System;
using UnityEngine;

public class InputGuestureRotate : InputGuesture
{
    //-------------------------------------------------------------------------
    private float minPhysicalDistance;
    private int[] fingers;
    // outputs
    public Vector3 center;
    public float angleCurrent;
    public float anglePrevious;
    public float angleDelta;
    // cache datas
    private Vector3[] positionsPrevious;
    private Vector3[] positionsCurrent;
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    public InputGuestureRotate(int[] pFingers,float pMinPhysicalDistance)
    {
        fingers = pFingers;
        // Compared against a gap in inches, since pixel distances are divided by dpi.
        minPhysicalDistance = pMinPhysicalDistance;
        positionsPrevious = new Vector3[fingers.Length];
        positionsCurrent = new Vector3[fingers.Length];

        // show error if number of fingers is not enought
        if (pFingers.Length < 2)
            Debug.LogError(">>> InputGuestureRotate: Not enought finger indexes. Needs 2 or more.");
    }

    //-------------------------------------------------------------------------
    protected override void ProcessIdle()
    {
        base.ProcessIdle();
        int i;
        Boolean ok = true;
        float tempAverageDistance = 0;
        Vector3 tempDistanceOffset=new Vector3();

        // get position of first finger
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
        if (ok)
        {
            // Screen.dpi is 0 when the device does not report it; 100 is assumed then.
            float dpi=Screen.dpi==0? 100:Screen.dpi;
            // calculate movement
            for(i=1;i <fingers.Length;i++)
            {
                // Only consecutive pairs count, so three fingers give the gaps 0 to 1 and 1 to 2,
                // not 2 to 0; z is ignored.
                tempDistanceOffset.x=(positionsCurrent[i].x-positionsCurrent[i-1].x);
                tempDistanceOffset.y=(positionsCurrent[i].y-positionsCurrent[i-1].y);
                tempAverageDistance +=tempDistanceOffset.magnitude;
            }
            // Two fingers 200 pixels apart at dpi 100 give 200 / 1 / 100 = 2 inches.
            tempAverageDistance /= (fingers.Length-1);
            tempAverageDistance /= dpi;
            // to small, distracting user. that does not count as rotating, maybe a tap
			if(tempAverageDistance <minPhysicalDistance)
            {
                ok = false;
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

        
        // copy current position to previous position
        for(i=0; i <fingers.Length; i++)
        {
            positionsPrevious[i]=positionsCurrent[i];
        }

        for(i=0; i <fingers.Length; i++)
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

        if (ok)
            Update();
        else
            Stop();
    }

    //-------------------------------------------------------------------------
    protected override void Start()
    {
        ProcessAngle();
        // __start therefore sees an angleDelta of 0.
        anglePrevious = angleCurrent;
        angleDelta = 0;
        base.Start();
    }

    //-------------------------------------------------------------------------
    protected override void Update()
    {
        ProcessAngle();
        base.Update();
    }

    //-------------------------------------------------------------------------
    protected void ProcessAngle()
    {
        // get center of all fingers' positions
        center = Vector3.zero;
        for (int i = 0; i < fingers.Length; i++)
            center += positionsCurrent[i];
        center /= fingers.Length;
        
        // calculate angularOffset in degree
        anglePrevious = angleCurrent;
        // Atan2 is in radians from -π to π; this converts it to -180 to 180 degrees.
        angleCurrent = Mathf.Atan2(positionsCurrent[0].y - center.y, positionsCurrent[0].x - center.x) / Mathf.PI * 180.0f;
        // DeltaAngle takes the short way around: going from 170 to -170 gives 20, not -340.
        angleDelta=Mathf.DeltaAngle(anglePrevious,angleCurrent);
    }

}
