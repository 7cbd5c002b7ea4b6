/*
 * Delayed one-shot action: it counts either seconds or Update calls and runs the action once when
 * the count reaches the total.
 */
using System;
using UnityEngine;

public class OOPItem
{
    private Boolean useTicks;
    private Single time, total;
    private System.Action __action;
    public Boolean disposable;

    public OOPItem(Single pTimeOrTicks, System.Action pAction, Boolean pUseTicks)
    {
        time = 0;
        total = pTimeOrTicks;
        useTicks = pUseTicks;

        __action = pAction;
        disposable = false;
    }

    public void Update()
    {
        if (!disposable)
        {
            // In tick mode a total of 3 fires on the third Update; a total of 0 fires on the
            // first.
            time += useTicks ? 1 : Time.deltaTime;

            if (time >= total)
            {
                __action();
                disposable = true;
            }
        }
    }

    public void Dispose()
    {
        __action = null;
    }
}
