/*
 * A jelly whose special action toggles data.canPush, or forces it on at start and on every special
 * when specialAlwaysOn is set. History saves and restores only the flag.
 */
using UnityEngine;

namespace BrivoMex
{
	public class Jelly_Brute : Jelly
	{
		public bool specialAlwaysOn;
		bool special;

		public override void Awake()
        {
			base.Awake();
			gameObject.AddComponent<HistoryTarget_JellyBrute>();
		}

		public override void Start()
		{
			base.Start();
			if (specialAlwaysOn)
			{
				Special();
			}
		}

		public override void Special()
		{
			if (specialAlwaysOn)
			{
				eventSpecial.Call(this);
				Special_Set(true);
			}
			else
			{
				base.Special();
				// base.Special runs only in toggle mode; the always-on branch fires eventSpecial
				// directly.
				Special_Set(!special);
			}
		}

		void Special_Set(bool pSpecial)
		{
			special = pSpecial;
			data.canPush = special;
		}

		public void History_Get(ref HistoryItem_JellyBrute oItem)
		{
			oItem.special = special;
		}

		public void History_Set(HistoryItem_JellyBrute oItem)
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
