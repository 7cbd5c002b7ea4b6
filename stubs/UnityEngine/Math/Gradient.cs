// Stand-in for UnityEngine's Gradient and its keys (engine not available here).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		/// <summary>
		/// Always blends between keys, while Unity's Gradient also has a mode that steps between
		/// keys when set to Fixed, which this stub lacks.
		/// </summary>
		public Color Evaluate(float time)
		{
			Color c = Color.white;
			if (colorKeys != null && colorKeys.Length > 0)
			{
				GradientColorKey[] k = (GradientColorKey[])colorKeys.Clone();
				Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
				c = k[0].color;
				for (int i = 1; i < k.Length; i++)
				{
					if (time <= k[i - 1].time) break;
					c = time >= k[i].time ? k[i].color : Color.LerpUnclamped(k[i - 1].color, k[i].color, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
				}
			}
			float a = 1f;
			if (alphaKeys != null && alphaKeys.Length > 0)
			{
				GradientAlphaKey[] k = (GradientAlphaKey[])alphaKeys.Clone();
				Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
				a = k[0].alpha;
				for (int i = 1; i < k.Length; i++)
				{
					if (time <= k[i - 1].time) break;
					a = time >= k[i].time ? k[i].alpha : Mathf.LerpUnclamped(k[i - 1].alpha, k[i].alpha, (time - k[i - 1].time) / (k[i].time - k[i - 1].time));
				}
			}
			c.a = a;
			return c;
		}
	}
}
