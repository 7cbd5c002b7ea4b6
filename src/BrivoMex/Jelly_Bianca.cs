/*
 * A jelly whose special action toggles sticking to a static grid object beside it. While stuck it
 * cannot move and does not fall, counts as ground, shows a stuck asset instead of the jelly mesh,
 * and plays particles. Unsticking restores all of this, drops the jelly, and wobbles its top
 * upward. History records only the sticking flag.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Jelly_Bianca : Jelly
	{

		public bool sticking;
		public GameObject assetStuck;
		public ParticleSystem particlesSpecial;

		public override void Awake()
		{
			base.Awake();
			gameObject.AddComponent<HistoryTarget_JellyBianca>();
			assetStuck.SetActive(false);
		}

		public override void Special()
		{
			base.Special();
			if(!sticking)
			{
				// Stick may find nothing to hold, so sticking can stay false even though
				// base.Special has already run.
				Stick();
			}
			else
			{
				Stick_Stop();
			}
		}

		public override void Move(int pAxis, int pDir)
		{
			if(!sticking)
			{
				base.Move(pAxis, pDir);
			}
		}

		/// <summary>
		/// Cells are probed down, left, up and right relative to the level orientation, and the
		/// first static object found is used; if none is found, no state changes.
		/// </summary>
		public void Stick()
        {
			// Find where i can stick
			Vector3[] directions = { 
				PlayGlobal.level.orientation.down,
				PlayGlobal.level.orientation.left,
				PlayGlobal.level.orientation.down * -1,
				PlayGlobal.level.orientation.left * -1,
			};

			int i;
			GridObject obj = null;
			for(i = 0; i < directions.Length; i++)
            {
				obj = PlayGlobal.level.grid.Static_At(position.x + directions[i].x, position.y + directions[i].y, position.z + directions[i].z);
				if(obj != null) break;
            }

			if(obj != null)
            {
				fallable = false;
				grid.ground = true;

				sticking = true;
				// Corner motion is reset before the jelly mesh is hidden and the stuck asset is
				// shown.
				corners.Stop();

				assetStuck.SetActive(true);
				assetJelly.SetActive(false);

				particlesSpecial.Play();
			}
		}

		public void Stick_Stop()
        {
			sticking = false;
			fallable = true;
			grid.ground = false;

			assetStuck.SetActive(false);
			assetJelly.SetActive(true);

			particlesSpecial.Stop();

			Fall();
			// Upward push with a force between 3 and 6.
			corners.WobbleTop(PlayGlobal.level.orientation.down * -1, new Range(3,6));
		}

		public void History_Get(ref HistoryItem_JellyBianca oItem)
        {
			oItem.sticking = sticking;
        }

		public void History_Set(HistoryItem_JellyBianca oItem)
        { 
			// Transitions run only when the stored flag differs from the live one, so restoring an
			// unchanged state replays no effects.
			if(oItem.sticking && !sticking)
            {
				Stick();
            }
			else if(!oItem.sticking && sticking)
            {
				Stick_Stop();
            }
		}
	}
}
