/*
 * A float interval whose ends may come in either order. Lerp and Random run from from toward to
 * and are not clamped, while Clamp and In use the smaller end as the bottom.
 */
using UnityEngine;

[System.Serializable]
public class Range
{
	public float from;
	public float to;

	public float distance
	{
		// Negative when to is less than from.
		get { return to - from; }
	}

	public float max
	{
		get { return Mathf.Max(from, to); }
	}

	public Range()
	{
	}

	public Range(float pFrom, float pTo)
	{
		from = pFrom;
		to = pTo;
	}

	public float Random()
	{
		return Lerp(UnityEngine.Random.value);
	}

	public float Lerp(float pRatio)
	{
		return from + (to - from) * pRatio;
	}

	// from may be greater than to.
	public float Clamp(float pValue)
	{
		return Mathf.Clamp(pValue, Mathf.Min(from, to), Mathf.Max(from, to));
	}

	public bool In(float pValue)
	{
		return pValue >= Mathf.Min(from, to) && pValue <= Mathf.Max(from, to);
	}
}
