/*
 * Trackpad-driven cursor that, while a touch is held, moves its screen position by how far the
 * touch moved since the last frame. It then applies the chosen overflow mode, converts the result
 * to world space through the manager's camera, reads the trackpad button and runs the base
 * processing.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace CymeLio.Input
{
    public class InputCursorAppleTV : InputCursor
    {
        const KeyCode APPLETV_TRACKPAD_BUTTON = KeyCode.JoystickButton14;

        public InputCursor.Overflow overflow;

		private Vector3 positionScreenDown = Vector3.zero;
		private Vector3 positionScreenDownPrevious = Vector3.zero;


        public override void Process()
        {
            // A new tap records its start point, so the first drag delta is measured from where
            // the finger landed rather than from an old touch.
            if (InputHelper.Tap_Pressed())
            {
                InputHelper.Tap_Position(ref positionScreenDown);
            }

            // With no touch held nothing is updated, so position, flags and state keep last
            // frame's values.
            if (InputHelper.Tap_Down(0))
            {
                positionScreenDownPrevious = positionScreenDown;
				InputHelper.Tap_Position(ref positionScreenDown);

                // Relative movement: if the touch was at x 100 last frame and is at 130 now, the
                // cursor moves 30 pixels right.
                positionScreen.x += positionScreenDown.x - positionScreenDownPrevious.x;
                positionScreen.y += positionScreenDown.y - positionScreenDownPrevious.y;

                if (overflow == Overflow.Clamp) ClampScreen();
                else if (overflow == Overflow.Wrap) WrapScreen();

				position = InputManager.cursors.localCamera.ScreenToWorldPoint(positionScreen);

                pressed = UnityEngine.Input.GetKeyDown(APPLETV_TRACKPAD_BUTTON);
                released = UnityEngine.Input.GetKeyUp(APPLETV_TRACKPAD_BUTTON);
                down = UnityEngine.Input.GetKey(APPLETV_TRACKPAD_BUTTON);

				base.Process();
            }
        }



    }
}
