/*
 * Serializable animation names for dialog open, close, activate and deactivate, each defaulting to
 * its constant.
 */
using UnityEngine;

[System.Serializable]
public class DialogAnimations {
	const string OPEN = "In";
	const string CLOSE = "Out";
	const string ACTIVATE = "Activate";
	const string DEACTIVATE = "Deactivate";

	public string open = OPEN;
	public string close = CLOSE;
	public string activate = ACTIVATE;
	public string deactivate = DEACTIVATE;
}
