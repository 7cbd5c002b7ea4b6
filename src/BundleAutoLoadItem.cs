/*
 * Serializable pair of a name and a container Transform.
 */
using UnityEngine;

[System.Serializable]
public class BundleAutoLoadItem {
	public string name;
	public Transform container;
}
