using System.Collections.Generic;
using UnityEngine;

// A thing that fills a cell of the level grid; volume holds its extra cells as local offsets.
public class GridObject : MonoBehaviour
{
	public bool active = true;
	public bool ground;
	public bool dynamic;
	[HideInInspector] public Transform _transform;
	[HideInInspector] public List<Vector3> volume = new List<Vector3>();

	private void Awake()
	{
		_transform = transform;
	}

	public void Volume_Add(Vector3 pLocalOffset)
	{
		volume.Add(pLocalOffset);
	}

	public void Volume_Reset()
	{
		volume.Clear();
	}
}
