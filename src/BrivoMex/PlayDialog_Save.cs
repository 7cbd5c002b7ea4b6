/*
 * Spends one life. Open shows the current count. Opened plays a sound and burst, decrements lives,
 * shows the new count and closes at once. Closed then calls the level's Save.
 */
using UnityEngine;

namespace BrivoMex
{
	public class PlayDialog_Save : CymeLio.Dialogs.Dialog
	{
		public TMPro.TextMeshPro textCount;
		public ParticleSystem particlesBurst;

		public override void Open()
		{
			base.Open();

			textCount.text = PlayGlobal.level.lives.ToString();
		}

		public override void Opened()
		{
			base.Opened();

			GlobalReference.audio.PlayClip("GET 0", "SFX");

			particlesBurst.Play();

			PlayGlobal.level.lives--;
			textCount.text = PlayGlobal.level.lives.ToString();

			Close();
		}

		public override void Closed()
		{
			base.Closed();

			PlayGlobal.level.Save();
		}

		internal void Event_Animation_PlayGlobalAudio(string pSound)
		{
			GlobalReference.audio.PlayClip(pSound, "SFX");
		}
	}
}
