/*
 * Turns a GameObject about its local Z axis while a pointer is dragged around it, and can snap the
 * result to evenly spaced angles. Start finds a camera and registers the object's collider with
 * InputManager, handing over Input_Pressed plus Input_Released as both the release and the cancel
 * callback; OnDestroy unregisters it. On press the pointer's start vector and the current Z
 * rotation are captured. Each Update while the touch is down adds the signed angle swept since
 * then to that rotation. Set and Snap write an angle straight to the transform, and __dragging
 * reports the angle with its shortest signed change.
 */
using System;
using UnityEngine;

public class InputColliderTouchRotator : MonoBehaviour
{
    //-------------------------------------------------------------------------
    [HideInInspector]
    public float angle = 0;
    [HideInInspector]
    public float anglePrevious = 0;
    public Camera localCamera = null;
    public bool limit = false;
    public Range angularRange;
    public int snapCount = 0;
    public bool snapDragging = false;
    private InputColliderTouch touch;
    private Transform _transform;
    /// <summary>
    /// Cached local Euler angles from Awake; only z is ever rewritten, so x and y keep their Awake
    /// values whenever an angle is applied.
    /// </summary>
    private Vector3 _eular;
    // inputters
    private Vector3 inputPositionStart;
    private Vector3 inputPosition;
    /// <summary>
    /// Z rotation at the moment of press; every drag angle is measured relative to it.
    /// </summary>
    private float inputOffset;

    //-------------------------------------------------------------------------
    protected void Awake()
    {
        _transform = transform;
        _eular = _transform.localEulerAngles;
    }

    //-------------------------------------------------------------------------
    protected void Start()
    {
        // camera not set -- find camera
        if (localCamera == null)
        {
            localCamera = UnityHelper.FindCameraUpTree(gameObject);
            localCamera = localCamera == null ? Camera.main : localCamera;
        }
        // Both angle fields start at the current Z so the first reported delta is not measured
        // against 0.
        angle = anglePrevious = _transform.localEulerAngles.z;
        // init input
        Input_Set();
    }

    //-------------------------------------------------------------------------
    protected void OnDestroy()
    {
        // clear input
        Input_Clear();
    }

    //-------------------------------------------------------------------------
    protected void Update()
    {
        bool changed = false;

        // touch is active
        if (touch.down)
        {
            // get pointer position
            GetTouchPoint(ref inputPosition);
            // get position to angle
            float tempAngle = Vector3.Angle(inputPositionStart, inputPosition);
            Vector3 tempVector = Vector3.Cross(inputPositionStart, inputPosition);
            // Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's z gives the
            // direction: start (1,0,0) and now (0,1,0) give Angle 90 and cross z +1, so +90; the
            // mirrored move gives -90.
            tempAngle = tempAngle * Mathf.Sign(tempVector.z);
            tempAngle += inputOffset;
            tempAngle=MathHelper.EulerWrap360(tempAngle);
            if (limit)
            {
                tempAngle=angularRange.Clamp(tempAngle);
            }
            anglePrevious = angle;
            // save angle
            angle = tempAngle;
            if (snapDragging)
            {
                // For snapCount above 1, Snap applies the snapped angle itself through Set and
                // returns true, so the direct write below is skipped; with 0 or 1 it returns false
                // and the raw angle is applied.
                changed=Snap(snapCount);
            }
                
            if (!changed)
            {
                _eular.z = angle;
                _transform.localEulerAngles = _eular;

                // dispatch dragging callback
                if (__dragging != null)
                    __dragging(angle, Mathf.DeltaAngle(anglePrevious, angle));
            }

        }
    }

