/*
 * A reward of lives or undos with its amount, and the claim that applies it through the player
 * data and a kitchen dialog.
 */
using System;
using CymeLio.Dialogs;

namespace BrivoMex.Data
{
	[Serializable]
	public class DataReward
	{
		public enum Type
		{
			Lives,
			Undos
		}

		/// <summary>
		/// The uids KitchenGlobal.dialogs.Open takes for the two claim dialogs.
		/// </summary>
		public const string DIALOG_LIVES = "LIVES CLAIM";
		public const string DIALOG_UNDOS = "UNDOS CLAIM";

		public Type type;
		public int value;

		// Grants the reward and saves, then shows its pop-up in the café; pDone runs when the pop-up closes.
		public static void Claim(DataReward pReward, Action pDone)
		{
			DataPlayer oPlayer = GlobalReference.data.player;
			Dialog oDialog;

			if (pReward.type == Type.Lives)
			{
				oPlayer.lives += pReward.value;

				KitchenDialog_Lives_Claim oLives = KitchenGlobal.dialogs.Open(DIALOG_LIVES) as KitchenDialog_Lives_Claim;
				oLives.Set(pReward.value);
				oDialog = oLives;
			}
			else
			{
				oPlayer.undos += pReward.value;

				KitchenDialog_Undos_Claim oUndos = KitchenGlobal.dialogs.Open(DIALOG_UNDOS) as KitchenDialog_Undos_Claim;
				oUndos.Set(pReward.value);
				// Only the undos pop-up bursts its particles.
				oUndos.ParticlesBurst();
				oDialog = oUndos;
			}

			GlobalReference.data.Save();

			oDialog.__closed += pDone;
		}
	}
}
