using System.Collections.Generic;

public class EventObject
{
	public EventManager.EventScope scope = EventManager.EventScope.Scene;

	private List<EventManager.EventDelegate> listeners = new List<EventManager.EventDelegate>();

	public void AddListener(EventManager.EventDelegate pListener)
	{
		listeners.Add(pListener);
	}

	public void RemoveListener(EventManager.EventDelegate pListener)
	{
		listeners.Remove(pListener);
	}

	public void Call(object pData = null)
	{
		// A copy, so listeners may add or remove listeners while called; removed ones are skipped.
		EventManager.EventDelegate[] oListeners = listeners.ToArray();
		for (int i = 0; i < oListeners.Length; i++)
		{
			if (listeners.Contains(oListeners[i])) oListeners[i](pData);
		}
	}
}
