/*
 * Zoom button that shows the zoom-in graphic when Set gets true and the zoom-out graphic
 * otherwise.
 */
using UnityEngine;

namespace BrivoMex
{
	public class PlayUIZoom : GameUIButtonScale 
	{
		public GameObject zoomIn;
		public GameObject zoomOut;
		
		public void Set(bool pZoomIn)
		{
			zoomIn.SetActive(pZoomIn);
			zoomOut.SetActive(!pZoomIn);
		}
	}
}
