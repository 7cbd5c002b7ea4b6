/*
 * Owns the cursor set. On Awake it caches the Camera on its own object, registers with
 * InputManager so cursors can reach that camera, and initialises every cursor. Each Update it
 * processes the active cursors while the manager itself is active, and on destroy it unregisters.
 */
using UnityEngine;

namespace CymeLio.Input
{
    public class InputCursorManager : MonoBehaviour
    {
        public InputCursor[] cursors;

        [HideInInspector]
        public Camera localCamera;

        [HideInInspector]
        public bool isActive = true;

        private Vector3 screenPosition = Vector3.zero;

        protected virtual void Awake()
        {
            // Needs a Camera on the same GameObject; cursor subclasses use it through
            // InputManager.cursors for screen and world conversion.
            localCamera = GetComponent<Camera>();
            InputManager.Cursors_Set(this);
            Init();
        }

        protected virtual void OnDestroy()
        {
            InputManager.Cursors_Set(null);
        }

        void Update()
        {
            if (isActive == true)
            {
                // Array order sets processing order, and cursors with isActive false are skipped
                // without being reset.
                for (int i = 0; i < cursors.Length; i++)
                {
                    if (cursors[i].isActive)
                    {
                        cursors[i].Process();
                    }
                }
            }
        }

        protected virtual void Init()
        {

            for (int i = 0; i < cursors.Length; i++)
            {
                cursors[i].Init();
            }

        }

    }
}
