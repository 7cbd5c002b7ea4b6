/*
 * Cursor driven by two input axes, moving at speed world units per second; its world position is
 * converted to screen space, and one key supplies the press flags before base processing.
 */
using UnityEngine;

namespace CymeLio.Input
{
    public class InputCursorAxis : InputCursor
    {
        public string axisNameX = "Horizontal";
        public string axisNameY = "Vertical";
        public KeyCode keyCode = KeyCode.Joystick1Button14;

        public float speed = 300;

        public override void Process()
        {
            // For example, full axis input at speed 300 with a 0.02 s frame moves 6 units; no
            // bounds are applied here, so the cursor can leave the screen.
            position.x += UnityEngine.Input.GetAxis(axisNameX)*speed*Time.deltaTime;
            position.y += UnityEngine.Input.GetAxis(axisNameY) * speed * Time.deltaTime;

            positionScreen = position;
			positionScreen.z -= InputManager.cursors.localCamera.transform.position.z;
			positionScreen = InputManager.cursors.localCamera.WorldToScreenPoint(positionScreen);

            pressed = UnityEngine.Input.GetKeyDown(keyCode);
            released = UnityEngine.Input.GetKeyUp(keyCode);
			down = UnityEngine.Input.GetKey (keyCode);

            base.Process();
        }

    }
}
