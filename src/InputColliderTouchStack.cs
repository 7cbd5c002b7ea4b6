/*
 * Keeps the InputColliderTouch entries registered against one camera, using that camera's depth as
 * priority. Add reuses the existing entry for a collider or creates one, then attaches the press,
 * release and cancel callbacks. Find and Remove look entries up by collider or by entry, Flush and
 * Dispose tear the list down, and Compare orders stacks so higher priority comes first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputColliderTouchStack
{
    //-------------------------------------------------------------------------
    public bool active;
    public float priority;
    public Camera camera;
    public int count;
    /// <summary>
    /// count mirrors colliders.Count after each Add and Remove.
    /// </summary>
    public List<InputColliderTouch> colliders = new List<InputColliderTouch>();
    public InputManager.InputScope scope = InputManager.InputScope.Scene;
    //-------------------------------------------------------------------------

    public InputColliderTouchStack(Camera pCamera)
    {
        colliders = new List<InputColliderTouch>();
        camera = pCamera;
        // Priority is read once from camera depth; later depth changes are not reflected.
        priority = pCamera.depth;
        active = true;
    }

    //-------------------------------------------------------------------------
    public InputColliderTouch Add(Collider pCollider, Collider2D pCollider2D,
                                  InputColliderTouch.InputColliderTouchCallback pPressed,
                                  InputColliderTouch.InputColliderTouchCallback pReleased,
                                  InputColliderTouch.InputColliderTouchCallback pCanceled)
    {
        InputColliderTouch item = null;

        // A supplied Collider2D takes precedence: lookup and creation use it and pCollider is
        // ignored.
        if (pCollider2D == null)
            item = Find(pCollider);
        else
            item = Find(pCollider2D);
        if (item == null)
        {
            item = pCollider2D == null ? new InputColliderTouch(pCollider) : new InputColliderTouch(pCollider2D);
            colliders.Add(item);
            count = colliders.Count;
        }

        if (pPressed != null)
        {
            // Removing before adding means re-registering the same handler for the same collider
            // leaves it attached once, so it runs once per event.
            item.__pressed -= pPressed;
            item.__pressed += pPressed;
        }
        if (pReleased != null)
        {
            item.__released -= pReleased;
            item.__released += pReleased;
        }
        if (pCanceled != null)
        {
            item.__canceled -= pCanceled;
            item.__canceled += pCanceled;
        }
        return item;
    }
    //-------------------------------------------------------------------------
    public void Remove(InputColliderTouch oItem)
    {
        if (colliders.Contains(oItem))
            colliders.Remove(oItem);
        count = colliders.Count;
    }
    //-------------------------------------------------------------------------
    public void Remove(Collider pCollider)
    {
        InputColliderTouch colliderTouch = Find(pCollider);

        if (colliderTouch != null)
            colliders.Remove(colliderTouch);
        count = colliders.Count;
    }
    //-------------------------------------------------------------------------
    public InputColliderTouch Find(Collider pCollider)
    {
        return colliders.Find(oFind => oFind.collider == pCollider);
    }
    //-------------------------------------------------------------------------
    public InputColliderTouch Find(Collider2D pCollider)
    {
        return colliders.Find(oFind => oFind.collider2D == pCollider);
    }

    //-------------------------------------------------------------------------
    public void Flush()
    {
        for (int i = 0; i < colliders.Count; i++)
        {
            colliders[i].Dispose();
            // Each entry is disposed and its slot cleared before the list itself is emptied.
            colliders[i] = null;
        }
        colliders.Clear();
    }
    //-------------------------------------------------------------------------
    public void Dispose()
    {
        Flush();
        // disposeables
        camera = null;
        // After Dispose the list is null, so later Add, Find or Remove calls throw.
        colliders = null;
    }

    //-------------------------------------------------------------------------
    public static int Compare(InputColliderTouchStack pA, InputColliderTouchStack pB)
    {
        // Higher priority returns -1, so List.Sort with this comparer puts the deepest camera
        // first: depths 0 and 2 sort as 2, 0.
        if (pA.priority > pB.priority)
            return -1;
        if (pA.priority < pB.priority)
            return 1;
        return 0;
    }


}
