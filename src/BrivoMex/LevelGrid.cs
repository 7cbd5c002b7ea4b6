using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	// Cells of size 1 at integer coordinates. Objects move (jellies, crates, moving blocks), so a
	// lookup reads each object's cell from its transform rather than from a table filled once.
	public class LevelGrid
	{
		private const int GROUND_LIMIT = (int)Jelly.FALL_LIMIT;

		private List<GridObject> objects = new List<GridObject>();

		public Vector3 center
		{
			get
			{
				Vector3 oMin = objects[0]._transform.position;
				Vector3 oMax = oMin;
				for (int i = 1; i < objects.Count; i++)
				{
					Vector3 oPosition = objects[i]._transform.position;
					for (int e = 0; e < 3; e++)
					{
						oMin[e] = Mathf.Min(oMin[e], oPosition[e]);
						oMax[e] = Mathf.Max(oMax[e], oPosition[e]);
					}
				}
				return (oMin + oMax) * 0.5f;
			}
		}

		public void Add(GridObject pObject)
		{
			objects.Add(pObject);
		}

		public GridObject At(float pX, float pY, float pZ, GridObject pExcept = null)
		{
			return Find(pX, pY, pZ, pExcept, null);
		}

		public GridObject Dynamic_At(float pX, float pY, float pZ, GridObject pExcept = null)
		{
			return Find(pX, pY, pZ, pExcept, true);
		}

		public GridObject Static_At(float pX, float pY, float pZ)
		{
			return Find(pX, pY, pZ, null, false);
		}

		// The first object below the point along the down axis, or null over the void.
		public GridObject Ground(float pX, float pY, float pZ, int pDownIndex, int pDownValue)
		{
			Vector3 oCell = new Vector3(pX, pY, pZ);
			GridObject rGround = null;
			for (int i = 0; i < GROUND_LIMIT && rGround == null; i++)
			{
				oCell[pDownIndex] += pDownValue;
				rGround = At(oCell.x, oCell.y, oCell.z);
			}
			return rGround;
		}

		// Adds the objects in the cell of the position to pHits; true if there was any.
		public bool Collision(Vector3 pPosition, List<GridObject> pExcept, ref List<GridObject> pHits)
		{
			bool rHit = false;
			Vector3 oCell = Cell(pPosition);
			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].active && !pExcept.Contains(objects[i]) && Occupies(objects[i], oCell))
				{
					pHits.Add(objects[i]);
					rHit = true;
				}
			}
			return rHit;
		}

		public bool Collide(Vector3 pPosition, List<GridObject> pExcept)
		{
			Vector3 oCell = Cell(pPosition);
			for (int i = 0; i < objects.Count; i++)
			{
				if (objects[i].active && !pExcept.Contains(objects[i]) && Occupies(objects[i], oCell)) return true;
			}
			return false;
		}

		// The object in the cell that a thing at the position touches when it falls under the orientation.
		public GridObject FellToGround(Vector3 pPosition, Orientation pOrientation, GridObject pExcept)
		{
			pPosition[pOrientation.downIndex] = pOrientation.downValue > 0 ? Mathf.Ceil(pPosition[pOrientation.downIndex]) : Mathf.Floor(pPosition[pOrientation.downIndex]);
			return At(pPosition.x, pPosition.y, pPosition.z, pExcept);
		}

		public void CubeBounds(Vector3 pPosition, ref Bounds pBounds)
		{
			pBounds = new Bounds(Cell(pPosition), Vector3.one);
		}

		public GridObject Raycast(Ray pRay, float pDistance, float pStep, GridObject pExcept)
		{
			GridObject rHit = null;
			for (float d = 0; d <= pDistance && rHit == null; d += pStep)
			{
				Vector3 oPoint = pRay.origin + pRay.direction * d;
				rHit = At(oPoint.x, oPoint.y, oPoint.z, pExcept);
			}
			return rHit;
		}

		// pDynamic: null for any object, true for dynamic ones only, false for static ones only.
		private GridObject Find(float pX, float pY, float pZ, GridObject pExcept, bool? pDynamic)
		{
			Vector3 oCell = Cell(new Vector3(pX, pY, pZ));
			for (int i = 0; i < objects.Count; i++)
			{
				GridObject o = objects[i];
				if (o.active && o != pExcept && (pDynamic == null || o.dynamic == pDynamic) && Occupies(o, oCell)) return o;
			}
			return null;
		}

		private bool Occupies(GridObject pObject, Vector3 pCell)
		{
			Vector3 oPosition = pObject._transform.position;
			if (Cell(oPosition) == pCell) return true;
			for (int i = 0; i < pObject.volume.Count; i++)
			{
				if (Cell(oPosition + pObject._transform.TransformDirection(pObject.volume[i])) == pCell) return true;
			}
			return false;
		}

		private static Vector3 Cell(Vector3 pPosition)
		{
			return new Vector3(Mathf.Round(pPosition.x), Mathf.Round(pPosition.y), Mathf.Round(pPosition.z));
		}
	}
}
