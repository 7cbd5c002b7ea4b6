/*
 * Level exit. When an affector enters while the exit faces the level's up direction, a jelly goes
 * home unless it is the only jelly left and stars is below 1 or the treasure ratio is below 1; in
 * those cases it says a random hint line instead. A treasure always goes home. A successful exit
 * frees the trigger and plays the home particles.
 */
using UnityEngine;

namespace BrivoMex
{
	public class TriggerExit : Trigger
	{
		private static readonly Vector3 SPEECH_OFFSET = new Vector3(0.0f, 0.5f, 0.0f);
		public ParticleSystem particlesHome;

		private PlayUISpeech jellySpeech;

		protected override void Enter(TriggerAffector pObject)
		{
			base.Enter(pObject);
			
			bool v_exited = false;
			
			PlayGlobal.game.Input_Flush();

			// A dot product above 0.99 means the trigger's up lies within about 8 degrees of the
			// level's up, which is the negated down vector.
			bool v_direction = Vector3.Dot(PlayGlobal.level.orientation.down * -1.0f, this.transform.up) > 0.99f;

			Jelly v_player = pObject.GetComponent<Jelly>();
			
			Treasure v_treasure = pObject.GetComponent<Treasure>();
			
			if(v_direction && v_player != null)
			{
				if(PlayGlobal.level.jellies.count <= 1 && PlayGlobal.level.stars < 1)
				{
					// Random.Range with ints excludes the maximum, so the key suffix is 0 to 3
					// here and 0 to 2 in the treasure branch.
					int v_index = UnityEngine.Random.Range(0, 4);
					string v_phrase = CymeLio.Localization.Localizer.instance.Get("PLAY EXIT NOT ENOUGH " + v_index);
					
					jellySpeech = PlayGlobal.ui.Speech(v_player.gameObject, SPEECH_OFFSET, v_phrase);
					PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[6], 0.0f);
				}
				else if(PlayGlobal.level.jellies.count <= 1 && PlayGlobal.level.interactables.Treasures_Ratio() < 1.0)
				{
					int v_index = UnityEngine.Random.Range(0, 3);
					string v_phrase = CymeLio.Localization.Localizer.instance.Get("PLAY EXIT TREASURE " + v_index);
					
					jellySpeech = PlayGlobal.ui.Speech(v_player.gameObject, SPEECH_OFFSET, v_phrase);
					PlayGlobal.audio.Speech(5, Tutorial_Speech.SPEECH_VOLUME, Tutorial_Speech.PITCH[6], 0.0f);
				}
				else
				{
					PlayGlobal.audio.PlayClip("EXIT", "SFX");
					v_player.Home();
					v_exited = true;
				}
			}
			else if(v_direction && v_treasure != null)
			{
				PlayGlobal.audio.PlayClip("PORTAL", "SFX");
				v_treasure.Home();
				v_exited = true;
			}
			
			if(v_exited == true)
			{
				// Occupancy is cleared directly here instead of through Exit.
				occupied = false;
				occupier = null;
				particlesHome.Play();
			}
		}
		
		protected override void Exit(TriggerAffector pAffector)
		{
			PlayGlobal.game.Input_Flush();
			
			// Closes any hint bubble before base Exit runs.
			if(jellySpeech != null)
			{
				jellySpeech.Close();
				jellySpeech = null;
			}

			base.Exit(pAffector);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
		}

	}
}
