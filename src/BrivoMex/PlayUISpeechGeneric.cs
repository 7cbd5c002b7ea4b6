/*
 * Component holding a tk2d text mesh reference; its Awake and OnDestroy are empty.
 */
using UnityEngine;

namespace BrivoMex
{
	public class PlayUISpeechGeneric : MonoBehaviour
	{
		public tk2dTextMesh content;
		//==============================
		// MONOBEHAVIOUR
		//==============================
		private void Awake()
		{
		}
		
		public void OnDestroy()
		{
		}
	}
}
