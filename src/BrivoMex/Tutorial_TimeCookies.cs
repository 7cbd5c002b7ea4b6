/*
 * Tutorial that points at the undo control. Once opened, it shows an animated hand and a speech
 * bubble over the current jelly and listens for LEVEL_UNDO. The first undo replaces the bubble
 * with one naming the rewind key. The second enables the exit's rays, hides the hand and closes
 * the tutorial.
 */
using UnityEngine;
using CymeLio.Localization;

namespace BrivoMex
{
	public class Tutorial_TimeCookies : Tutorial
	{
		public GameObject hand;
		public GameObject background;
		
		private Jelly jelly;
		private PlayUISpeech speech;
		
		private int rewinds = 0;
		
		//################################################################################
        // TUTORIAL
        //################################################################################
        
		public override void Open()
		{
			base.Open();
			jelly = PlayGlobal.level.jellies.jelly;
			// The hand stays hidden until Opened.
			hand.SetActive(false);
		}
		
		public override void Opened()
		{
			base.Opened();
			hand.SetActive(true);
			hand.GetComponent<Animation>().Play();
			// Sample applies the first animation frame at once.
			hand.GetComponent<Animation>().Sample();
			// The bubble sits 0.7 units above the current jelly.
			speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, Vector3.up * 0.7f, Localizer.instance.Get("LEVEL 5 SPEECH 2").ToUpper());
			PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
		}
		
		public override void Close()
		{
			base.Close();
			// Closing the tutorial also closes its current bubble.
			speech.Close();
		}
		
		//################################################################################
        // EVENTS
        //################################################################################
		
		protected override void Events_SetOnOpened()
		{
			base.Events_SetOnOpened();
			// Undo counting starts only after the dialog has opened, not at Open.
			EventManager.AddListener("LEVEL_UNDO", Event_TimeCookie);
		}
		
		protected override void Events_Clear()
		{
			EventManager.RemoveListener("LEVEL_UNDO", Event_TimeCookie);
			base.Events_Clear();
		}
		
		private void Event_TimeCookie(object pData)
		{
			rewinds++;
			// Counts undos: at 1 the bubble text changes, and at 2 or more the tutorial ends.
			if(rewinds == 1)
			{
				speech.Close();
				string lText = Localizer.instance.Get("LEVEL 5 SPEECH 2 PC");
				lText = lText.Replace("<0>", GlobalReference.data.player.input.keyRewind.ToString());
				speech = PlayGlobal.ui.Speech(PlayGlobal.level.jellies.jelly.gameObject, Vector3.up * 0.7f, lText.ToUpper());
				PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[2], 0f);
			}
			if(rewinds >= 2)
			{
				PlayGlobal.exit.SetRays(true);
				hand.SetActive(false);
				Close();
			}
		}
	}
}
