/*
 * Serializable pair of a dialog name and its path.
 */
using UnityEngine;

[System.Serializable]
public class DialogResource {
	public string name;
	public string path;
}
