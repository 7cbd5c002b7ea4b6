/*
 * One quality row: Set keeps the QualitySettings index that the video panel applies on release and
 * shows the name, and Select switches the background between the two inspector colors.
 */
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings_Video_QualityItem : MonoBehaviour
	{
		public TextMeshPro textName;
		public InputColliderTouchButton button;
		public tk2dBaseSprite background;

		public Color colorDefault;
		public Color colorSelected;

		[HideInInspector]
		public int index;

		private bool isSelected;

		public void Set(string pName, int pIndex)
		{
			index = pIndex;
			// Shows the name without its first four characters; names must be at least four
			// characters long or Substring throws.
			textName.text = pName.Substring(4);
			Render();
		}

		public void Select(bool pSelect)
		{
			isSelected = pSelect;
			Render();
		}

		private void Render()
		{
			background.color = isSelected ? colorSelected : colorDefault;
		}
	}
}
