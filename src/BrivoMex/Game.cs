/*
 * Persistent startup object that registers a global load-start event and routes scene loads
 * through the loading dialog. Load resets dialog key input, opens the loading dialog for the
 * scene, logs the visit and raises the event; LoadLevel looks up a level's scene first.
 */
using System.Collections.Generic;
using BrivoMex.Data;
using CymeLio.Dialogs;
using CymeLio;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BrivoMex
{
	public class Game : MonoBehaviour
	{
		public const string EVENT_LOAD_START = "GAME LOAD START";
		private EventObject eventLoadStart;

		private void Awake()
		{
			// Splash loaded again (a reset) holds another Game: the kept one stays.
			if (GlobalReference.game != null)
			{
				DestroyImmediate(gameObject);
				return;
			}

			// Kept across scene loads so its registered event stays available.
			DontDestroyOnLoad(this);
			GlobalReference.Init(this);

			//Events
			eventLoadStart = EventManager.RegisterEvent(EVENT_LOAD_START);
			eventLoadStart.scope = EventManager.EventScope.Global;
		}

		private void OnDestroy()
		{
			if (GlobalReference.game == this)
			{
				EventManager.Remove(EVENT_LOAD_START);
			}
		}

		public void Load (string pScene)
		{
			CleanUpDialogKeyFilter();
			(GlobalReference.dialogs.Open("LOADING") as GlobalDialog_Loading).Set(pScene);
			GlobalReference.analytics.LogScene(pScene);
			
			eventLoadStart.Call(pScene);
		}

		public void LoadLevel (int pLevelIndex)
		{
			GlobalReference.audio.PlayClip("LEVEL", "SFX");
			DataLevel level = GlobalReference.data.levels.FromIndex(0, pLevelIndex);

			Load(level.scene);
		}

		private void CleanUpDialogKeyFilter()
		{
			if (PlayGlobal.dialogs != null)
			{
				PlayGlobal.dialogs.ResetInputKeyLayer();
			}
		}

		public void Exit()
		{
			Application.Quit();
		}

		//Graphics

		public Resolution[] Resolutions_Get()
		{
			// Every entry gets refresh rate 60, so modes that differ only in refresh rate become
			// equal and Contains keeps one: 1920x1080 at 60 and at 144 Hz give a single entry.
			int refresh = 60;
			Resolution res;
			List<Resolution> list = new List<Resolution>();

			for (int i = 0; i < Screen.resolutions.Length; i++)
			{
				res = new Resolution()
				{
					width = Screen.resolutions[i].width,
					height = Screen.resolutions[i].height,
					refreshRate = refresh
				};

				if (!list.Contains(res))
				{
					list.Add(res);
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// Compares size only and ignores refresh rate.
		/// </summary>
		public static bool Resolution_Equal(Resolution pA, Resolution pB)
		{
			return pA.width == pB.width && pA.height == pB.height;
		}

		public static bool Resolution_IsCurrent(Resolution pResolution)
		{
			return pResolution.width == Screen.width && pResolution.height == Screen.height;
		}
	} 
}
