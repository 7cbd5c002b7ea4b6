/*
 * Static list of delayed OOPItem actions. Update advances every item, then removes and disposes
 * the ones that fired in a second pass. Flush disposes and clears them all.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class OOPManager
{
    private static List<OOPItem> stack = new List<OOPItem>();
    private static Int32 count = 0;

    public static void Init()
    {
        
    }

    public static void Update()
    {
        var i = 0;
        
        // The loop re-reads count, which Add updates, so an item queued from inside an action is
        // advanced in the same pass.
        for(; i < count; i++)
        {
            stack[i].Update();
        }

        i = 0;
        for (; i < count; i++)
        {
            if (stack[i].disposable)
            {
                // Stepping i back keeps the item that shifted into slot i from being skipped.
                Remove(stack[i]);
                i--;
            }
        }
    }

    public static void Flush()
    {
        for (var i = 0; i < count; i++)
        {
            stack[i].Dispose();
            stack[i] = null;
        }

        stack.Clear();
        count = stack.Count;
    }

    public static OOPItem Add(Single pTime, System.Action pAction)
    {
        return Add(pTime, pAction, false);
    }

    public static OOPItem Add(Single pTime, System.Action pAction, Boolean pUseTicks)
    {
        OOPItem ret = new OOPItem(pTime, pAction, pUseTicks);
        stack.Add(ret);
        count = stack.Count;

        return ret;
    }

    public static void Remove(OOPItem oItem)
    {
        oItem.Dispose();
        stack.Remove(oItem);
        count = stack.Count;
    }
}
