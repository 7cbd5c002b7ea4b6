/*
 * Makes random hexadecimal ids and wraps euler angles.
 */
using System;

public static class MathHelper
{
	public static string UniqueID()
	{
		return Guid.NewGuid().ToString("N");
	}

	public static string ShortUniqueID()
	{
		// Keeps the first 8 of the 32 hex digits, so these ids repeat far sooner than full ones.
		return Guid.NewGuid().ToString("N").Substring(0, 8);
	}

	// Lerps an euler angle the short way round.
	public static float EulerWrap(float pFrom, float pTo, float pRatio)
	{
		float oDelta = (pTo - pFrom) % 360f;
		// Example: from 350 to 10 gives -340, which turns into +20, so ratio 0.5 gives 360.
		if (oDelta > 180f) oDelta -= 360f;
		else if (oDelta < -180f) oDelta += 360f;
		return pFrom + oDelta * pRatio;
	}

	public static float EulerWrap360(float pAngle)
	{
		float rAngle = pAngle % 360f;
		// % keeps the sign of its left side, so -90 gives -90, which turns into 270.
		return rAngle < 0 ? rAngle + 360f : rAngle;
	}
}
