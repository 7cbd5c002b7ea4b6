/*
 * Plays a named animation on this object and exposes named parts and event calls that animation
 * events can invoke.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeLio.Animations
{
	public class AnimationSequencer : MonoBehaviour
	{
		private Dictionary<string, AnimationSequencePart> _parts;

		public AnimationSequencePart[] parts;
		public string sequencerAnimation;

		public string parameterDelimiter;

		[HideInInspector]
		public float keyframeValue;

		/// <summary>
		/// Part names must be unique, since Dictionary.Add throws on a duplicate key.
		/// </summary>
		public virtual void Awake()
		{
			_parts = new Dictionary<string, AnimationSequencePart>();
			for (int i = 0; i < parts.Length; i++)
			{
				parts[i].Init();
				_parts.Add(parts[i].name, parts[i]);
			}
		}

		public void Play()
		{
			GetComponent<Animation>().Play(sequencerAnimation);
		}

		public void PlayPart (string pName)
		{
			if (_parts.ContainsKey(pName) == true)
			{
				_parts[pName].Play();
			}
		}

		public void PlayEvent (string pEventData)
		{
			// Needs at least two non-empty fields: "OPEN|door" with delimiter "|" calls the event
			// OPEN with data "door", and any later fields are ignored.
			string[] parameters = pEventData.Split(new string[] { parameterDelimiter }, System.StringSplitOptions.RemoveEmptyEntries);
			string eventName = parameters[0];
			string eventData = parameters[1];
			EventObject e = EventManager.Get(eventName);
			e.Call(eventData);
		}
	}
}
