/*
 * Moves a GameObject along the straight segment from its starting local position (origin) to
 * origin + offset while it is dragged, and reports progress as a ratio. Start finds a camera and
 * registers the collider with Input_Pressed, plus Input_Released for both release and cancel. On
 * press the screen gap between the pointer and the object's centre is stored so the object does
 * not jump to the finger. Each Update while down projects the pointer onto the offset direction in
 * parent space, clamps it, places the object and raises __dragging. Set and Snap place the object
 * directly from a ratio.
 */
using System;
using UnityEngine;

public class InputColliderTouchSlider : MonoBehaviour
{
    //-------------------------------------------------------------------------
    [HideInInspector]
    public Vector3 origin;
    [HideInInspector]
    public float ratio = 0;
    [HideInInspector]
    public float ratioPrevious = 0;
    public Camera camera = null;
    public Vector2 offset;
    public int snapCount = 0;
    public bool snapDragging = false;
    private InputColliderTouch touch;
    private Vector3 _position;
    private Transform _transform;
    private Vector2 _delta;
    /// <summary>
    /// Screen-space vector from the pointer to the object's centre at press time; it is added to
    /// each later pointer position.
    /// </summary>
    private Vector3 _center_offset;
    //-------------------------------------------------------------------------
    protected void Awake()
    {
        _transform = transform;
        // origin is a local position, so it lives in the parent's space, the same space
        // InverseTransformPoint returns below.
        origin = _transform.localPosition;
    }

    //-------------------------------------------------------------------------
    protected void Start()
    {
        // camera not set -- find camera
        if (camera == null)
        {
            camera = UnityHelper.FindCameraUpTree(gameObject);
            camera = camera == null ? Camera.main : camera;
        }
        // init input
        Input_Set();
    }

    //-------------------------------------------------------------------------
    protected void OnDestroy()
    {
        // clear input
        Input_Clear();
    }
    private Vector3 _temp_position;
    private Vector3 _temp_offset;
    //-------------------------------------------------------------------------
    protected void Update()
    {
        // touch is active
        if (touch.down)
        {
            // get pointer position
            InputHelper.Tap_Position(ref _position);
            _position = _position + _center_offset;
            _position.z = 0;
            // get world position of tap
            _position = camera.ScreenToWorldPoint(_position);
            _position.z = 0;
            // Converting into parent space puts the pointer in the same coordinates as origin and
            // offset; z is then pinned to origin.z.
            _position = _transform.parent.InverseTransformPoint(_position);
            _position.z = origin.z;

            // get ratio & delta
            _temp_position.x = (_position.x - origin.x);
            _temp_position.y = (_position.y - origin.y);
            _temp_position.z = 0;
            _temp_position.Normalize();
            _temp_offset.x = offset.x;
            _temp_offset.y = offset.y;
            _temp_offset.z = 0;
            _temp_offset.Normalize();

            // Dot of two normalized vectors, so this "angle" is a cosine: 1 when the pointer lies
            // along offset, 0 when perpendicular, negative behind origin.
            float angle = Vector3.Dot(_temp_offset, _temp_position);
            // Distance from origin is capped at the slide length.
            float distance = Mathf.Clamp(Vector3.Distance(_position, origin), 0, offset.magnitude);

            Range rangeX = new Range(0, offset.x);
            Range rangeY = new Range(0, offset.y);
            // Each axis is clamped to the range from 0 to its offset component. Example: offset
            // (2,0) and pointer at (1,1) from origin give cosine 0.707 and distance 1.414, so
            // delta.x = 1 × 0.707 × 1.414 = 1, delta.y = 0, and the ratio below is 0.5.
            _delta.x = rangeX.Clamp(_temp_offset.x * angle * distance);
            _delta.y = rangeY.Clamp(_temp_offset.y * angle * distance);
            _position.x = origin.x + _delta.x;
            _position.y = origin.y + _delta.y;
            ratioPrevious = ratio;
            // save ratio
            ratio = _delta.magnitude / offset.magnitude;

            // Snap goes through Set, which rewrites _position, so the line below applies the
            // snapped position.
            if (snapDragging)
                Snap(snapCount);
            _transform.localPosition = _position;

            // dispatch dragging callback
            if (__dragging != null)
                __dragging(ratio);
        }

    }

    //-------------------------------------------------------------------------
    public void Set(float pRatio, Boolean pSoft = false)
    {
        // pRatio is not clamped here, so values outside 0 to 1 place the object beyond the
        // segment's ends; ratioPrevious is left unchanged.
        ratio = pRatio;
        _position.x = origin.x + ratio * offset.x;
        _position.y = origin.y + ratio * offset.y;
        _position.z = origin.z;
        _transform.localPosition = _position;
        if (pSoft == false && __dragging != null)
        {
            __dragging(ratio);
        }
    }
    public void Snap()
    {
        // snap if needs
        Snap(snapCount);
    }
    public void Snap(int xSnapCount)
    {
        if (xSnapCount > 0)
        {
            // Rounds to the nearest 1/snapCount: with 4 steps, 0.6 becomes round(2.4)/4 = 0.5.
            // Unlike the rotator, a count of 1 already snaps, to either 0 or 1.
            ratio = Mathf.Round(ratio * xSnapCount) / xSnapCount;
            Set(ratio, false);
        }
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
        // An active drag is also reset so Update stops moving the object.
        if (touch.down)
            touch.Reset();
    }

    //-------------------------------------------------------------------------
    protected virtual void Input_Set()
    {
        touch = InputManager.Collider_Add(
            gameObject.GetComponent<Collider2D>() == null ? gameObject.GetComponent<Collider>() : null,
            gameObject.GetComponent<Collider2D>() == null ? null : gameObject.GetComponent<Collider2D>(),
            camera, Input_Pressed, Input_Released, Input_Released
        );
    }

    //-------------------------------------------------------------------------
    protected virtual void Input_Clear()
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
        int inputIndex =InputManager.Collider_IndexFromID (touch.id);
        if(inputIndex >= 0)
        {
            // The press is only handled when touch.id maps to a non-negative index; otherwise no
            // centre offset is taken and __pressed is not raised.
            _center_offset = camera.WorldToScreenPoint(transform.position) - InputHelper.Tap_Position(inputIndex);
            _center_offset.z = 0;
            // dispatch down callback
            if(__pressed!=null)
                __pressed(gameObject);
        }
        
    }

    //-------------------------------------------------------------------------
    #endregion
    #region IInputUpLocation Members
    //-------------------------------------------------------------------------
    protected virtual void Input_Released()
    {
        // snap if needs
        Snap(snapCount);
        // dispatch up callback
        if (__released != null)
            __released(gameObject);
    }

    //-------------------------------------------------------------------------
    #endregion
    #region IInputDragLocation Members
    //-------------------------------------------------------------------------
    public event Action<float> __dragging;
    //-------------------------------------------------------------------------		
    #endregion

}
