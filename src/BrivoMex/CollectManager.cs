/*
 * Tracks every Collect in the level and keeps pastries in their own list for counting; food lists
 * are derived on demand from the shared list. Awake assigns itself to PlayGlobal.level.collects,
 * so the level must already exist. Each Collect registers itself through Add when Scene_Loaded
 * fires. Food the player already owns is disabled on registration.
 */
using System.Collections.Generic;
using UnityEngine;
using BrivoMex.Data;

namespace BrivoMex
{
	public class CollectManager : MonoBehaviour
	{
		//===================================================
		// Private
		private List<Collect> collects = new List<Collect>();
		private List<Collect> pastries = new List<Collect>();

		//===================================================
		// Public
		public int pastriesCollected { get { int oIndex, oCount = 0; for (oIndex = 0; oIndex < pastries.Count; oIndex++){ oCount = (pastries[oIndex].collected) ? oCount + 1 : oCount; } return oCount; } }
		public int pastriesTotal { get { return pastries.Count; } }
		/// <summary>
		/// Builds a new list on every read, skipping food entries of type None and keeping repeats.
		/// </summary>
		public List<DataFood.Type> food
		{
			get
			{
				int iIndex;
				List<DataFood.Type> oList = new List<DataFood.Type>();
				for (iIndex = 0; iIndex < collects.Count; iIndex++)
				{
					if (collects[iIndex].type == DataCollect.Type.Food && collects[iIndex].food != DataFood.Type.None)
					{
						oList.Add(collects[iIndex].food);
					}
				}
				return oList;
			}
		}

		public List<DataFood.Type> foodCollected
		{
			get
			{
				int iIndex;
				List<DataFood.Type> oList = new List<DataFood.Type>();
				for (iIndex = 0; iIndex < collects.Count; iIndex++)
				{
					if (collects[iIndex].type == DataCollect.Type.Food && collects[iIndex].food != DataFood.Type.None && collects[iIndex].collected)
					{
						oList.Add(collects[iIndex].food);
					}
				}
				return oList;
			}
		}

		//===================================================
		// Public
		public void Awake()
		{
			PlayGlobal.level.collects = this;
		}

		void OnDestroy()
		{
			collects.Clear();
			pastries.Clear();

			collects = null;
			pastries = null;
		}

		public void Add(Collect pCollect)
		{
			collects.Add(pCollect);
			if (pCollect.type == DataCollect.Type.Pastry)
			{
				pastries.Add(pCollect);
			}
			else if (pCollect.type == DataCollect.Type.Food && GlobalReference.data.player.food.Contains(pCollect.food))
			{
				//==========================
				// Food is already collect - cancel
				PlayGlobal.level.triggers.Remove(pCollect.trigger);
				pCollect.trigger.active = false;
				pCollect.gameObject.SetActive(false);
				//=========================
			}

			//--------------------
			PlayGlobal.ui.Collects_Render();
		}

		//--------------------
		// Listener
		public void Event_Collect_Collected(Collect pCollect)
		{
			// Only pastry pickups re-render the UI here; food pickups do not.
			if (pCollect.type == DataCollect.Type.Pastry)
			{
				PlayGlobal.ui.Collects_Render();
			}
		}
	}
}
