/*
 * Holds a reference to a DataManager assigned on this component.
 */
using UnityEngine;

namespace BrivoMex.Data
{
	public class DataManagerStub : MonoBehaviour 
	{
		public DataManager data;
	}
}
