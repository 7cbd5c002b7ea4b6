/*
 * Registers itself as the global environment in Awake and hides the back object at startup.
 */
using UnityEngine;
using System;

namespace BrivoMex
{
	public class Environment : MonoBehaviour
	{
		public GameObject lights;
		public GameObject front;
		public GameObject back;

		public Cubemap environmentMap;

		public void Awake()
		{
			PlayGlobal.environment = this;

			back.SetActive(false);
		}
	}
}
