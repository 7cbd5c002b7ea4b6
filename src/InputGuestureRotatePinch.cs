using System;
using UnityEngine;

public class InputGuestureRotatePinch : InputGuesture
{
    //-------------------------------------------------------------------------
    private const float DPI_DEFAULT=160;
    //-------------------------------------------------------------------------
    private int[] fingers;
    public Mode mode = Mode.Rotating;
    // cache datas
    private Vector3[] positionsPrevious;
    private Vector3[] positionsCurrent;
    // outputs
    public Vector3 center;
    public float angleCurrent;
    public float anglePrevious;
    public float angleDelta;
    public float distanceCurrent;
    public float distancePrevious;
    public float distanceDelta;
    // parsing
    private Boolean parsing;
    private float parseTime;
    private float parseTimeTotal;
    private float parseAngle;
    private float parseDistance;
    private Mode parseMode;
    private float parseStartAngle;
    private float parseStartDistance;
    // dimession
    private float unitConversion = 1;
    private float dpi = DPI_DEFAULT;
    //-------------------------------------------------------------------------

    //-------------------------------------------------------------------------
    public InputGuestureRotatePinch(int[] pFingers, Mode pParseModeFallback, float pParseTime = 1.5f, float pParseAngle = 8, float pParseDistance = 1)
    {
        fingers = pFingers;
        parseTime = 0;
        parseTimeTotal = pParseTime;
        parseAngle = pParseAngle;
        parseDistance = pParseDistance;
        parseMode = pParseModeFallback;
        positionsPrevious = new Vector3[fingers.Length];
        positionsCurrent = new Vector3[fingers.Length];
        unitConversion = 1f / Screen.height;
        dpi =Screen.dpi==0? DPI_DEFAULT : Screen.dpi;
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
            ProcessCenter();
            ProcessAngle();
            ProcessDistance();

            // start parsing, if not
            if (parsing == false)
            {
                parseTime = 0;
                parsing = true;
                parseStartAngle = angleCurrent;
                parseStartDistance = distanceCurrent;
            }
            else
            {
                // parsing in progress
                parseTime += Time.deltaTime;
                // calculate angle and distance
                angleDelta = Mathf.DeltaAngle(parseStartAngle, angleCurrent);
                distanceDelta = distanceCurrent - parseStartDistance;
                // passed angle --> rotating
                if (Mathf.Abs(angleDelta) >= parseAngle)
                {
                    mode = Mode.Rotating;
                    parsing = false;
                }
                // passed distance --> pinching
                else
                if (Mathf.Abs(distanceDelta) >= parseDistance)
                {
                    mode = Mode.Pinching;
                    parsing = false;
                }
                    // no parse or fail --> give fallback mode
                else if (parseTime >= parseTimeTotal)
                {
                    mode = parseMode;
                    parsing = false;
                }
            }
        }
        // no touch and is parsing -- end parsing
        else if (parsing)
        {
            parsing = false;
        }

        if (ok && parsing == false)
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
        base.Start();
        ProcessCenter();
        if (this.mode == Mode.Rotating)
            ProcessAngle();
        else
        {
            ProcessDistance();
            distancePrevious = distanceCurrent;
            distanceDelta = 0;
        }
    }

    //-------------------------------------------------------------------------
    protected override void Update()
    {
        ProcessCenter();
        if (this.mode == Mode.Rotating)
            ProcessAngle();
        else
            ProcessDistance();

        base.Update();
    }

    //-------------------------------------------------------------------------
    protected void ProcessCenter()
    {
        // get center of all fingers' positions
        center = Vector3.zero;
        for (int i = 0; i < fingers.Length; i++)
            center += positionsCurrent[i];
        center /= fingers.Length;
    }

    //-------------------------------------------------------------------------
    protected void ProcessAngle()
    {
        // calculate angularOffset in degree
        anglePrevious = angleCurrent;
        angleCurrent = Mathf.Atan2(positionsCurrent[0].y - center.y, positionsCurrent[0].x - center.x) / Mathf.PI * 180.0f;
        angleDelta=Mathf.DeltaAngle(anglePrevious,angleCurrent);
    }
    // to zoom factor depend on screen dpi. with detecting zoom that is pinch
    // finger positions base, with base on dpi, the porpotion will be different for each device
    // solution: finger positions not directly used, but conveted to distance and put to a funtion.
    // ex: pinch2D = f(distance)
    // this function shoud be adjusted and simulated to get the best result of "pinch effect"
    protected void ProcessDistance()
    {
        // save distance
        distancePrevious = distanceCurrent;
        distanceCurrent = 0;
        // calculate average distance of all of fingers
        for (int i = 0; i < fingers.Length; i++)
            distanceCurrent += Vector3.Distance(positionsCurrent[i], center);
        distanceCurrent /= fingers.Length;
        distanceCurrent /=dpi;
        // calculate delta
        distanceDelta = distanceCurrent - distancePrevious;
    }

    //-------------------------------------------------------------------------
    public enum Mode
    {
        Rotating,
        Pinching
    }
}
