/*
 * Controls a backdrop behind dialogs as a four-state VisualState machine. Open and Close ignore
 * calls that would repeat the current direction. They delegate to Open_Action and Close_Action,
 * which return true when a subclass will call OnOpened or OnClosed later; the base versions return
 * false, so the transition completes at once. OnClosed hides the object.
 */
using UnityEngine;

namespace CymeLio.Dialogs
{
	public class DialogOverlay : MonoBehaviour
	{
		public	bool		destroyImmediate	= true;
		public 	bool 		ignoreTimeScale;
		
		private DialogManager manager;
		
		[HideInInspector] public VisualState state;
		
		protected virtual void Awake()
		{
			state = VisualState.Closed;
		}
		
		protected virtual void Start()
		{
			Events_Set();
		}
		
		protected virtual void OnDestroy()
		{
			Events_Clear();
		}
		
		public virtual void Init(DialogManager pManager)
		{
			this.manager = pManager;
		}
		
		public virtual void Open()
		{
			if(state != VisualState.Opening && state != VisualState.Open)
			{
				state = VisualState.Opening;
				Show();
				
				if(Open_Action() == false)
				{
					this.OnOpened();
				}
			}
		}

		protected virtual bool Open_Action()
		{
			return false;
		}
		
		public virtual void Close()
		{
			if(state != VisualState.Closed && state != VisualState.Closing)
			{
				state = VisualState.Closing;
				if(Close_Action() == false)
				{
					this.OnClosed();
				}
			}
		}
		
		protected virtual bool Close_Action()
		{
			return false;
		}
		
		public virtual void Show()
		{
			gameObject.SetActive(true);
		}
		
		public virtual void Hide()
		{
			if(destroyImmediate)
			{
				gameObject.SetActive(false);
			}
			else
			{
				Global.instance.Wait(0.1f, delegate 
				{ 
					// Checks the state again, so an overlay reopened within the 0.1 s wait is not
					// hidden.
					if(state == VisualState.Closed) gameObject.SetActive(false);
				}, true).scope = (manager.global ? Global.Scope.Global : Global.Scope.Scene);
				
			}
		}
		
		public virtual void OnOpened()
		{
			this.state = VisualState.Open;
		}
		
		public virtual void OnClosed()
		{
			this.state = VisualState.Closed;
			Hide();
		}
		
		protected virtual void Events_Set()
		{
		}
		
		protected virtual void Events_Clear()
		{
		}	
	}
}	
