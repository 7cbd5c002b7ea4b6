/*
 * Runs the in-level HUD: the buttons, the collect and star counters, the row of jelly selectors,
 * speech bubbles and the switchable view panels. Begin has to be called once the level is ready,
 * because it reads PlayGlobal.level and PlayGlobal.history, builds one selector per jelly in the
 * level's stack, and only then subscribes to button and history events. Button handlers play a
 * click and pass the action to PlayGlobal.camera, PlayGlobal.level or the event manager. A HISTORY
 * CHANGED event rebuilds the jelly row and the undo button. The visible panel is tracked by one
 * enum value that also serves as an index into views.
 */
using System.Collections.Generic;
using UnityEngine;
using CymeLio.Localization;
using CymeLio.Scenes;
using TMPro;

namespace BrivoMex
{
	public class PlayUI : ScenePart
	{
		/// <summary>
		/// Horizontal gap in local units between neighbouring jelly selectors; Jellies_Render
		/// centres the row using it.
		/// </summary>
		const float JELLY_SPACING = 170f;
		
		public Camera cameraUI;
		
		[Header("Buttons")]
		public PlayUIUndo buttonUndo;
		public InputColliderTouchButton buttonMenu;
		public InputColliderTouchButton buttonView;
		public InputColliderTouchButton buttonPlay;
		public InputColliderTouchButton buttonFlip;
		public InputColliderTouchButton buttonViewSwitch;
		public InputColliderTouchButton buttonCloseRotate;
		
		[Header("Collects")]
		public TextMeshPro textCollects;
		public TextMeshPro textStars;
		public GameObject collectsTick;
		public ParticleSystem particleCollects;
		
		[Header("Jellies")]
		public GameObject jellyContainer;
		public GameObject jellySource;
		public GameObject speechSource;
		public PlayUIView[] views;
		
		/// <summary>
		/// Currently shown panel. Its integer value indexes views, so the array must follow the
		/// enum order Play, View, Rotate; None (-1) means no panel.
		/// </summary>
		private PlayUIView.Type view = PlayUIView.Type.None;
		/// <summary>
		/// One selector per jelly in the level's stack, built in Jellies_Init; it stays null until
		/// Begin runs.
		/// </summary>
		private List<PlayUIJelly> jellies;
		
		//################################################################################
        // MONOBEHAVIOUR
        //################################################################################
		protected override void Awake()
		{
			base.Awake();
			// Registers itself as the global HUD only when loadingParentScene is false, the same
			// test OnDestroy uses before unsubscribing.
			if(!loadingParentScene)
			{
				PlayGlobal.ui = this;
			}
		}
		
		private void Start()
		{
			// Every panel starts hidden with no tween, and view stays None until a panel is
			// opened.
			View_Hide();
		}
		
		public void OnDestroy()
		{
			if(!loadingParentScene)
			{
				Events_Clear();
			}
		}
		
		//################################################################################
        // PUBLIC
        //################################################################################
		
		public void Begin()
		{
			// The order matters: the jelly selectors must exist before Events_Set loops over them
			// to hook their release events.
			Undo_Refresh();
			Collects_Render();
			Jellies_Init();
			Events_Set();
		}
		
		/// <summary>
		/// Switches panels with transitions. When a panel is already up, the new one opens only
		/// after the old one finishes closing; asking for the current panel does nothing.
		/// </summary>
		public void View(PlayUIView.Type pView)
		{
			if(view != pView)
			{
				if(view != PlayUIView.Type.None)
				{
					// PlayUIView.Close runs this callback at once if that panel is already closed
					// or closing, so the switch does not wait on a tween that will not play.
					views[(int)view].Close(()=>{View_Open(pView);});
				}
				else
				{
					View_Open(pView);
				}
			}
		}
		
		/// <summary>
		/// Switches instantly: hides every panel, then shows the new one in its final opened pose
		/// with no tween.
		/// </summary>
		public void View_Show(PlayUIView.Type pView)
		{
			if(view != pView)
			{
				View_Hide();
				view = pView;
				views[((int)view)].Show();
			}
		}
		
