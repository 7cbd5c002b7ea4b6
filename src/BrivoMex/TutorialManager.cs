/*
 * Opens tutorial dialogs for the current level and records which ones the player has seen. A
 * LEVEL_BEGIN event opens the levelStart tutorial. Open skips any tutorial whose id is already
 * saved for the level; otherwise it shows the tutorial and snapshots the input permissions. Closed
 * restores that snapshot, applies the tutorial's forced overrides, saves the result under the
 * tutorial's id and may chain into a follow-up tutorial.
 */
using UnityEngine;
using BrivoMex.Data;

namespace BrivoMex
{
	public class TutorialManager : MonoBehaviour 
	{
		public TutorialDialogSource levelStart;
		
		private Tutorial tutorial;

		//################################################################################
        // MONOBEHAVIOUR
        //################################################################################
        
		private void Awake()
		{
			PlayGlobal.tutorials = this;
			Events_Set();
		}
		
		private void Start()
		{
			// Restores the input permissions saved with this level's tutorial record, when one
			// exists.
			DataPlayerTutorials lTutorials = GlobalReference.data.player.Tutorials_Get(PlayGlobal.level.data.name);
			if(lTutorials != null)
			{
				lTutorials.input.SetGlobal();
			}
		}
		
		private void OnDestroy()
		{
			Events_Clear();
		}
		//################################################################################
        // PUBLIC
        //################################################################################
        
        TutorialInput inputs = new TutorialInput();
		public void Open(TutorialDialogSource pTutorial)
		{
			if(!GlobalReference.data.player.Tutorials_Contains(PlayGlobal.level.data.name, pTutorial.uid))
			{
				tutorial = PlayGlobal.dialogs.Open(pTutorial.source.gameObject, false) as Tutorial;
				tutorial.Set(pTutorial);
				// The tutorial's own permissions apply only once its dialog has opened; until then
				// the snapshot taken below holds the game's permissions as they were.
				tutorial.__opened += () => 
				{
					tutorial.inputs.SetGlobal();
				};
				PlayGlobal.game.Input_Flush();
				inputs.FromGlobal();
			}
			GlobalReference.data.Save();
		}
		
		public void Closed()
		{
			// The order matters: restore the pre-tutorial snapshot, apply each forced override,
			// then snapshot again. If tap was on and rotate off, a Rotate=true override records
			// tap on and rotate on.
			inputs.SetGlobal();
			for(int i = 0; i < tutorial.inputForceOnClosed.Length; i++)
			{
				tutorial.inputForceOnClosed[i].Process();
			}
			inputs.FromGlobal();
			GlobalReference.data.player.Tutorials_Add(PlayGlobal.level.data.name, tutorial.source.uid, inputs);
			GlobalReference.data.Save();
			if(tutorial.tutorialOnClosed.source != null)
			{
				// Chaining replaces the tutorial field with the follow-up tutorial.
				Open(tutorial.tutorialOnClosed);
			}
		}

		//################################################################################
        // EVENTS
        //################################################################################

		private void Events_Set()
		{
			EventManager.AddListener("LEVEL_BEGIN", Event_Level_Begin);
		}

		private void Events_Clear()
		{
			EventManager.RemoveListener("LEVEL_BEGIN", Event_Level_Begin);
		}

		private void Event_Level_Begin(object pData)
		{
			if(levelStart.source != null) 
				Open(levelStart);
		}
	}
}
