/*
 * A vector interval; Lerp runs from from toward to, unclamped.
 */
using UnityEngine;

[System.Serializable]
public class RangeVector3
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 Lerp(float pRatio)
	{
		return from + (to - from) * pRatio;
	}
}
