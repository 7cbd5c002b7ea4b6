/*
 * A registry of named events, each made on first use by RegisterEvent or AddListener. Call, Get
 * and RemoveListener do nothing for a name that is not registered. Flush drops every event of one
 * scope, and new events default to Scene scope.
 */
using System.Collections.Generic;

public static class EventManager
{
	public enum EventScope
	{
		Global,
		Scene
	}

	public delegate void EventDelegate(object pData);

	private static Dictionary<string, EventObject> events = new Dictionary<string, EventObject>();

	public static EventObject RegisterEvent(string pName)
	{
		EventObject rEvent;
		// A name that is already registered returns its existing object, so all listeners of one
		// name share it.
		if (!events.TryGetValue(pName, out rEvent))
		{
			rEvent = new EventObject();
			events.Add(pName, rEvent);
		}
		return rEvent;
	}

	public static EventObject Get(string pName)
	{
		EventObject rEvent;
		events.TryGetValue(pName, out rEvent);
		return rEvent;
	}

	public static void AddListener(string pName, EventDelegate pListener)
	{
		RegisterEvent(pName).AddListener(pListener);
	}

	public static void RemoveListener(string pName, EventDelegate pListener)
	{
		EventObject oEvent = Get(pName);
		if (oEvent != null) oEvent.RemoveListener(pListener);
	}

	public static void Call(string pName, object pData = null)
	{
		EventObject oEvent = Get(pName);
		if (oEvent != null) oEvent.Call(pData);
	}

	public static void Remove(string pName)
	{
		events.Remove(pName);
	}

	public static void Flush(EventScope pScope)
	{
		// The names are collected first, since a dictionary cannot have keys removed while it is
		// being enumerated.
		List<string> oNames = new List<string>();
		foreach (KeyValuePair<string, EventObject> oItem in events)
		{
			if (oItem.Value.scope == pScope) oNames.Add(oItem.Key);
		}
		for (int i = 0; i < oNames.Count; i++) events.Remove(oNames[i]);
	}
}
