/*
 * Extends Tweener so that, after the base start and completion handling, it calls eventStart and
 * eventComplete respectively.
 */
using UnityEngine;

public class TweenerEvented : Tweener
{
    public EventObjectData eventStart;

    public EventObjectData eventComplete;

    protected override void Event_Started()
    {
        base.Event_Started();

        eventStart.Call();
    }

    protected override void Event_Completed()
    {
        base.Event_Completed();

        eventComplete.Call();
    }
}
