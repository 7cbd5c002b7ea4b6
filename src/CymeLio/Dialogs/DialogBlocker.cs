/*
 * Provides an input-catching surface that the manager places behind the topmost blocking dialog.
 * Show activates the object and registers its collider with InputManager, with all three touch
 * callbacks routed to a handler that does nothing. Hide and OnDestroy unregister that collider.
 */
using UnityEngine;

namespace CymeLio.Dialogs
{
	public class DialogBlocker : MonoBehaviour
	{
		private DialogManager manager;
		protected InputColliderTouch touch;

		protected virtual void OnDestroy()
		{
			if(touch != null)
			{
				InputManager.Collider_Remove(touch);
				touch = null;
			}
		}

		public virtual void Init(DialogManager pManager)
		{
			this.manager = pManager;
		}
		
		public virtual void Show()
		{
			gameObject.SetActive(true);
			
			// The 3D collider is passed only when there is no Collider2D, so both are never passed
			// together.
			touch = InputManager.Collider_Add(
				GetComponent<Collider2D>() == null ? GetComponent<Collider>() : null,		
				GetComponent<Collider2D>(),
				manager.camera,
				new InputColliderTouch.InputColliderTouchCallback(Input_Touch),
				new InputColliderTouch.InputColliderTouchCallback(Input_Touch), 
				new InputColliderTouch.InputColliderTouchCallback(Input_Touch));	
		}
		
		public virtual void Hide()
		{
			if(touch != null)
			{
				InputManager.Collider_Remove(touch);
				touch = null;
			}

			gameObject.SetActive(false);
		}
		
		private void Input_Touch()
		{
			
		}
	}
}