		/// <summary>
		/// Sets view without checking the current panel; passing None clears the tracked panel and
		/// opens nothing.
		/// </summary>
		public void View_Open(PlayUIView.Type pView)
		{
			view = pView;
			if(view != PlayUIView.Type.None)
				views[(int)view].Open();
		}
		
		public void View_Hide()
		{
			for(int i = 0; i < views.Length; i++)
			{
				views[i].Hide();
			}
		}
		
		public void View_Close()
		{
			views[(int)view].Close();
		}
		
		public void Collects_Render()
		{
			// Shows collected over total pastries as whole numbers, for example 4/12.
			textCollects.text = PlayGlobal.level.collects.pastriesCollected.ToString("0") + "/" + PlayGlobal.level.collects.pastriesTotal.ToString("0");
			// Remembers the tick's previous state so the particles fire only when it flips, in
			// either direction, and not on every redraw.
			bool lTicked = collectsTick.activeSelf;
			collectsTick.SetActive(PlayGlobal.level.stars >= 1);
			if(lTicked != collectsTick.activeSelf)
				particleCollects.Play();
			string lText = "";
			// Builds a three-character star string, with one glyph for each earned star and
			// another for the rest. With stars at 2, the characters are F005, F005, F006.
			for(int i = 0; i < 3; i++)
			{
				lText += i >= PlayGlobal.level.stars ? '\uF006' :  '\uF005';
			}
			textStars.text = lText;
		}
		
		/// <summary>
		/// Creates a new bubble under this HUD that follows pOwner. The caller keeps the returned
		/// bubble and closes it, and closing it ends in its own destruction.
		/// </summary>
		public PlayUISpeech Speech(GameObject pOwner, Vector3 pOffset, string pText)
		{
			PlayUISpeech lSpeech = GameObject.Instantiate(speechSource).GetComponent<PlayUISpeech>();
			lSpeech.transform.parent = transform;
			lSpeech.Open(pOwner, pOffset, pText);
			return lSpeech;
		}

		//################################################################################
        // JELLIES
        //################################################################################
		
		private void Jellies_Init()
		{
			// Selectors are created in stack order, so jellies[i] matches stack[i] at build time.
			int lCount = PlayGlobal.level.jellies.stack.Count;
			
			jellies = new List<PlayUIJelly>();
			for(int i = 0; i < lCount; i++)
			{
				GameObject lJelly = GameObject.Instantiate(jellySource);
				lJelly.transform.parent = jellyContainer.transform;
				PlayUIJelly lJellyScript = lJelly.GetComponent<PlayUIJelly>();
				lJellyScript.Set(PlayGlobal.level.jellies.stack[i]);
				jellies.Add(lJellyScript);
			}
			Jellies_Render();
		}
		
