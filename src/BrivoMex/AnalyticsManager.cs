/*
 * Sends custom events to Unity Analytics tagged with the saved player's id, and registers itself
 * on GlobalReference when it wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace BrivoMex
{
	public class AnalyticsManager : MonoBehaviour
	{
		private const string EVENT_SCENE = "SCENE";
		public const string EVENT_PLAY_PASSED = "PLAY_PASSED_";

		public string keyIOS;

		public void Awake()
		{
			GlobalReference.analytics = this;
			Init();
		}

		public void Init()
		{
			string version = CymeLio.Global.instance.settings.Variables_Get("BUILD NUMBER");

			Analytics.SetUserId(GlobalReference.data.player.uid);
		}

		/// <summary>
		/// A null parameter set is replaced by an empty dictionary, so every event is sent with a
		/// dictionary.
		/// </summary>
		public void Log (string pEvent, Dictionary<string, object> pParams = null)
		{
			if (pParams != null)
			{
				Analytics.CustomEvent(pEvent, pParams);
			}
			else
			{
				Analytics.CustomEvent(pEvent, new Dictionary<string, object>());
			}
		}

		public void LogScene(string pSceneName)
		{
			// The scene name goes under the key SCENE, the same string as the event name.
			Dictionary<string, object> data = new Dictionary<string, object>()
			{
				{ EVENT_SCENE, pSceneName }
			};

			Analytics.CustomEvent(EVENT_SCENE, data);
		}
	} 
}
