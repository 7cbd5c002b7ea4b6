/*
 * Keeps a stack of open Dialog instances, in which the last list entry is the top and active one.
 * Opening by uid looks up a prefab from source, which a matching resources entry can replace, then
 * instantiates it under this object, pushes it and calls Set. Set activates it, restacks z depths,
 * repositions the blocker and overlay and updates scene pause. Close asks a dialog to close, and
 * the dialog reports back through OnClosed, which removes it and recomputes the same things.
 * EventManager events and a single pending Resources.LoadAsync, polled from Global's update, also
 * open dialogs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CymeLio.Dialogs
{
	public class DialogManager : MonoBehaviour
	{
		[Serializable]
		public class DialogItem
		{
			public Dialog prefab;
		}

		/// <summary>
		/// The z gap between stacked dialogs; the blocker and overlay sit half of this gap away
		/// from the dialog they follow.
		/// </summary>
		private const float DEPTH_PADDING = 5f;

		[SerializeField]
		public List<DialogItem> source;
		public List<DialogResource> resources;
		
		public Camera camera;
		public int layer					= -1;

		public bool global;
		public bool ignorePause;

		public string eventNameOpen;
		public string eventNameClose;
		
		/// <summary>
		/// Stacking order: index 0 is the bottom and the last entry is the top and active dialog.
		/// </summary>
		protected List<Dialog> dialogs		= new List<Dialog>();
		protected DialogOverlay overlay;
		protected DialogBlocker blocker;

		/// <summary>
		/// Maps prefab uid to prefab, built from source by Init.
		/// </summary>
		private Dictionary<string, Dialog> references;

		private Dialog _active;
		public Dialog active
		{
			get
			{
				return _active;
			}
			// Deactivate and Activate run only when the value changes, so assigning the current
			// dialog again plays nothing.
			set
			{
				if(_active != null && _active != value)
				{
					_active.Deactivate();
				}

				if(value != null && _active != value)
				{
					value.Activate();
				}
				
				_active = value;
			}
		}

		protected virtual void Awake()
		{
			Init();
		}

		protected virtual void Start()
		{
			Events_Set();

			Overlay_Init();
			Blocker_Init();
		}
		
		protected virtual void OnDestroy()
		{
			if(Global.instance != null)
			{
				Global.instance.__update -= Event_Async_Loading;
			}

			if(dialogs != null)
			{
				dialogs.Clear();
				dialogs = null;
			}

			if(references != null)
			{
				references.Clear();
				references = null;
			}
			
			Events_Clear();
		}

		private void Init()
		{
			references = new Dictionary<string, Dialog>();
			for(int i = 0; i < source.Count; i++)
			{
				if(source[i] != null && source[i].prefab != null)
				{
					// Dictionary.Add throws on a duplicate key, so two prefabs with the same uid
					// stop Init.
					references.Add(source[i].prefab.uid, source[i].prefab);
				}
				else
				{
					Debug.LogWarning("DialogManager : Error : Item in slot " + i + " is not valid!");
				}
			}

			if(layer >= 0)
			{
				// Limits the camera to this single layer; for example, layer 8 gives the mask 256.
				camera.cullingMask = 1 << layer;
				gameObject.layer = layer;
			}
		}

		private Dialog GetSourceFromName(string pName)
		{
			if(references == null)
			{
				Init();
			}

			// A null name returns null instead of reaching ContainsKey, which throws on a null
			// key.
			if(pName != null && references.ContainsKey(pName))
			{
				return references[pName];
			}
			
			return null;
		}

		public Dialog GetActiveFromName(string pName)
		{
			int i;
			
			Dialog result = null;
			
			if(pName != null)
			{
				for(i = 0; i < dialogs.Count; i++)
				{
					// Scans from the bottom, so with duplicate uids the lowest matching dialog is
					// returned.
					if(dialogs[i].uid == pName)
					{
						result = dialogs[i];
						break;
					}
				}
			}
			
			return result;
		}

		private void Set(Dialog pDialog)
		{
			// Assumes the list is not empty; Open adds the dialog before calling this. The dialog
			// is moved to the top if it is not there already.
			if(dialogs[dialogs.Count - 1] != pDialog)
			{
				dialogs.Remove(pDialog);
				dialogs.Add(pDialog);
			}
			
			this.active = pDialog;
			
			if(this.layer >= 0)
			{
				UnityHelper.SetLayerRecursively(pDialog.gameObject, this.layer);
			}
			
			// Gives the dialog its manager before Open calls result.Open, since Opened and Closed
			// call back into the manager.
			pDialog.Init(this);
			
			Arrange();
			Blocker_Refresh();
			Overlay_Refresh();
			RefreshPause();
		}

		/// <summary>
		/// Walks bottom to top, moving each dialog further negative. For depths (from 1, distance
		/// 10) and (from 2, distance 10), the first gets z -6 and the second -16-5-2 = -23.
		/// </summary>
		protected virtual void Arrange()
		{
			int i;
			
			float depth = 0;
			for(i = 0; i < dialogs.Count; i++)
			{
				depth -= DEPTH_PADDING;
				depth -= dialogs[i].depth.from;

				Vector3 position = dialogs[i].transform.localPosition;
				position.z = depth;
				dialogs[i].transform.localPosition = position;

				depth -= dialogs[i].depth.distance;
			}
		}
		
		private void RefreshPause()
		{
			if(ignorePause) return;
			int i;

			bool somePaused = false;
			// Any dialog with pause set pauses the scene; Pause and Resume run only when the state
			// actually has to change.
			for(i = dialogs.Count - 1; i >= 0; i--)
			{
				if(dialogs[i].pause == true)
				{
					somePaused = true;
					break;
				}
			}
			
			if( Global.scene )
			{
				if(somePaused && !Global.scene.paused)
				{
					Global.scene.Pause();
				}
				else if(!somePaused && Global.scene.paused)
				{
					Global.scene.Resume();
				}
			}
		}

		public Dialog Open(string pDialogName)
		{
			Dialog source = null;
			DialogResource resource = null; 
			Dialog dialog = null;
			bool resourceAsset = false;

			//Set Prefab
			source = GetSourceFromName(pDialogName);
			// An unknown uid returns null. A resources entry whose name equals the uid swaps in
			// the prefab loaded from its path, and it is checked only when the uid exists in
			// source.
			if(source != null)
			{
				resource = this.resources.Find (delegate (DialogResource oFind) 
				{ 
					return oFind.name == pDialogName; 
				} );
				
				if(resource != null)
				{
					source = Resources.Load<GameObject>(resource.path).GetComponent<Dialog>();
					resourceAsset = true;
				}
			}
			
			if(source != null)
			{
				dialog = Open(source.gameObject, resourceAsset);
			}

			return dialog;
		}

		public Dialog Open(GameObject pDialogSource, bool pFromResources = false)
		{
			Dialog result = null;
			if(pDialogSource != null)
			{
				result = UnityEngine.Object.Instantiate(pDialogSource).GetComponent<Dialog>();
				result.transform.parent = transform;
				if(!dialogs.Contains(result))
					dialogs.Add(result);

				// Tells the instance to unload unused assets when it is destroyed.
				result.resourceAsset = pFromResources;

				Set(result);
				result.Open();
			}
			
			return result;
		}

		public void Close()
		{
			if(dialogs.Count > 0)
			{
				Close(dialogs[dialogs.Count - 1]);
			}
		}

		public void Close(string pDialogName)
		{
			Dialog result = GetActiveFromName(pDialogName);
			if(result != null)
			{
				Close(result);
			}
		}

		public void Close(Dialog pDialog)
		{
			// The dialog stays in the stack while its close plays; OnClosed removes it later.
			if(dialogs.Contains(pDialog))
				pDialog.Close();
		}

		internal void OnOpened(Dialog pDialog)
		{

		}

		internal void OnClosed(Dialog pDialog)
		{
			dialogs.Remove(pDialog);
			
			// The next dialog down becomes active, or null when the stack is empty.
			this.active = dialogs.Count > 0 ? dialogs[dialogs.Count - 1] : null;
			
			Arrange();
			Blocker_Refresh();
			Overlay_Refresh();
			RefreshPause();
		}

		protected bool asyncBlocker;
		protected bool asyncOverlay;

		protected ResourceRequest asyncRequest;
		private Action<Dialog> __asyncLoaded;
		/// <summary>
		/// Only one load can run: it returns false while a request is pending. The async flags make
		/// the blocker and overlay cover the top dialog while loading. The callback receives null
		/// when the asset is not a GameObject, because Open(null) returns null.
		/// </summary>
		public bool OpenAsync(string pPath, bool pBlocker, bool pOverlay, Action<Dialog> pCallback)
		{
			bool result = false;
			if(asyncRequest == null)
			{
				this.__asyncLoaded = pCallback;
				this.asyncBlocker = pBlocker;
				this.asyncOverlay = pOverlay;
				
				Blocker_Refresh();
				Overlay_Refresh();
				asyncRequest = Resources.LoadAsync(pPath);
				Global.instance.__update += Event_Async_Loading;
				
				result = true;
			}
			
			return result;
		}

		private void Blocker_Init()
		{
			blocker = GetComponentInChildren<DialogBlocker>();
			if(blocker != null)
			{
				blocker.Init(this);
				if(this.layer >= 0)
				{
					UnityHelper.SetLayerRecursively(blocker.gameObject, this.layer);
				}
			}
			else
			{
				Debug.Log("No blocker found");
			}
			
			Blocker_Hide();
		}

		protected virtual void Blocker_Show()
		{
			if(blocker != null)
			{
				blocker.Show();
			}
		}
		
		protected virtual void Blocker_Hide()
		{
			if(blocker != null)
			{
				blocker.Hide();
			}
		}
		
		public virtual void Blocker_Refresh()
		{
			Blocker_Hide();
			
			int i;
			Vector3 position;
			if(asyncBlocker)
			{
				// Sits on the near side of the current top: a top at z -23 with depth.to 3 gives
				// -23 + 3 - 2.5 = -22.5.
				float z = dialogs.Count <= 0 ? 0 : dialogs[dialogs.Count - 1].transform.localPosition.z + dialogs[dialogs.Count - 1].depth.to - DEPTH_PADDING/2;
				Blocker_Show();
				if(blocker == null) return;
				position = blocker.transform.localPosition;
				position.z = z;
				blocker.transform.localPosition = position;	
			}
			else
			{
				// Starts from the top and uses the first dialog that wants a blocker; a dialog at
				// -23 with from 2 puts it at -18.5. If no dialog wants one, it stays hidden from
				// the call above.
				for(i = dialogs.Count - 1; i >= 0; i--)
				{
					if(dialogs[i].blocker)
					{
						Blocker_Show();
						if(blocker == null) return;
						position = blocker.transform.localPosition;
						position.z = dialogs[i].transform.localPosition.z + dialogs[i].depth.from + DEPTH_PADDING/2;
						blocker.transform.localPosition = position;	
						break;
					}
				}
			}
		}
		
		private void Overlay_Init()
		{			
			overlay = GetComponentInChildren<DialogOverlay>();
			if(overlay != null)
			{
				overlay.Init(this);
				if(this.layer >= 0)
				{
					UnityHelper.SetLayerRecursively(overlay.gameObject, this.layer);
				}
			}
			
			Overlay_Hide();
		}
		
		public void Overlay_Open()
		{
			if(overlay != null)
			{
				overlay.Open();
			}
		}
		
		public void Overlay_Close()
		{
			if(overlay != null)
			{
				overlay.Close();
			}
		}

		private void Overlay_Hide()
		{
			if(overlay != null)
			{
				overlay.Hide();
				// Forces Closed without playing anything, so the first refresh that finds an
				// overlay dialog opens it.
				overlay.state = VisualState.Closed;
			}
		}
		
		private void Overlay_Refresh() 
		{ 
			Overlay_Refresh(null);
		}

		private void Overlay_Refresh(Dialog pException)
		{
			int i;
			bool found = false;
			if(overlay != null)
			{
				if(asyncOverlay)
				{
					float z = dialogs.Count <= 0 ? 0 : dialogs[dialogs.Count - 1].transform.localPosition.z + dialogs[dialogs.Count - 1].depth.to - DEPTH_PADDING/2;
					
					found = true;
					Vector3 position = overlay.transform.localPosition;
					position.z = z;
					overlay.transform.localPosition = position;
				}
				else 
				{
					for(i = dialogs.Count - 1; i >= 0; i--)
					{
						if(pException != dialogs[i] && dialogs[i].overlay)
						{
							found = true;
							Vector3 position = overlay.transform.localPosition;
							position.z = dialogs[i].transform.localPosition.z + dialogs[i].depth.from + DEPTH_PADDING/2;
							overlay.transform.localPosition = position;
							break;		
						}
					}
				}

				if(found)
				{
					// Opens only from Closed or Closing and closes only from Open or Opening, so
					// repeated refreshes do not restart a transition.
					if(overlay.state == VisualState.Closed || overlay.state == VisualState.Closing)
					{
						Overlay_Open();
					}
				}
				
				if(!found)
				{
					if(overlay.state == VisualState.Open || overlay.state == VisualState.Opening)
					{
						Overlay_Close();
					}
				}
			}
		}

		private void Events_Set()
		{
			// With global set, the events are registered in the global scope before listeners are
			// added.
			if(global)
			{
				if(eventNameOpen.Length > 0)
				{
					EventManager.RegisterEvent(eventNameOpen).scope = EventManager.EventScope.Global;
				}
				if(eventNameClose.Length > 0)
				{
					EventManager.RegisterEvent(eventNameClose).scope = EventManager.EventScope.Global;
				}
			}
			
			if(eventNameOpen.Length > 0)
			{
				EventManager.AddListener(eventNameOpen, Event_Open);
			}
			if(eventNameClose.Length > 0)
			{
				EventManager.AddListener(eventNameClose, Event_Close);
			}
		}
		
		private void Events_Clear()
		{			
			if(eventNameOpen.Length > 0)
			{
				EventManager.RemoveListener(eventNameOpen, Event_Open);
			}
			if(eventNameClose.Length > 0)
			{
				EventManager.RemoveListener(eventNameClose, Event_Close);
			}
		}

		private void Event_Open(object pData)
		{
			string name = pData as string;
			this.Open(name);
		}

		/// <summary>
		/// A Dialog payload closes that instance, a string closes the lowest dialog with that uid,
		/// and anything else closes the top one.
		/// </summary>
		private void Event_Close(object pData)
		{
			string name = pData as string;
			Dialog item = pData as Dialog;

			if(item != null)
			{
				this.Close(item);
			}
			else if(name != null)
			{
				this.Close(name);
			}
			else
			{
				this.Close();
			}
		}

		private void Event_Async_Loading()
		{
			if(asyncRequest != null && asyncRequest.isDone)
			{
				Global.instance.__update -= Event_Async_Loading;
				// The flags are cleared before Open, so the refreshes in Set place the blocker and
				// overlay by the dialogs again.
				this.asyncBlocker = false;
				this.asyncOverlay = false;
				Dialog dialog = this.Open(asyncRequest.asset as GameObject, true);
				
				// Cleared, like the callback, before the callback runs, so the callback can start
				// another OpenAsync.
				asyncRequest = null;
				
				if(this.__asyncLoaded != null)
				{
					Action<Dialog> callback = this.__asyncLoaded;
					__asyncLoaded = null;
					callback(dialog);
				}
			}
			else if(asyncRequest == null)
			{
				Global.instance.__update -= Event_Async_Loading;
			}
		}
	}
}
