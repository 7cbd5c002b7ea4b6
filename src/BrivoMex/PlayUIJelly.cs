/*
 * Selector button for one jelly. Set binds the jelly and tints the background with its type's data
 * colour. Select shows the content at full size with running particles when chosen, and at 80%
 * scale in x and y with stopped particles otherwise.
 */
using UnityEngine;

namespace BrivoMex
{
	public class PlayUIJelly : GameUIButtonScale 
	{
		private static readonly Vector3 SCALE_UNSELECTED = new Vector3(0.8f, 0.8f, 1.0f);
		public tk2dBaseSprite background;
		public tk2dBaseSprite brain;
		public ParticleSystem selected;
		public Transform content;
		
		[HideInInspector]
		public Jelly jelly;
		
		public void Set(Jelly pJelly)
		{
			jelly = pJelly;
			background.color = GlobalReference.data.jellies.FromType(jelly.type).color;
		}
		
		public void Select(bool pSelected)
		{
			content.localScale = pSelected ? Vector3.one : SCALE_UNSELECTED;
			selected.gameObject.SetActive(pSelected);
			if(pSelected)
			{
				selected.Play();
			}
			else
			{
				selected.Stop();
			}
		}
	}
}
