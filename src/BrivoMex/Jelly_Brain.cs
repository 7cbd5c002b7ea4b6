/*
 * A jelly that, every frame, looks for a BlockComputer in the six face-adjacent cells. It
 * activates a newly found computer and deactivates the previous one when the adjacent computer
 * changes. Its special action runs only next to a computer, and then executes it.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Jelly_Brain : Jelly
	{
		const string SPEECH_COMPUTER = "Speech_Brain_Computer";

		/// <summary>
		/// The order of these offsets sets which computer wins when several are adjacent.
		/// </summary>
		static readonly Vector3[] OFFSETS = {
			new Vector3( 0f, 0f, - 1f ),
			new Vector3( 0f, - 1f, 0f ),
			new Vector3( - 1f, 0f, 0f ),
			new Vector3( 1f, 0f, 0f ),
			new Vector3( 0f, 1f, 0f ),
			new Vector3( 0f, 0f, 1f ),
		};

		BlockComputer computer;
		BlockComputer computerPrevious;


		protected override void Update()
		{
			base.Update();
			FindComputer();
		}

		public override void Special()
		{
			if (computer != null)
			{
				base.Special();
				computer.Execute();
			}
		}

		void FindComputer()
		{
			int i;
			GridObject obj = null;
			computerPrevious = computer;
			computer = null;

			for(i = 0; i < OFFSETS.Length; i++)
            {
				obj = PlayGlobal.level.grid.At( position.x + OFFSETS[i].x, position.y + OFFSETS[i].y, position.z + OFFSETS[i].z);
				if(obj != null)
                {
					// An occupant without a BlockComputer leaves computer null, and the scan
					// continues.
					computer = obj.gameObject.GetComponent<BlockComputer>();
					if (computer != null) break;
				}

            }

			if(computer != null && computer != computerPrevious)
            {
				computer.Activate(this);
			}
			// Deactivating only on change keeps a computer that stays adjacent active across
			// frames.
			if(computerPrevious != null && computer != computerPrevious)
            {
				computerPrevious.Deactivate();
			}
		}

	}
}
