/*
 * Holds the list of dish definitions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrivoMex.Data
{
	[System.Serializable]
	public class DataKitchen 
	{
		public List<DataFood> food;
	}
}
