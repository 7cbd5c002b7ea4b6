/*
 * Base cursor component whose subclasses fill positionScreen, position and the pressed, released
 * and down flags each frame and then call Process. Process moves the transform to the world
 * position and switches the state on a press or release. Each state change is pushed to the
 * Animator as the integer parameter "State" (Up 0, Down 1). Init must run before Set or Process,
 * because it caches the Animator and transform they use. The protected wrap and clamp helpers keep
 * the screen position on screen for subclasses that pick an overflow mode.
 */
using UnityEngine;

namespace CymeLio.Input
{
    public class InputCursor : MonoBehaviour
    {
        public enum State
        {
            Up = 0,
            Down = 1
        }

		public enum Overflow
		{
			None,
			Clamp,
			Wrap
		}

        [HideInInspector]
        public Vector3 positionScreen = Vector3.zero;
        [HideInInspector]
        public Vector3 position = Vector3.zero;

        [HideInInspector]
        public State state;
        [HideInInspector]
        public Transform _transform;

        [HideInInspector]
        public bool isActive;
        [HideInInspector]
        public bool pressed;
        [HideInInspector]
        public bool released;
        [HideInInspector]
        public bool down;

        private Rect bounds;

        protected Animator _animator;

        public virtual void Init()
        {
            // Requires an Animator on the same GameObject, since Render calls it on every Set.
            _animator = GetComponent<Animator>();
            _transform = transform;
            bounds = new Rect();
            isActive = true;
            Set(State.Up);
        }

        public virtual void Set(State pState)
        {
            state = pState;
            Render();
        }

        protected virtual void Render()
        {
            _animator.SetInteger("State",(int)state);
        }

        public virtual void Process()
        {
			_transform.position = position;

            // Press is applied before release, so if both flags are set in one frame the cursor
            // ends in Up.
            if (pressed)
            {
                Set(State.Down);
            }

            if (released)
            {
                Set(State.Up);
            }
        }

        protected void WrapScreen()
        {
			// A negative x gets one screen width added; a larger x wraps by modulo, e.g. with
			// width 1920, x of -10 becomes 1910 and x of 2000 becomes 80.
			positionScreen.x = (positionScreen.x < 0) ? positionScreen.x+Screen.width : positionScreen.x % (float)Screen.width;
			positionScreen.y = (positionScreen.y < 0) ? positionScreen.y+Screen.height : positionScreen.y % (float)Screen.height;
        }

        protected void ClampScreen()
        {
			// The range is inclusive, so x may equal Screen.width exactly.
			positionScreen.x = Mathf.Clamp(positionScreen.x,0,Screen.width);
			positionScreen.y = Mathf.Clamp(positionScreen.y,0,Screen.height);
        }

    }
}
