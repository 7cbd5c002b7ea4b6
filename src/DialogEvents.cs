/*
 * Serializable event data for a dialog's open, opened, close and closed stages.
 */
using UnityEngine;

[System.Serializable]
public class DialogEvents {
	public EventObjectData open;
	public EventObjectData opened;
	public EventObjectData close;
	public EventObjectData closed;
}
