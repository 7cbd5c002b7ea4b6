/*
 * Fills the TextMeshPro on this object with the localized string for languageKey. It reads the
 * string in Awake and displays it in Start, and it re-reads and redraws whenever Localizer raises
 * its refresh event. It unsubscribes from that event on destroy.
 */
using UnityEngine;
using TMPro;

namespace CymeLio.Localization
{
	[RequireComponent(typeof(TextMeshPro))]
    public class LocalizerTMPro : MonoBehaviour 
	{
		public string languageKey;

		private string textValue = "<NOT SET>";

		private TextMeshPro textContainer;

		void Awake()
		{
			textContainer = GetComponent<TextMeshPro>();
			GetValue();
			Events_Set();
		}

		protected virtual void Start()
		{
			Render();
		}

		void OnDestroy()
		{
			Events_Clear();
		}

        protected virtual void GetValue()
		{
			// If no Localizer exists yet at Awake, "<NOT SET>" stays shown until a refresh event
			// arrives.
			if(Localizer.instance != null)
			{
				textValue = Localizer.instance.Get(languageKey);
			}
		}
	
		protected virtual void Render()
		{
		    textContainer.text = textValue;
		}

		void Events_Set()
		{
			EventManager.AddListener(Localizer.EVENT_REFRESH,Event_Refresh);
		}

		void Events_Clear()
		{
			EventManager.RemoveListener(Localizer.EVENT_REFRESH,Event_Refresh);
		}

		void Event_Refresh(object pData)
		{
			GetValue();
			Render();
		}
	
	}
}
