/*
 * Static hub that turns polled input into callbacks for keyboard bindings, for taps on colliders
 * grouped per camera, and for gestures. Process runs once per frame in this order: keys, collider
 * taps, gestures, then the __process event. It then stores the frame number used to skip repeat
 * key polling. Colliders feed gestures through the shared colliderWasHit flag, so a tap that lands
 * on a collider is not also handled as a gesture. Flush removes registrations by scope, and the
 * public entry points call Init first so the touch map exists before collider work.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using CymeLio.Input;

public class InputManager
{
    public enum InputScope
    {
        Global,
        Scene
    }

    /// <summary>
    /// One slot per supported finger, each set to -1 by Collider_Init; its size is taken from
    /// fingersSupported when Init first runs.
    /// </summary>
    static private int[] touchMap;

    // cursors
    public static InputCursorManager cursors;

    // initialization stuff
    private static Vector3 _collider_screen_position = new Vector3();
    private static bool initialized = false;
    /// <summary>
    /// Time.frameCount from the last Process; the update methods compare it with the current frame
    /// so key polling and the colliderWasHit reset happen once per frame.
    /// </summary>
    private static int frame = 0;

    // keys
    private static List<InputKey> keys = new List<InputKey>();
    /// <summary>
    /// The per-frame loops run on these cached sizes (keysCount, collidersCount, guesturesCount),
    /// so every add and remove must reassign them from the list.
    /// </summary>
    private static int keysCount = 0;

    // touches
    private static List<InputColliderTouchStack> colliders = new List<InputColliderTouchStack>();
    private static int collidersCount = 0;

    // guestures
    private static List<InputGuesture> guestures = new List<InputGuesture>();
    private static int guesturesCount = 0;

    // main process vars
    public static InputKey.InputLayer keyLayerMask = InputKey.InputLayer.All;
    /// <summary>
    /// True when a tap this frame pressed, released or canceled a collider; while it is set,
    /// Guestures_Update skips every gesture.
    /// </summary>
    public static bool colliderWasHit = false;
    /// <summary>
    /// Whether any finger was down at the end of the previous Collider_Update; when no finger is
    /// down now but this was true, every pressed collider is canceled.
    /// </summary>
    public static bool colliderIsDown = false;
    /// <summary>
    /// Number of finger indices polled each frame; Cursors_Set overwrites it with the cursor count.
    /// </summary>
    public static int fingersSupported = 5;
    private static bool useCursors = false;

    /// <summary>
    /// Extra per-frame hook raised after keys, colliders and gestures; Flush clears it for either
    /// scope.
    /// </summary>
    public static event Action __process;

    public static void Init()
    {
        // The static flag means repeated calls from every entry point build the touch map only
        // once.
        if (!initialized)
        {
            Collider_Init();
            initialized = true;
        }
    }

    public static void Process()
    {
        if (initialized)
        {
            Keys_Update();
            Collider_Update();
            Guestures_Update();

            if (__process != null) __process();

            // Stored last, so a second Process in the same frame finds frame equal to
            // Time.frameCount and skips key polling.
            frame = Time.frameCount;
        }
    }

    #region general
    public static void Flush(InputScope pScope)
    {
        Init();

        Keys_Flush(pScope);
        Collider_Flush(pScope);
        // Every Flush, even a Scene one, drops all __process subscribers.
        __process = null;
    }
    #endregion

    #region keys
    public static InputKey Keys_AddListeners(KeyCode pKey, InputKey.InputLayer pLayerMask, InputKey.InputKeyCallback pPressed = null, InputKey.InputKeyCallback pReleased = null)
    {
        Init();

        // Reuses any binding with the same code whose layer shares a bit with the mask. If a
        // Layer1|Layer2 binding exists, asking for Layer2 returns it and the new callbacks join
        // its events.
        InputKey create = Keys_Find(pKey, pLayerMask);

        if (create == null)
        {
            // A new binding takes the whole mask as its own layer and keeps the default Scene
            // scope, so a Scene Flush removes it.
            create = new InputKey(pKey, pLayerMask);
            Keys_Add(create);
        }

        if (pPressed != null) create.__pressed += pPressed;
        if (pReleased != null) create.__released += pReleased;

        return create;
    }

    public static InputKey Keys_AddListeners(string pKeyName, InputKey.InputLayer pLayerMask, InputKey.InputKeyCallback pPressed = null, InputKey.InputKeyCallback pReleased = null)
    {
        Init();

        // Same lookup and creation rules as the KeyCode overload, matched on the key name instead.
        InputKey create = Keys_Find(pKeyName, pLayerMask);

        if (create == null)
        {
            create = new InputKey(pKeyName, pLayerMask);
            Keys_Add(create);
        }

        if (pPressed != null) create.__pressed += pPressed;
        if (pReleased != null) create.__released += pReleased;

        return create;
    }

    public static void Keys_Add(InputKey pKey)
    {
        Init();

        // Adding the same instance twice is ignored.
        if (!keys.Contains(pKey)) keys.Add(pKey);

        keysCount = keys.Count;
    }

    public static void Keys_RemoveListeners(string pKeyName, InputKey.InputLayer pLayerMask, InputKey.InputKeyCallback pPressed, InputKey.InputKeyCallback pReleased)
    {
        Init();

        Keys_RemoveListeners(Keys_Find(pKeyName, pLayerMask), pPressed, pReleased);
    }

    public static void Keys_RemoveListeners(KeyCode pKeyCode, InputKey.InputLayer pLayerMask, InputKey.InputKeyCallback pPressed, InputKey.InputKeyCallback pReleased)
    {
        Init();

        Keys_RemoveListeners(Keys_Find(pKeyCode, pLayerMask), pPressed, pReleased);
    }

    public static void Keys_RemoveListeners(InputKey pKey, InputKey.InputKeyCallback pPressed, InputKey.InputKeyCallback pReleased)
    {
        Init();

        // An unknown binding arrives here as null from Keys_Find and is ignored; a binding stays
        // registered even after its last listener is removed.
        if (pKey != null)
        {
            if (pPressed != null) pKey.__pressed -= pPressed;
            if (pReleased != null) pKey.__released -= pReleased;
        }
    }

    public static void Keys_Remove(KeyCode pKey, InputKey.InputLayer pLayerMask)
    {
        Init();

        Keys_Remove(Keys_Find(pKey, pLayerMask));
    }

    public static void Keys_Remove(string pKeyName, InputKey.InputLayer pLayerMask)
    {
        Init();

        Keys_Remove(Keys_Find(pKeyName, pLayerMask));
    }

    public static void Keys_Remove(InputKey pKey)
    {
        Init();

        if (pKey != null)
        {
            // Dispose clears both events, so every listener sharing this binding loses its
            // callback, not only the caller's.
            keys.Remove(pKey);
            pKey.Dispose();
            pKey = null;
        }

        keysCount = keys.Count;
    }

    private static InputKey Keys_Find(KeyCode pKey, InputKey.InputLayer pLayer)
    {
        // Matches on key code and any shared layer bit; the first match in insertion order wins.
        return keys.Find(delegate (InputKey oFind) { return (oFind.key == pKey && (oFind.layer & pLayer) != InputKey.InputLayer.None); });
    }

    private static InputKey Keys_Find(string pKeyName, InputKey.InputLayer pLayer)
    {
        return keys.Find(delegate (InputKey oFind) { return (oFind.name == pKeyName && (oFind.layer & pLayer) != InputKey.InputLayer.None); });
    }

    public static void Keys_RemoveWithLayer(InputKey.InputLayer pLayer)
    {
        for (int i = 0; i < keys.Count; i++)
        {
            if ((keys[i].layer & pLayer) != InputKey.InputLayer.None)
            {
                Keys_Remove(keys[i]);
                // Stepping back after a removal makes the element that shifted into slot i get
                // checked too.
                i--;
            }
        }
    }

    private static void Keys_Update()
    {
        // Guard so key polling runs once per frame even if Process is called again.
        if (frame != Time.frameCount)
        {
            // Every binding is tested against the global keyLayerMask; a binding outside it sees
            // no presses.
            for (int i = 0; i < keysCount; i++) keys[i].Process(keyLayerMask);
        }
    }

    private static void Keys_Flush(InputScope pScope)
    {
        Init();

        for (int i = 0; i < keys.Count; i++)
        {
            // A Global flush removes every binding whatever its scope; a Scene flush removes only
            // Scene bindings.
            if (keys[i].scope == pScope || pScope == InputScope.Global)
            {
                Keys_Remove(keys[i]);
                i--;
            }
        }
    }
    #endregion

    #region collider
    public static void Collider_Init()
    {
        // The array size is fixed here and is not resized if fingersSupported changes later.
        touchMap = new int[fingersSupported];

        for (int i = 0; i < fingersSupported; i++)
        {
            touchMap[i] = -1;
        }
    }

    public static InputColliderTouchStack Collider_SetStack(Camera pCamera)
    {
        Init();

        InputColliderTouchStack create = Collider_FindStack(pCamera);
        
        if(create == null)
        {
            create = new InputColliderTouchStack(pCamera);
            colliders.Add(create);
        }

        // Stacks are re-sorted with InputColliderTouchStack.Compare on every call.
        // Collider_GetClosest walks them in this order and stops at the first stack that has a
        // hit.
        colliders.Sort(InputColliderTouchStack.Compare);
        collidersCount = colliders.Count;

        return create;
    }

    public static InputColliderTouch Collider_Add(Collider pCollider, Collider2D pCollider2D, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pReleased)
    {
        return Collider_Add(pCollider, pCollider2D, pCamera, null, pReleased, null);
    }

    public static InputColliderTouch Collider_Add(Collider pCollider, Collider2D pCollider2D, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased)
    {
        return Collider_Add(pCollider, pCollider2D, pCamera, pPressed, pReleased, null);
    }

    public static InputColliderTouch Collider_Add(Collider pCollider, Collider2D pCollider2D, Camera pCamera, InputColliderTouch.InputColliderTouchCallback pPressed, InputColliderTouch.InputColliderTouchCallback pReleased, InputColliderTouch.InputColliderTouchCallback pCanceled)
    {
        Init();
        // A camera seen for the first time gets a new stack and a re-sort before the collider is
        // registered on it. The shorter overloads pass null for the pressed or canceled callback
        // they omit.
        InputColliderTouchStack stack = Collider_FindStack(pCamera);
        if (stack == null)
        {
            stack = new InputColliderTouchStack(pCamera);
            colliders.Add(stack);
            colliders.Sort(InputColliderTouchStack.Compare);
        }

        collidersCount = colliders.Count;

        return stack.Add(pCollider, pCollider2D, pPressed, pReleased, pCanceled);
    }

    public static InputColliderTouchStack Collider_FindStack(Camera pCamera)
    {
        InputColliderTouchStack ret = null;
        // Linear search over the cached collidersCount; returns null when the camera has no stack.
        for (int i = 0; i < collidersCount; i++)
        {
            if (colliders[i].camera == pCamera)
            {
                ret = colliders[i];
                break;
            }
        }

        return ret;
    }

    public static int Collider_IndexFromID(int pID)
    {
        // The finger index is used directly as the touch id, so finger 2 presses a collider with
        // id 2.
        return pID;
    }

    private static bool Collider_Tap_Pressed(int pIndex)
    {
        // With cursors set, tap state comes from the cursor at the same index; otherwise it comes
        // from InputHelper for that finger.
        return useCursors ? cursors.cursors[pIndex].pressed : InputHelper.Tap_Pressed(pIndex);
    }

    private static bool Collider_Tap_Released(int pIndex)
    {
        return useCursors ? cursors.cursors[pIndex].released : InputHelper.Tap_Released(pIndex);
    }

    private static bool Collider_Tap_Down(int pIndex)
    {
        return useCursors ? cursors.cursors[pIndex].down : InputHelper.Tap_Down(pIndex);
    }

    private static void Collider_Tap_Position(ref Vector3 pPosition, int pIndex)
    {
        if (useCursors)
        {
            pPosition = cursors.cursors[pIndex].positionScreen;
        }
        else
        {
            InputHelper.Tap_Position(ref pPosition, pIndex);
        }
    }

    private static void Collider_Update()
    {
        Int32 t, c, i;
        InputColliderTouch collider = null;
        bool haveAnyTaps = false;

        // Reset only on the first call in a frame, so a hit recorded earlier in the same frame
        // survives a repeat Process.
        if (frame != Time.frameCount) colliderWasHit = false;

        // TOUCH DOWN
        for (i = 0; i < fingersSupported; i++)
        {
            // Touch down: each newly pressed finger picks the closest collider at its screen
            // position, and a collider already down is not pressed again.
            if (Collider_Tap_Pressed(i))
            {
                Collider_Tap_Position(ref _collider_screen_position, i);

                collider = Collider_GetClosest(ref _collider_screen_position);
                Int32 index = Collider_IndexFromID(i);
                if (collider != null && !collider.down && index >= 0)
                {
                    collider.Pressed(index);
                    colliderWasHit = true;
                }
            }
        }

        // TOUCH UP
        for (i = 0; i < fingersSupported; i++)
        {
            // Touch up: the collider under the lifted finger is released only if that same finger
            // id pressed it.
            if (Collider_Tap_Released(i))
            {
                Collider_Tap_Position(ref _collider_screen_position, i);

                // released
                collider = Collider_GetClosest(ref _collider_screen_position);
                int index = Collider_IndexFromID(i);
                if (collider != null && collider.down && collider.id == index)
                {
                    collider.Released();
                    colliderWasHit = true;
                }

                // canceled
                for (c = 0; c < collidersCount; c++)
                {
                    for (t = 0; t < colliders[c].colliders.Count; t++)
                    {
                        if (colliders[c].colliders[t].down && colliders[c].colliders[t].id == index)
                        {
                            colliders[c].colliders[t].Canceled();
                            colliderWasHit = true;
                        }
                    }
                }
            }

            // Down state is gathered over all fingers during the release pass; it feeds the cancel
            // step below and colliderIsDown.
            haveAnyTaps = haveAnyTaps || Collider_Tap_Down(i);
        }

        // TOUCH CANCELED
        if (!haveAnyTaps && colliderIsDown)
        {
            for (c = 0; c < collidersCount; c++)
            {
                for (t = 0; t < colliders[c].colliders.Count; t++)
                {
                    if (colliders[c].colliders[t].down)
                    {
                        colliders[c].colliders[t].Canceled();
                        colliderWasHit = true;
                    }
                }
            }
        }

        colliderIsDown = haveAnyTaps;
    }

    public static InputColliderTouch Collider_GetClosest(ref Vector3 pScreenPosition, Int32 pFinderIndex = -1)
    {
        Int32 t, j;
        InputColliderTouch touch = null;
        // Shared across all stacks and colliders; each candidate must beat it, so the nearest hit
        // so far wins.
        float smallestDistance = float.MaxValue;
        float dist = float.MaxValue;
        Ray ray = new Ray();
        Camera camera = null;
        RaycastHit hit = new RaycastHit();
        Vector2 v2 = new Vector2();
        Vector3 v3 = new Vector3();
        Vector3 currentPosition;
        bool isOrthographic = false;

        for (j = 0; j < collidersCount; j++)
        {
            if (colliders[j].active)
            {
                // check for destroyed cameras
                if (colliders[j].camera == null)
                {
                    colliders[j].Dispose();
                    colliders.RemoveAt(j);
                    j--;
                    collidersCount = colliders.Count;
                }
                else
                {
                    // gather and cache camera related vars to spare calculations
                    camera = colliders[j].camera;
                    currentPosition = camera.transform.position;
                    isOrthographic = camera.orthographic;
                    // The ray and world point are computed once per camera and reused for each of
                    // its colliders.
                    ray = camera.ScreenPointToRay(pScreenPosition);
                    v3 = camera.ScreenToWorldPoint(pScreenPosition);

                    // loop throught the camera registered colliders
                    for (t = 0; t < colliders[j].count; t++)
                    {
                        if (colliders[j].colliders[t].active)
                        {
                            // 2d collider (orthographic)
                            if (isOrthographic && colliders[j].colliders[t].collider2D != null)
                            {
                                v2.x = v3.x;
                                v2.y = v3.y;
                                // For 2D colliders the distance is the collider's z minus the
                                // camera's z minus the near clip plane. A camera at z -10 with
                                // near 0.3 and a sprite at z 0 gives 9.7, compared in the same
                                // pool as 3D ray distances.
                                dist = colliders[j].colliders[t].collider2D.transform.position.z - currentPosition.z - camera.nearClipPlane;
                                if (smallestDistance > dist && colliders[j].colliders[t].collider2D.OverlapPoint(v2))
                                {
                                    smallestDistance = dist;
                                    touch = colliders[j].colliders[t];
                                }
                            }

                            // 3d collider
                            if (colliders[j].colliders[t].collider != null && colliders[j].colliders[t].collider.Raycast(ray, out hit, smallestDistance))
                            {
                                smallestDistance = hit.distance;
                                touch = colliders[j].colliders[t];
                            }
                        }
                    }
                }
            }

            // The search stops after the first stack, in sorted order, that produced any hit, so
            // colliders on later stacks are never compared with it.
            if (touch != null) break;
        }

        return touch;
    }

    private static void Collider_Flush(InputScope pScope)
    {
        Init();

        for (var i = 0; i < colliders.Count; i++)
        {
            // Global flushes every stack; Scene flushes only stacks whose scope is Scene.
            if (pScope == InputScope.Global || colliders[i].scope == pScope)
            {
                colliders[i].Flush();
                colliders[i] = null;
                colliders.RemoveAt(i);
                i--;
            }
        }

        collidersCount = colliders.Count;
    }

    public static void Collider_Remove(InputColliderTouch pCollider)
    {
        Init();

        for (int i = 0; i < colliders.Count; i++)
        {
            colliders[i].Remove(pCollider);
            // Any stack with no colliders after the removal is disposed and dropped, including a
            // stack that was already empty.
            if (colliders[i].colliders.Count == 0)
            {
                colliders[i].Dispose();
                colliders.RemoveAt(i);
                i--;
            }
        }

        collidersCount = colliders.Count;
    }

    public static bool Collider_Contains(InputColliderTouch pCollider)
    {
        var ret = false;
        for (int i = 0; i < colliders.Count; i++)
        {
            // True if any stack holds this collider instance.
            if (colliders[i].colliders.Contains(pCollider))
            {
                ret = true;
                break;
            }
        }
        
        return ret;
    }

    public static bool Collider_In(Camera pCamera, Vector3 pScreenPosition, Collider pCollider, Collider2D pCollider2D)
    {
        // One-off hit test of a single collider against a screen point, independent of the
        // registered stacks.
        bool ret = false;
        RaycastHit hit = new RaycastHit();
        Vector2 v2 = new Vector2();
        Ray ray = pCamera.ScreenPointToRay(pScreenPosition);
        Vector3 v3 = pCamera.ScreenToWorldPoint(pScreenPosition);

        // The 2D overlap test runs only with an orthographic camera; the unbounded 3D raycast runs
        // only when the 2D test did not already hit.
        if (pCamera.orthographic && pCollider2D != null)
        {
            v2.x = v3.x;
            v2.y = v3.y;
            ret = pCollider2D.OverlapPoint(v2);
        }

        // 3d collider
        if (pCollider != null && !ret)
        {
            ret = pCollider.Raycast(ray, out hit, float.MaxValue);
        }

        return ret;
    }

    public static void Cursors_Set(InputCursorManager pManager)
    {
        cursors = pManager;
        // Passing null switches input back to InputHelper but leaves fingersSupported at the
        // cursor count.
        useCursors = cursors != null;
        if (useCursors) fingersSupported = cursors.cursors.Length;
    }
    #endregion

    #region guestures
    static public void Guestures_Add(InputGuesture pGuesture)
    {
        Init();

        // The same gesture added twice is processed twice per frame.
        guestures.Add(pGuesture);
        guesturesCount = guestures.Count;
    }

    static public void Guestures_Remove(InputGuesture pGuesture)
    {
        Init();

        guestures.Remove(pGuesture);
        guesturesCount = guestures.Count;
    }

    static private void Guestures_Update()
    {
        // Skipped when a collider took a tap this frame. Otherwise gestures run in list order
        // until one returns true, which stops the rest.
        if (!colliderWasHit && guesturesCount > 0)
        {
            for (Int32 i = 0; i < guesturesCount; i++)
            {
                if (guestures[i].Process()) break;
            }
        }
    }
    #endregion
}