		private void Jellies_HideAll()
		{
			for(int i = 0; i < jellies.Count; i++)
			{
				jellies[i].gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Returns the selector bound to pJelly, or null when none matches.
		/// </summary>
		public PlayUIJelly Jellies_Get(Jelly pJelly)
		{
			return jellies.Find((PlayUIJelly oFind) => { return oFind.jelly == pJelly;  });
		}
		
		public void Jellies_Render()
		{
			int lJelly;
			Vector3 lPosition = new Vector3();
			Jellies_HideAll();
			// Only jellies not yet home are laid out; the rest stay hidden after Jellies_HideAll.
			List<PlayUIJelly> lStack = jellies.FindAll(delegate(PlayUIJelly oFind){return oFind.jelly.home == false;});
			// With one or no jelly away from home, the whole row stays hidden.
			if(lStack.Count > 1)
			{
				for(lJelly = 0; lJelly < lStack.Count; lJelly++)
				{
					lStack[lJelly].gameObject.SetActive(true);
					// Centres the row on x = 0. With three jellies the start is 2 * 170 * -0.5 =
					// -170, giving positions -170, 0 and 170.
					lPosition.x = (lStack.Count - 1) * JELLY_SPACING * -0.5f + lJelly * JELLY_SPACING;
					lPosition.y = 0f;
					lPosition.z = 0f;
					lStack[lJelly].transform.localPosition = lPosition;
					// Highlights only the selector whose jelly is the level's current one.
					lStack[lJelly].Select(lStack[lJelly].jelly == PlayGlobal.level.jellies.jelly);
				}
			}
		}
		
		//################################################################################
        // UNDO
        //################################################################################
		
		public void Undo_Refresh()
		{
			// Undo is shown only when there is more than one snapshot and undos remain; a single
			// snapshot hides it whatever the undo count.
			buttonUndo.gameObject.SetActive(PlayGlobal.history.snapshots.Count > 1 && PlayGlobal.level.undos > 0);
			buttonUndo.Refresh();
		}

		//################################################################################
        // EVENTS
        //################################################################################
		
		private void Events_Set()
		{
			buttonMenu.__released += Event_Button_Menu;
			buttonUndo.__released += Event_Button_Undo;
			buttonPlay.__released += Event_Button_Play;
			buttonView.__released += Event_Button_View;
			buttonFlip.__released += Event_Button_Flip;
			buttonViewSwitch.__released += Event_Button_ViewSwitch;
			buttonCloseRotate.__released += Event_Button_CloseRotate;
			// Each selector's release goes to Event_Button_Jelly, which finds the pressed selector
			// from the sender object.
			for(int i = 0; i < jellies.Count; i++)
			{
				jellies[i].__released += Event_Button_Jelly;
			}
			EventManager.AddListener("HISTORY CHANGED", Event_History_Changed);
		}
		
		private void Events_Clear()
		{
			buttonMenu.__released -= Event_Button_Menu;
			buttonUndo.__released -= Event_Button_Undo;
			buttonPlay.__released -= Event_Button_Play;
			buttonView.__released -= Event_Button_View;
			buttonFlip.__released -= Event_Button_Flip;
			buttonViewSwitch.__released -= Event_Button_ViewSwitch;
			buttonCloseRotate.__released -= Event_Button_CloseRotate;
			for(int i = 0; i < jellies.Count; i++)
			{
				// Selectors may already be destroyed during teardown, so null entries are skipped.
				if(jellies[i] != null)
					jellies[i].__released -= Event_Button_Jelly;
			}
			EventManager.RemoveListener("HISTORY CHANGED", Event_History_Changed);
		}
		
		public void Event_Button_Menu(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			PlayGlobal.dialogs.Open("MENU");
		}
		
		public void Event_Button_Undo(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			// Undo is applied only while undos remain, but the button is refreshed either way.
			if(PlayGlobal.level.undos > 0)
				PlayGlobal.level.Undo();
			Undo_Refresh();
		}
		
		private void Event_Button_Jelly(GameObject pButton)
		{
			PlayUIJelly lButton = pButton.GetComponent<PlayUIJelly>();
			// Only a jelly still away from home can become the current one.
			if(!lButton.jelly.home)
			{
				PlayGlobal.level.jellies.Set(lButton.jelly);
			}
		}
		
		private void Event_Button_Play(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			PlayGlobal.camera.View_End();
			// UI PLAY is fired only if something has registered it; Tutorial_View listens for it
			// to end its last step.
			EventObject lEventPlay = EventManager.Get("UI PLAY");
			if(lEventPlay != null)
			{
				lEventPlay.Call();
			}
		}
		
		private void Event_Button_View(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			PlayGlobal.camera.View_Begin();
			// UI VIEW is the event Tutorial_View waits for to move past its first page.
			EventManager.Call("UI VIEW", null);
		}
		
		private void Event_Button_Flip(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			PlayGlobal.camera.Flip(true);
		}
		 
		private void Event_Button_ViewSwitch(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			PlayGlobal.camera.View_Switch();
		}
		
		private void Event_Button_CloseRotate(GameObject pButton)
		{
			GlobalReference.audio.PlayClip("CLICK", "SFX");
			PlayGlobal.camera.Rotate_Complete();
		}
		
		/// <summary>
		/// A history change can send jellies home or change the snapshot and undo counts, so both
		/// displays are rebuilt.
		/// </summary>
		private void Event_History_Changed(object pData)
		{
			Jellies_Render();
			Undo_Refresh();
		}
		
	}
}
