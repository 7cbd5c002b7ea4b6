/*
 * Keeps a registry of every Block added, plus a separate list of those that also carry a
 * BlockMovable component. Each registered block is added to the level grid, except movables
 * flagged as hazards. Find looks blocks up by GameObject name. Movable_InPath tests whether a
 * unit-sized box at a position lies on any movable's route, with the route taken as straight
 * segments between consecutive markers. Both lists are cleared and set to null on destroy, so no
 * calls may follow it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	public class BlockManager : MonoBehaviour
	{
		private List<Block> blocks = new List<Block>();
		private List<BlockMovable> movable = new List<BlockMovable>();
		private Bounds _bounds = new Bounds(Vector3.zero, Vector3.one);
		private Ray _ray;

		//===================================================
		// Public
		void OnDestroy()
		{
			blocks.Clear();
			movable.Clear();

			blocks = null;
			movable = null;
		}

		public void Add(Block pBlock)
		{
			blocks.Add(pBlock);

			var oMove = pBlock.gameObject.GetComponent<BlockMovable>();
			if (oMove != null)
			{
				movable.Add(oMove);

				if (!oMove.data.hazard)
				{
					PlayGlobal.level.grid.Add(oMove.grid);
				}
			}
			else
			{
				PlayGlobal.level.grid.Add(pBlock.grid);
			}
		}

		public Block Find(string pName)
		{
			return blocks.Find(delegate (Block oFind)
			{
				return oFind.name == pName;
			});
		}

		/// <summary>
		/// Returns true at the first segment whose ray enters the box before the segment's end. For
		/// example, markers at (0,0,0) and (4,0,0) with pPosition (2,0,0) hit at distance 1.5,
		/// which is less than 4. Only marker-to-marker segments from the first marker to the last
		/// are tested; no leg from the last marker back to the first is checked.
		/// </summary>
		public bool Movable_InPath(Vector3 pPosition)
		{
			int iIndex, iSubIndex;
			bool oIntersect = false;
			float oDistance = 0f;

			_bounds.center = pPosition;
			for (iIndex = 0; iIndex < movable.Count; iIndex++)
			{
				for (iSubIndex = 1; iSubIndex < movable[iIndex].data.markers.Length; iSubIndex++)
				{
					Vector3 oDirection = movable[iIndex].data.markers[iSubIndex].marker._transform.position - movable[iIndex].data.markers[iSubIndex - 1].marker._transform.position;
					_ray.origin = movable[iIndex].data.markers[iSubIndex - 1].marker._transform.position;
					_ray.direction = Vector3.Normalize(oDirection);
					if (_bounds.IntersectRay(_ray, out oDistance) && oDistance < oDirection.magnitude)
					{
						oIntersect = true;
						break;
					}
				}
				if (oIntersect) break;
			}
			return oIntersect;
		}
	}
}
