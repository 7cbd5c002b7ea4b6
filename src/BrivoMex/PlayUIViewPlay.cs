/*
 * Play panel that, on waking, moves the time cookies button to the view button's position and
 * hides the view and flip buttons.
 */
using UnityEngine;


namespace BrivoMex
{
	public class PlayUIViewPlay : PlayUIView 
	{
		public GameObject buttonView;
		public GameObject buttonFlip;
		public GameObject buttonTimeCookies;
		
		protected override void Awake()
		{
			base.Awake();
			buttonTimeCookies.transform.localPosition = buttonView.transform.localPosition;
			buttonView.SetActive(false);
			buttonFlip.SetActive(false);
		}
	}
}
