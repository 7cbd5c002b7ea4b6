/*
 * Detects a swipe that starts on swipeColider and crosses hitColider, measuring movement in screen
 * heights so thresholds do not depend on resolution. Start finds a camera, caches hitColider as a
 * 2D or 3D collider and registers swipeColider with InputManager. Input_Pressed resets the
 * tracking state and tests the press point against the hit collider. Each Update while active and
 * down accumulates distance and smooths velocity, then samples the path between frames until the
 * hit collider is found. Release and cancel report a tap or a swipe only if the hit collider was
 * touched.
 */
using System;
using UnityEngine;

public class InputColliderTouchSwipe : MonoBehaviour
{
    //-------------------------------------------------------------------------
    private const float SQR_DISTANCE_THRESHOLD = 0.00002f;
    //-------------------------------------------------------------------------
    public Camera camera = null;
    /// <summary>
    /// In screen heights: 0.1 is a tenth of the screen's height per collision sample.
    /// </summary>
    public float maxStepDistance = 0.1f;
    public bool dontFindCamera = false;
    public UnityEngine.Object swipeColider;
    public UnityEngine.Object hitColider;
    /// <summary>
    /// Set to 1 / Screen.height in Start; multiplying pixels gives screen heights and dividing
    /// converts back to pixels.
    /// </summary>
    protected float screenMulti = 1f;
    protected InputColliderTouch touch;
    protected Collider colliderHit = null;
    protected Collider2D colliderHit2D = null;
    /// <summary>
    /// Latched once the hit collider is touched and stays set until the next press.
    /// </summary>
    private bool collided = false;
    private bool swiping = false;
    private Vector3 screenPosition;
    private Vector3 touchPosition;
    private Vector3 touchPositionPrevious;
    private Vector3 touchDelta;
    private Vector3 velocity;
    private bool velocityInit;
    /// <summary>
    /// Sum of squared per-frame steps, not the square of the total path, so many small moves count
    /// for less: two steps of 0.003 give 0.000018, under the threshold, while one step of 0.006
    /// gives 0.000036, over it.
    /// </summary>
    private float sqrDistance;

    //-------------------------------------------------------------------------
    protected virtual void Start()
    {
        // camera not set -- find camera
        if (camera == null && dontFindCamera == false)
        {
            camera = UnityHelper.FindCameraUpTree(gameObject);
            camera = camera == null ? Camera.main : camera;
        }
        screenMulti = 1f / Screen.height;
        // cache collider2D for faster detecting
        if (hitColider is Collider2D)
        {
            colliderHit2D = hitColider as Collider2D;
        }
        // cache collider for faster detecting
        if (hitColider is Collider)
        {
            colliderHit = hitColider as Collider;
        }
        // init input
        Input_Set();
    }

    //-------------------------------------------------------------------------
    protected virtual void OnDestroy()
    {
        // clear input
        Input_Clear();
    }

    //-------------------------------------------------------------------------
    protected virtual void Update()
    {
        if (touch.active && touch.down)
        {
            // get last touch position
            touchPositionPrevious = touchPosition;
            // get screen touch position
            InputHelper.Tap_Position(ref screenPosition);
            // get touch position
            touchPosition = screenPosition * screenMulti;
            // get distance moved from last touch
            touchDelta = touchPosition - touchPositionPrevious;
            // delta ---> sqr distance moved
            float sqrDistancePassed = touchDelta.sqrMagnitude;
            // Accumulates toward the swipe threshold checked below.
            sqrDistance += sqrDistancePassed;
            // get velocity
            velocity = velocityInit ? (velocity + touchDelta / Time.deltaTime) * 0.5f : touchDelta / Time.deltaTime;
            velocityInit = true;
            // if distance is in the swipe threshold
            if (swiping == false && sqrDistance > SQR_DISTANCE_THRESHOLD)
            {
                // Once set, swiping stays true until the next press.
                swiping = true;
            }

            // if not collide yet, keep process collision detection
            if (collided == false)
            {
                // chop 1 swipe into multi cheks. check it needs
                int onSwipeCheckCount = Mathf.CeilToInt(touchDelta.magnitude / maxStepDistance);
                if (onSwipeCheckCount <= 1)
                {
                    collided = InputManager.Collider_In(camera, screenPosition, colliderHit, colliderHit2D);
                }
                else
                {
                    Vector3 touchStep = touchDelta / onSwipeCheckCount;
                    for (int i = 0; i < onSwipeCheckCount && collided == false; i++)
                        collided = InputManager.Collider_In(camera, (touchPositionPrevious + touchStep * (i + 1)) / screenMulti, colliderHit, colliderHit2D);
                }
            }

            // collide and swiping, dispatch __swiping callback
            if (collided && swiping && __swiping != null)
                __swiping(gameObject, velocity);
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
    }

    //-------------------------------------------------------------------------
    protected virtual void Input_Set()
    {
        // swipeColider is passed as whichever collider type it is; cancel has its own handler
        // here.
        touch = InputManager.Collider_Add(
           (swipeColider is Collider) ? swipeColider as Collider : null,
           (swipeColider is Collider2D) ? swipeColider as Collider2D : null,
            camera, Input_Pressed, Input_Released, Input_Canceled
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
    public event Action<GameObject, Boolean> __pressed;
    protected virtual void Input_Pressed()
    {
        // start init swipe and collider's in sentiment detection
        screenPosition = InputHelper.Tap_Position();
        // Previous and current start equal, so the first Update measures movement from the press
        // point.
        touchPosition = touchPositionPrevious = screenPosition * screenMulti;

        // make sure no delta first frame
        velocity = Vector3.zero;
        sqrDistance = 0f;
        collided = false;
        swiping = false;

        velocityInit = false;

        // if not collide yet
        if (collided == false)
            collided = InputManager.Collider_In(camera, screenPosition, colliderHit, colliderHit2D);

        // dispatch pressed callback
        if (__pressed != null)
            __pressed(gameObject, collided);

    }

    //-------------------------------------------------------------------------
    #endregion

    //-------------------------------------------------------------------------
    #region IInputUpLocation Members
    //-------------------------------------------------------------------------
    public event Action<GameObject> __tapped;
    public event Action<GameObject, Vector3> __swiped;
    protected virtual void Input_Released()
    {
        // if collide, the swipe is started
        if (collided)
        {
            // not swiping, dispatch __tapped callback
            if (swiping == false && __tapped != null)
                __tapped(gameObject);

            // swiping, and dispatch __swiped callback
            if (swiping == true && __swiped != null)
                __swiped(gameObject, velocity);
        }
    }

    //-------------------------------------------------------------------------
    protected virtual void Input_Canceled()
    {
        // A cancel only reports completed swipes, never a tap.
        if (collided && swiping)
        {
            // swiping, dispatch __swiped callback
            if (__swiped != null)
                __swiped(gameObject, velocity);
        }
    }

    //-------------------------------------------------------------------------
    #endregion

    //-------------------------------------------------------------------------
    #region IInputSwipeLocation Members
    //-------------------------------------------------------------------------
    public event Action<GameObject, Vector3> __swiping;
    //-------------------------------------------------------------------------		
    #endregion

}
