/*
 * One resolution row: Set keeps the Resolution that the video panel applies on release and shows
 * its width and height as separate texts. Select switches the background between default and
 * selected colors. Resolutions_Refresh compares data with the current screen to choose which row
 * is highlighted.
 */
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings_Video_ResolutionItem : MonoBehaviour
	{
		public TextMeshPro textWidth;
		public TextMeshPro textHeight;
		public InputColliderTouchButton button;
		public tk2dBaseSprite background;

		public Color colorDefault;
		public Color colorSelected;

		/// <summary>
		/// Only width and height are shown, but the whole value is handed to Resolution_Set when
		/// the row is pressed.
		/// </summary>
		[HideInInspector]
		public Resolution data;

		private bool isSelected;

		public void Set(Resolution pResolution)
		{
			data = pResolution;
			textWidth.text = pResolution.width.ToString();
			textHeight.text = pResolution.height.ToString();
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
