/*
 * Chooses the quality tier for this screen at start: the profiles, sorted by their largest pixel
 * count, give the first one that holds the screen's pixels (the largest one when none does), and
 * its quality level is applied. qualitySetting is the tier the quality resources follow.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeLio
{
	public class QualityManager : MonoBehaviour
	{
		public static QualityManager instance;

		public List<QualityPixelCount> profiles;

		[HideInInspector]
		public QualityPixelCount profile;
		[HideInInspector]
		public int qualitySetting;

		protected virtual void Awake()
		{
			instance = this;
			Set();
		}

		protected virtual void OnDestroy()
		{
			if (instance == this)
			{
				instance = null;
			}
		}

		public virtual void Set()
		{
			int oPixels = Screen.width * Screen.height;

			profiles.Sort(QualityPixelCount.Sort);
			profile = profiles.Find(oFind => oPixels <= oFind.pixels.max);
			if (profile == null && profiles.Count > 0)
			{
				profile = profiles[profiles.Count - 1];
			}

			if (profile != null)
			{
				QualitySettings.SetQualityLevel(profile.quality.index);
			}
			qualitySetting = QualitySettings.GetQualityLevel();
		}
	}
}
