/*
 * Four-step tutorial for the look-around view, where each step waits on one UI event: UI VIEW,
 * then UI SWIPE, then UI ZOOM, then UI PLAY. Each handler unsubscribes itself, closes the bubble
 * and hides all pages. Half a second later it subscribes the next event, shows the next page and
 * opens a new bubble at the camera's intro object. UI PLAY closes the tutorial.
 */
using UnityEngine;
using CymeLio.Localization;

namespace BrivoMex
{
	public class Tutorial_View : Tutorial
	{
		public GameObject hand;
		public GameObject background;
		public GameObject[] pages;
		
		private PlayUISpeech speech;
		private CymeLio.Global.WaitItem wait;
		
		private int rewinds = 0;
		
		//################################################################################
        // TUTORIAL
        //################################################################################
        
		public override void Open()
		{
			base.Open();
			// Starts on page 0 with the hand hidden until Opened.
			Set(0);
			hand.SetActive(false);
		}
		
		public override void Opened()
		{
			base.Opened();
			hand.SetActive(true);
			hand.GetComponent<Animation>().Play();
			hand.GetComponent<Animation>().Sample();
			// The first bubble sits 0.7 units above the current jelly; later ones attach to the
			// camera's intro object with no offset.
			speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, Vector3.up * 0.7f, Localizer.instance.Get("LEVEL 12 SPEECH 2").ToUpper());
			PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[0], 0f);
		}
		
		public override void Close()
		{
			base.Close();
			speech.Close();
		}
		
		//################################################################################
        // EVENTS
        //################################################################################
		
		private void Set(int pIndex)
		{
			// Shows only the page whose index equals pIndex; -1 matches none and hides them all.
			for(int i = 0; i < pages.Length; i++)
			{
				pages[i].SetActive(pIndex == i);
			}
		}
		
		protected override void Events_Set()
		{
			base.Events_Set();
			// Only the first step's listener is registered up front; the later ones are added as
			// the steps advance.
			EventManager.AddListener("UI VIEW", Event_View);
		}
		
		protected override void Events_Clear()
		{
			base.Events_Clear();
			EventManager.RemoveListener("UI VIEW", Event_View);
			// Removes every step's listener whichever step is current, and passes the latest wait
			// handle to Wait_Remove.
			EventManager.RemoveListener("UI SWIPE", Event_Swipe);
			EventManager.RemoveListener("UI ZOOM", Event_Zoom);
			EventManager.RemoveListener("UI PLAY", Event_Play);
			CymeLio.Global.instance.Wait_Remove(wait);
		}
		
		private void Event_View(object pData)
		{
			// Unsubscribing first makes each step fire only once.
			EventManager.RemoveListener("UI VIEW", Event_View);
			speech.Close();
			Set(-1);
			// Half-second gap between steps; only the most recent handle is kept in wait.
			wait = CymeLio.Global.instance.Wait(0.5f, ()=>
			{
				EventManager.AddListener("UI SWIPE", Event_Swipe);
				Set(1);
				speech = PlayGlobal.ui.Speech(PlayGlobal.camera.intro.gameObject, Vector3.zero, Localizer.instance.Get("LEVEL 12 SPEECH 3").ToUpper());
				PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
			});
		}
		
		private void Event_Play(object pData)
		{
			EventManager.RemoveListener("UI PLAY", Event_Play);
			speech.Close();
			Close();
		}
		
		private void Event_Swipe(object pData)
		{
			EventManager.RemoveListener("UI SWIPE", Event_Swipe);
			speech.Close();
			Set(-1);
			wait = CymeLio.Global.instance.Wait(0.5f, ()=>
			{
				EventManager.AddListener("UI ZOOM", Event_Zoom);
				Set(2);
				speech = PlayGlobal.ui.Speech(PlayGlobal.camera.intro.gameObject, Vector3.zero, Localizer.instance.Get("LEVEL 12 SPEECH 4").ToUpper());
				PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
			});
		}
		
		private void Event_Zoom(object pData)
		{
			EventManager.RemoveListener("UI ZOOM", Event_Zoom);
			speech.Close();
			Set(-1);
			wait = CymeLio.Global.instance.Wait(0.5f, ()=>
			{
				EventManager.AddListener("UI PLAY", Event_Play);
				// The final step returns to page 0 and waits for the play button, which PlayUI
				// raises as UI PLAY.
				Set(0);
				speech = PlayGlobal.ui.Speech(PlayGlobal.camera.intro.gameObject, Vector3.zero, Localizer.instance.Get("LEVEL 12 SPEECH 5").ToUpper());
				PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
			});
		}
	}
}
