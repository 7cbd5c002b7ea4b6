/*
 * A jelly whose special action toggles data.canLift, or forces it on when specialAlwaysOn is set.
 * With lifting enabled, a move into a moveable Interactable that stands on something and has free
 * space above tips the jelly 90° onto that cell over 0.25 s. The object is raised one cell, and
 * the move finishes through Event_Move_Complete. History records only the special flag.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Jelly_Brawn : Jelly
	{
		float liftTimeTotal = .25f;
		public ParticleSystem particlesSpecial;
		public bool specialAlwaysOn;

		Vector3 _position;
		bool special;

		[HideInInspector]
		public bool lifting;

		int liftAxis;
		int liftDir;
		Vector3 liftTo;
		Vector3 liftFrom;
		float liftTime;
		Quaternion liftRotationFrom;
		Interactable liftObject;

		public override bool busy { get { return base.busy || lifting; } }

        public override void Awake()
        {
            base.Awake();
            gameObject.AddComponent<HistoryTarget_JellyBrawn>();
        }

        public override void Start()
		{
			base.Start();
			// An always-on jelly applies its special once at start, so lifting is enabled from the
			// first frame.
			if (specialAlwaysOn)
			{
				Special();
			}
		}

		protected override void Update()
        {
			base.Update();
			Lift_Update();
        }

        public override void Special()
		{
			if (specialAlwaysOn)
			{
				// In always-on mode base.Special is skipped: the event fires and the flag is
				// forced true rather than toggled.
				eventSpecial.Call(this);
				Special_Set(true);
			}
			else
			{
				base.Special();
				Special_Set(!special);
			}
		}

		void Special_Set(bool pSpecial)
		{
			special = pSpecial;
			data.canLift = special;
		}

		public override void Move(int pAxis, int pDir)
		{
			// Moves are ignored while moving, lifting or falling.
			if (!moving && !lifting && !falling)
			{
				Vector3 test = position;
				test[pAxis] += pDir;

				// behind is the cell above the target, snap is the target, and under is the cell
				// below the target.
				GridObject behind = PlayGlobal.level.grid.At(test.x + PlayGlobal.level.orientation.down.x * -1, test.y + PlayGlobal.level.orientation.down.y * -1, test.z + PlayGlobal.level.orientation.down.z * -1);
				GridObject snap = PlayGlobal.level.grid.At(test.x, test.y, test.z);
				GridObject under = PlayGlobal.level.grid.At(test.x + PlayGlobal.level.orientation.down.x, test.y + PlayGlobal.level.orientation.down.y, test.z + PlayGlobal.level.orientation.down.z);

				if (data.canLift && behind == null && under != null && snap != null && snap.GetComponent<Interactable>() != null && snap.GetComponent<Interactable>().moveable)
				{
					liftAxis = pAxis;
					liftDir = pDir;
					liftFrom = position;
					liftTo = test;
					liftRotationFrom = transform.rotation;
					liftObject = snap.GetComponent<Interactable>();
					// History is captured before any lift state changes.
					PlayGlobal.history.Capture();
					corners.Stop();
					liftTime = 0;
					lifting = true;
				}

				// Once a lift has started, the normal move is skipped.
				if (!lifting)
				{
					base.Move(pAxis, pDir);
				}
			}
		}

		protected virtual void Lift_Update()
		{
			if (lifting)
			{
				liftTime += Time.deltaTime;
				if(liftTime >= liftTimeTotal)
                {
					Lift_Interpolate(1);
					lifting = false;
					Event_Lift_Complete();
				}
                else
                {
					Lift_Interpolate(liftTime / liftTimeTotal);
				}
			}
		}

		protected virtual void Lift_Interpolate(float pRatio)
		{
			// A move along the left axis rolls around forward, and any other move rolls around
			// left, turning liftDir * 90° in total.
			if(liftAxis == PlayGlobal.level.orientation.leftIndex)
            {
				rotation = Quaternion.AngleAxis(pRatio * 90 * liftDir, PlayGlobal.level.orientation.forward) * liftRotationFrom;
			}
            else
            {
				rotation = Quaternion.AngleAxis(pRatio * 90 * liftDir, PlayGlobal.level.orientation.left) * liftRotationFrom;
			}
			
			position = Vector3.Lerp(liftFrom, liftTo, pRatio);

			const float startAngle = Mathf.PI/4;
			const float maxHeight = .5f;
			float cornerDistance = Mathf.Sqrt(Mathf.Pow(maxHeight, 2) + Mathf.Pow(maxHeight, 2));

			// The center rises as if pivoting on an edge at distance √(0.5²+0.5²) ≈ 0.707: at
			// ratio 0.5 it is (1 - 0.707) * 0.707 ≈ 0.21 up, and at ratio 1 it is back to 0.
			position[PlayGlobal.level.orientation.downIndex] += (Mathf.Sin(startAngle + Mathf.PI/2 * pRatio) - Mathf.Sin(startAngle)) * cornerDistance * PlayGlobal.level.orientation.downValue * -1;

			transform.position = position;
			transform.rotation = rotation;

			// The object keeps its other axes and rises from the jelly's height by ratio cells,
			// ending one cell above the target cell the jelly moves into.
			liftObject.position[PlayGlobal.level.orientation.downIndex] = position[PlayGlobal.level.orientation.downIndex] + pRatio * PlayGlobal.level.orientation.downValue * -1;
			liftObject.transform.position = liftObject.position;
		}

		public void Event_Lift_Complete()
		{
			Event_Move_Complete();
		}

		public void History_Get(ref HistoryItem_JellyBrawn oItem)
		{
			oItem.special = special;
		}

		public void History_Set(HistoryItem_JellyBrawn oItem)
		{
			if (oItem.special && !special)
			{
				Special_Set(true);
			}
			else if (!oItem.special && special)
			{
				Special_Set(false);
			}
		}

	}
}
