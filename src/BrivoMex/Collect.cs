/*
 * A collectible pickup. On start its idle animation begins at a random point, and it registers
 * with the level's CollectManager when Scene_Loaded fires. Event_Collected marks it collected,
 * plays a sound (a special one for food), hides the model behind particles and notifies the
 * manager. On destroy it removes its trigger from the level and unsubscribes.
 */
using BrivoMex.Data;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;

namespace BrivoMex
{
	public class Collect : MonoBehaviour
	{
		public DataCollect.Type type;
		public DataCollect.Pastry gem;
		public DataFood.Type food;
		public GameObject asset;
		public ParticleSystem particlesCollect;
		public ParticleSystem particlesSparkel;
		public string animationDefaultName;

		[HideInInspector]
		public bool collected;
		[HideInInspector]
		public TriggerCollect trigger;

		//===================================================
		// Public
		void Awake()
		{
			trigger = GetComponent<TriggerCollect>();
			Events_Set();
		}

		void Start()
		{
			// Random offset within the clip; for example, a 2-second clip with Random.value 0.25
			// starts at 0.5 seconds.
			asset.GetComponent<Animation>()[animationDefaultName].time = Random.value * asset.GetComponent<Animation>()[animationDefaultName].length;
			asset.GetComponent<Animation>().Play(animationDefaultName);
		}

		void OnDestroy()
		{
			// The level or its trigger list may already be gone during teardown, so both are
			// checked.
			if (PlayGlobal.level != null && PlayGlobal.level.triggers != null)
			{
				PlayGlobal.level.triggers.Remove(trigger);
			}
			Events_Clear();
		}

		//===================================================
		// Private
		private void Events_Set()
		{
			EventManager.AddListener("Scene_Loaded", Events_Loaded);
		}

		private void Events_Clear()
		{
			EventManager.RemoveListener("Scene_Loaded", Events_Loaded);
		}

		private void Events_Loaded(object pData)
		{
			if (PlayGlobal.level != null)
			{
				PlayGlobal.level.collects.Add(this);
			}
		}

		//===================================================
		// Event listener
		public void Event_Collected(Jelly pJelly)
		{
			collected = true;

			//=====================
			if (type == DataCollect.Type.Food)
			{
				GlobalReference.audio.PlayClip("COLLECT SPECIAL");
			}
			else
			{
				GlobalReference.audio.PlayClip("COLLECT");
			}
			//=====================

			particlesCollect.Play();
			particlesSparkel.Stop();
			asset.SetActive(false);

			PlayGlobal.level.collects.Event_Collect_Collected(this); 

		}
	}
}
