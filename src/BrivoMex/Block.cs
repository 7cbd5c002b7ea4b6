/*
 * Base for level blocks. Awake caches the required GridObject, and Start adds the block to the
 * shared level's block list.
 */
using UnityEngine;

namespace BrivoMex
{
	[RequireComponent(typeof(GridObject))]
	[RequireComponent(typeof(Snappable))]
	public class Block : MonoBehaviour
	{
		public GameObject asset;

		[HideInInspector]
		public GridObject grid;

		public virtual void Awake()
		{
			this.grid = GetComponent<GridObject>();
		}

		public virtual void Start()
		{
			PlayGlobal.level.blocks.Add(this);
		}
	}
}
