/*
 * Extends the touch button so that each press, release and cancel first runs the base button
 * behaviour and then calls its matching event. Any of the three events can be left unset and is
 * then skipped.
 */
using UnityEngine;

///
/// Invokes an event from a button
///

public class InputColliderTouchEventedButton : InputColliderTouchButton {

    public EventObjectData eventPressed;
    public EventObjectData eventReleased;
    public EventObjectData eventCanceled;

    public override void Input_Pressed () {
        base.Input_Pressed();

        if (eventPressed != null) {
            eventPressed.Call();
        }
    }

    public override void Input_Released () {
        base.Input_Released();

        if (eventReleased != null) {
            eventReleased.Call();
        }
    }

    public override void Input_Canceled () {
        base.Input_Canceled();

        if (eventCanceled != null) {
            eventCanceled.Call();
        }
    }
}
