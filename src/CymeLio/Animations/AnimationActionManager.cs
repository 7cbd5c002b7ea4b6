/*
 * Initialises the inspector list of animation actions on Awake and runs one by uid on request.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeLio.Animations
{
	[RequireComponent(typeof(Animation))]
	public class AnimationActionManager : MonoBehaviour
	{
		public List<AnimationAction> actions = new List<AnimationAction>();

		private void Awake()
		{
			for (int i = 0; i < actions.Count; i++)
			{
				actions[i].Init(this);
			}
		}

		public void Execute (string pUID)
		{
			bool found = false;
			// Only the first action with a matching uid runs; a missing uid or target component is
			// logged.
			AnimationAction action = actions.Find(oFind => oFind.uid == pUID);
			if (action != null)
			{
				found = action.Execute();
			}

			if (!found)
			{
				Debug.Log("Error: Animation Action Manager: Either could not find action or incorrect params.");
			}
		}

	} 
}