    //-------------------------------------------------------------------------
    private void GetTouchPoint(ref Vector3 pPosition)
    {
        // get pointer position
        InputHelper.Tap_Position(ref pPosition);
        // get world position of tap
        pPosition = localCamera.ScreenToWorldPoint(pPosition);
        // remove object's position
        pPosition = pPosition - _transform.position;
        // forcing to plane z = 0
        pPosition.z = 0;
    }
    /// <summary>
    /// With pSoft true the rotation changes without raising __dragging; anglePrevious still records
    /// the old angle.
    /// </summary>
    public void Set(float pAngle, Boolean pSoft = false)
    {
        anglePrevious=angle;
        angle = pAngle;
        _eular.z = angle;
        _transform.localEulerAngles = _eular;
        if (pSoft == false && __dragging != null)
        {
            __dragging(angle, Mathf.DeltaAngle(anglePrevious, angle));
        }
    }
    public Boolean Snap()
    {
        return Snap(snapCount);
    }
    public Boolean Snap(int xSnapCount)
    {
        Boolean changed = false;
        if (xSnapCount > 1)
        {
            float snapValue = 360f / xSnapCount;
            // Rounds angle to the nearest multiple of snapValue: floor counts whole steps and the
            // rounded remainder adds one past half a step. With snapCount 4 (90°), 130 gives 1 +
            // round(0.44) = 1, so 90, while 140 gives 1 + round(0.56) = 2, so 180.
            float snapAngle = (Mathf.Floor(angle / snapValue) + Mathf.Round((angle % snapValue) / snapValue)) * snapValue;
            snapAngle=MathHelper.EulerWrap360(snapAngle);
            // Set is called with pSoft false, so every snap raises __dragging even when the angle
            // is already on a step.
            Set(snapAngle,false);
            changed=true;
        }
        return changed;
    }
    //-------------------------------------------------------------------------
    public virtual void Enable()
    {
        touch.active = true;
    }

    //-------------------------------------------------------------------------
    public virtual void Disable()
    {
        touch.active = false;
    }

    //-------------------------------------------------------------------------
    public virtual void Canceled()
    {
        // snap if snapping needs
        Snap(snapCount);
        // tell the touch release action
        if (touch != null)
        {
            // Snapping comes first, so the rotation settles before the touch is told it was
            // canceled.
            touch.Canceled();
        }
    }

    //-------------------------------------------------------------------------
    public virtual void Input_Set()
    {
        // Passes the Collider2D when the object has one, otherwise its 3D Collider, leaving the
        // other argument null. Input_Released also serves as the cancel callback, so a cancel
        // snaps and raises __released just like a release.
        touch = InputManager.Collider_Add(
            gameObject.GetComponent<Collider2D>() == null ? gameObject.GetComponent<Collider>() : null,
            gameObject.GetComponent<Collider2D>() == null ? null : gameObject.GetComponent<Collider2D>(),
            localCamera, Input_Pressed, Input_Released, Input_Released
        );
    }

    //-------------------------------------------------------------------------
    public virtual void Input_Clear()
    {
        // remove component listeners from ManagerInput
        InputManager.Collider_Remove(touch);
    }

    //-------------------------------------------------------------------------

    #region IInputDownUpLocation Members

    //-------------------------------------------------------------------------
    public event Action<GameObject> __pressed;
    public event Action<GameObject> __released;
    //-------------------------------------------------------------------------
    protected virtual void Input_Pressed()
    {
        // init animating
        GetTouchPoint(ref inputPositionStart);
        // start angle
        inputOffset = _transform.localEulerAngles.z;
        // The offset comes from the transform rather than the angle field, so it matches whatever
        // rotation is actually shown.
        inputOffset=MathHelper.EulerWrap360(inputOffset);
        anglePrevious = angle;
        // dispatch down callback
        if (__pressed != null)
            __pressed(gameObject);
    }

    //-------------------------------------------------------------------------
    #endregion
    #region IInputUpLocation Members
    //-------------------------------------------------------------------------
    protected virtual void Input_Released()
    {
        // snap if snap need
        Snap(snapCount);
        // dispatch up callback
        if (__released != null)
            __released(gameObject);
    }

    //-------------------------------------------------------------------------
    #endregion
    #region IInputDragLocation Members
    //-------------------------------------------------------------------------
    public event Action<float, float> __dragging;
    //-------------------------------------------------------------------------		
    #endregion

}
