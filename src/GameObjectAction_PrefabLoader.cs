/*
 * Keeps at most one instance of a chosen prefab under a container and swaps it on direct calls or
 * on string-named events. Awake registers listeners for any non-empty event names, and OnDestroy
 * destroys the current instance before unregistering them. Load always destroys the previous
 * instance first, then clones the prefab whose name matches and places it at the container's
 * origin.
 */
using System;
using UnityEngine;

public class GameObjectAction_PrefabLoader : MonoBehaviour
{
	#region Public Variables
	public GameObject[]	prefabs;
	public Transform	container;
	public string		eventLoad;
	public string		eventUnload;
	#endregion

	#region Private Variables
	private GameObject prefab;
	#endregion
	
	#region Monobehaviours
	public virtual void Awake ()
	{
		Events_Set();
	}
	
	public virtual void OnDestroy ()
	{
		Unload();
		Events_Clear();
	}
	#endregion	
	
	#region Public Functionality
	public GameObject Load (string pName)
	{
		Unload();
		
		// The clone is parented to the container, and its local position is then zeroed so it sits
		// at the container's origin.
		prefab = Instantiate(Find(pName));
		prefab.transform.parent = container;
		prefab.transform.localPosition = Vector3.zero;
		
		return prefab;
	}
	
	public void Unload ()
	{
		if (prefab != null)
		{
			Destroy(prefab);
			prefab = null;
		}
	}
	
	/// <summary>
	/// Matching ignores case, so "Door" finds a prefab named "door"; the first match wins, and null
	/// is returned when nothing matches.
	/// </summary>
	public GameObject Find (string pName)
	{
		int i;
		GameObject go = null;
		
		for (i = 0; i < prefabs.Length; i++)
		{
			if (prefabs[i].name.ToLower() == pName.ToLower())
			{
				go = prefabs[i];
				break;
			}
		}
		
		return go;
	}
	#endregion
	
	#region New Functionality
	private void Events_Set ()
	{
		// An empty name means no listener is added, and Events_Clear repeats the same checks so
		// that removals mirror additions.
		if (eventLoad.Length > 0)
		{
			EventManager.AddListener(eventLoad, Event_Load);
		}
		
		if (eventUnload.Length > 0)
		{
			EventManager.AddListener(eventUnload, Event_Unload);
		}
	}
	
	private void Events_Clear ()
	{
		if (eventLoad.Length > 0)
		{
			EventManager.RemoveListener(eventLoad, Event_Load);
		}
		
		if (eventUnload.Length > 0)
		{
			EventManager.RemoveListener(eventUnload, Event_Unload);
		}
	}
	#endregion
	
	#region Event Handlers	
	private void Event_Load (object pPrefabName)
	{
		// The event payload must be a string, or this cast throws InvalidCastException.
		string prefabName = (string)pPrefabName;
		
		Load(prefabName);
	}
	
	private void Event_Unload (object pData)
	{
		Unload();
	}		
	#endregion
}
