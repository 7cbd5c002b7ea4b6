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
			// Shows the name without its four-character prefix; a name no longer than that is
			// shown whole.
			textName.text = pName.Length > 4 ? pName.Substring(4) : pName;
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
