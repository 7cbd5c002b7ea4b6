/*
 * Easing curves picked by EaseType, where each curve maps a 0 to 1 ratio onto a value between two
 * ends, plus a lookup of Tweener components by their id. Ease picks its curve from EaseMethods by
 * the enum's numeric value, and tweeners cache the same array entry themselves.
 */
using UnityEngine;

public static class TweenHelper
{
	public enum EaseType
	{
		Linear,
		QuadraticIn,
		CubicIn,
		CubicInOut,
		ExponentialOut,
		ElasticOut,
		BounceOut
	}

	public delegate float EaseMethod(float pFrom, float pTo, float pRatio);

	/// <summary>
	/// The order must match EaseType, since a type's numeric value is its index here.
	/// </summary>
	public static readonly EaseMethod[] EaseMethods = new EaseMethod[]
	{
		Ease_Linear,
		Ease_Quadratic_In,
		Ease_Cubic_In,
		Ease_Cubic_InOut,
		Ease_Exponential_Out,
		Ease_Elastic_Out,
		Ease_Bounce_Out
	};

	public static float Ease(float pFrom, float pTo, float pRatio, EaseType pType)
	{
		// A value outside the enum's listed members throws an index error.
		return EaseMethods[(int)pType](pFrom, pTo, pRatio);
	}

	public static Tweener FindFromName(GameObject pObject, string pName)
	{
		if (string.IsNullOrEmpty(pName))
		{
			return null;
		}

		// Searches the object itself and all of its children, inactive ones included; when ids
		// repeat, the first one found is returned.
		Tweener[] oTweeners = pObject.GetComponentsInChildren<Tweener>(true);
		for (int i = 0; i < oTweeners.Length; i++)
		{
			if (oTweeners[i].id == pName)
			{
				return oTweeners[i];
			}
		}
		return null;
	}

	private static float Ease_Linear(float pFrom, float pTo, float pRatio)
	{
		return pFrom + (pTo - pFrom) * pRatio;
	}

	private static float Ease_Quadratic_In(float pFrom, float pTo, float pRatio)
	{
		return pFrom + (pTo - pFrom) * pRatio * pRatio;
	}

	private static float Ease_Cubic_In(float pFrom, float pTo, float pRatio)
	{
		return pFrom + (pTo - pFrom) * pRatio * pRatio * pRatio;
	}

	private static float Ease_Cubic_InOut(float pFrom, float pTo, float pRatio)
	{
		// Cubic ease in for the first half and mirrored for the second, both giving 0.5 at the
		// midpoint. Example: 0.25 gives 0.0625, and 0.75 gives 1 - 0.5³ × 0.5 = 0.9375.
		float oRatio = pRatio < 0.5f ? 4f * pRatio * pRatio * pRatio : 1f - Mathf.Pow(2f - 2f * pRatio, 3f) * 0.5f;
		return pFrom + (pTo - pFrom) * oRatio;
	}

	private static float Ease_Exponential_Out(float pFrom, float pTo, float pRatio)
	{
		// The curve only reaches 1 - 2⁻¹⁰ at ratio 1, so the end is returned exactly.
		return pRatio >= 1f ? pTo : pFrom + (pTo - pFrom) * (1f - Mathf.Pow(2f, -10f * pRatio));
	}

	public static float Ease_Elastic_Out(float pFrom, float pTo, float pRatio)
	{
		if (pRatio <= 0f || pRatio >= 1f)
		{
			// Pins the ends, so unlike the other curves this one does not run past 0 or 1.
			return pRatio <= 0f ? pFrom : pTo;
		}
		// Overshoots past pTo and swings back with a shrinking amplitude.
		return pFrom + (pTo - pFrom) * (1f + Mathf.Pow(2f, -10f * pRatio) * Mathf.Sin((pRatio * 10f - 0.75f) * (2f * Mathf.PI / 3f)));
	}

	private static float Ease_Bounce_Out(float pFrom, float pTo, float pRatio)
	{
		float oRatio;
		// Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75, each arc peaking at 1 and each
		// later dip shallower. Example: 0.5 falls in the second arc, where 0.5 - 1.5/2.75 ≈
		// -0.0455 gives 7.5625 × 0.00207 + 0.75 ≈ 0.766.
		if (pRatio < 1f / 2.75f)
		{
			// 7.5625 is 2.75², so this arc reaches exactly 1 at 1/2.75.
			oRatio = 7.5625f * pRatio * pRatio;
		}
		else if (pRatio < 2f / 2.75f)
		{
			pRatio -= 1.5f / 2.75f;
			oRatio = 7.5625f * pRatio * pRatio + 0.75f;
		}
		else if (pRatio < 2.5f / 2.75f)
		{
			pRatio -= 2.25f / 2.75f;
			oRatio = 7.5625f * pRatio * pRatio + 0.9375f;
		}
		else
		{
			pRatio -= 2.625f / 2.75f;
			oRatio = 7.5625f * pRatio * pRatio + 0.984375f;
		}
		return pFrom + (pTo - pFrom) * oRatio;
	}
}
