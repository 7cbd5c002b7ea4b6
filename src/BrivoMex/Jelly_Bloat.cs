/*
 * A jelly whose special action stretches its top one cell upward, against the level's down
 * direction, over half a second and carries anything above along. Bloat checks for room and starts
 * the animation. Update drives Bloat_Update and Bloat_Interpolate, and Event_Bloat_Complete then
 * marks the jelly bloated and enlarges its grid volume. Unbloat, which a flip also triggers,
 * squishes the corners and resets the volume. Moves are refused while bloating or bloated.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Jelly_Bloat : Jelly
	{
		RangeVector3 bloatDelta = new RangeVector3();
		float bloatTimeTotal = .5f;
		/// <summary>
		/// Top corners captured when a bloat starts; their transform fields point at the live
		/// bones, so the animation moves the real mesh.
		/// </summary>
		JellyCorners.JellyCorner[] bloatCorners = new JellyCorners.JellyCorner[4];
		Vector3 _position;

		[HideInInspector]
		public bool bloating;
		[HideInInspector]
		public bool bloated;

		/// <summary>
		/// Jelly or interactable carried on top during the animation; it is cleared when the bloat
		/// completes.
		/// </summary>
		Base3D bloatPassenger;
		float bloatTime;

		public override bool busy { get { return base.busy || bloating; } }

		public override void Awake()
        {
			base.Awake();

			gameObject.AddComponent<HistoryTarget_JellyBloat>();
        }

        protected override void Update()
		{
			base.Update();
			Bloat_Update();
		}

		public override void Special()
		{
			base.Special();

			if (bloated)
            {
				Unbloat();
			}
			else
            {
				Bloat();
            }
		}

		public override void Move(int pAxis, int pDir)
        {
			if(!bloated && !bloating)
            {
				base.Move(pAxis, pDir);
			}
        }

		public void Bloat()
        {
			bool valid = false;
			Vector3 testPos = position + PlayGlobal.level.orientation.down * -1;
			bloatPassenger = null;

			// The bloat is valid if the cell above is empty, or if it holds a Jelly or
			// Interactable and the cell two above is empty; any other occupant blocks it.
			GridObject snap = PlayGlobal.level.grid.At(testPos.x, testPos.y, testPos.z);
			if (snap != null)
			{
				if (snap.GetComponent<Jelly>() != null || snap.GetComponent<Interactable>() != null)
				{
					// If there is a jelly, check if it can go another
					// space, if not dont bloat
					bloatPassenger = snap.GetComponent<Base3D>();

					testPos = position + PlayGlobal.level.orientation.down * -2;
					snap = PlayGlobal.level.grid.At(testPos.x, testPos.y, testPos.z);
					if (snap == null)
					{
						valid = true;
					}
				}

			}
			else
			{
				valid = true;
			}

			if (valid)
			{

				bloatTime = 0;
				bloatDelta.from = position;
				bloatDelta.to = position + PlayGlobal.level.orientation.down * -1;

				bloatCorners = corners.GetTop();
				corners.Stop();

				if (bloatPassenger != null)
				{
					if (bloatPassenger.GetComponent<Jelly>() != null)
					{
						// The passenger is kept from falling while it is carried, and
						// Event_Bloat_Complete makes it fallable again.
						bloatPassenger.GetComponent<Jelly>().fallable = false;
					}
					if (bloatPassenger.GetComponent<Interactable>() != null)
					{
						bloatPassenger.GetComponent<Interactable>().fallable = false;
					}
				}

				bloating = true;
			}
            else
			{
				bloatPassenger = null;
			}
        }

		void Bloat_Update()
		{
			if (bloating)
			{
				bloatTime += Time.deltaTime;
				// The last frame interpolates at exactly 1, so the top lands on the target before
				// the completion event.
				if (bloatTime >= bloatTimeTotal)
				{
					Bloat_Interpolate(1);
					bloating = false;
					Event_Bloat_Complete();
				}
				else
				{
					Bloat_Interpolate(bloatTime / bloatTimeTotal);
				}
			}
		}

		void Bloat_Interpolate(float pRatio)
		{
			
			int i;

			// Sine ease-out: at ratio 0.5 the ease is sin(π/4) ≈ 0.71, so about 71% of the rise is
			// done halfway through.
			float ease = Mathf.Sin(pRatio * Mathf.PI * .5f);
			_position = bloatDelta.Lerp(ease);

			for(i  = 0; i < bloatCorners.Length; i++)
            {
				// Only the captured top bones follow _position; the jelly's own position field
				// stays put, so the body stretches.
				bloatCorners[i].transform.position = _position + transform.TransformDirection(bloatCorners[i].origen);
			}

			if (bloatPassenger != null)
            {
				// The passenger stays one cell above the eased top.
				bloatPassenger.position = _position + PlayGlobal.level.orientation.down * -1; ;
				bloatPassenger.transform.position = bloatPassenger.position;
			}

		}

		/// <summary>
		/// Also cancels a bloat still in progress, because bloating is cleared too.
		/// </summary>
		public void Unbloat()
		{
			bloated = false;
			bloating = false;
			bloatPassenger = null;

			corners.Squish();
			grid.Volume_Reset();
		}

		public void History_Get(ref HistoryItem_JellyBloat oItem)
		{
			oItem.bloated = bloated;
		}

		/// <summary>
		/// Restoring a bloated state runs the full Bloat check and animation again, so it can fail
		/// if the space above is now blocked.
		/// </summary>
		public void History_Set(HistoryItem_JellyBloat oItem)
		{
			if (oItem.bloated && !bloated)
			{
				Bloat();
			}
			else if (!oItem.bloated && bloated)
			{
				Unbloat();
			}
		}


		public void Event_Bloat_Complete()
		{
			// The up direction is turned into the jelly's local axes before being added to the
			// grid volume.
			Vector3 localDown = PlayGlobal.level.orientation.down * -1;
			localDown = transform.InverseTransformDirection(localDown);
			bloated = true;
			grid.Volume_Add(localDown);

			if (bloatPassenger != null)
			{
				if (bloatPassenger.GetComponent<Jelly>() != null)
				{
					bloatPassenger.GetComponent<Jelly>().fallable = true;
				}
				if (bloatPassenger.GetComponent<Interactable>() != null)
				{
					bloatPassenger.GetComponent<Interactable>().fallable = true;
				}
				bloatPassenger = null;
			}

		}

		protected override void Event_Flip_Complete(object pData)
        {
			base.Event_Flip_Complete(pData);

			if(bloated)
            {
				Unbloat();
            }

        }
		

	}
}
