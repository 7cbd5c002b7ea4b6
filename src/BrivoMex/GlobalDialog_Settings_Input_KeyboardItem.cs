/*
 * One row of the rebinding list: Set keeps the binding and shows its name and its ToString text,
 * and the input panel reads data back from the row when its button is released.
 */
using BrivoMex.Data;
using TMPro;
using UnityEngine;

namespace BrivoMex
{
	public class GlobalDialog_Settings_Input_KeyboardItem : MonoBehaviour
	{
		public TextMeshPro textAction;
		public TextMeshPro textKey;
		public InputColliderTouchButton button;

		[HideInInspector]
		public DataPlayerInputKey data;

		public void Set(DataPlayerInputKey pKey)
		{
			data = pKey;
			textAction.text = data.name;
			textKey.text = data.ToString();
		}
	}
}
