using System.Collections.Generic;
using UnityEngine;

public static class CurveHelper
{
	// Bezier curve of any order through its control points (3: quadratic, 4: cubic).
	public static Vector3 Bezier_At(Vector3[] pPoints, float pRatio)
	{
		Vector3[] oPoints = (Vector3[])pPoints.Clone();
		for (int n = oPoints.Length - 1; n > 0; n--)
		{
			for (int i = 0; i < n; i++) oPoints[i] = oPoints[i] + (oPoints[i + 1] - oPoints[i]) * pRatio;
		}
		return oPoints[0];
	}

	public static float Path_GetDistance(Vector3[] pPath)
	{
		float rDistance = 0;
		for (int i = 1; i < pPath.Length; i++) rDistance += Vector3.Distance(pPath[i - 1], pPath[i]);
		return rDistance;
	}

	// pCount points spaced evenly along the path, from its first point to its last.
	public static Vector3[] Path_Resample(Vector3[] pPath, int pCount)
	{
		Vector3[] rPath = new Vector3[pCount];
		float oStep = Path_GetDistance(pPath) / Mathf.Max(pCount - 1, 1);
		float oWalked = 0;
		int oIndex = 1;
		for (int i = 0; i < pCount; i++)
		{
			float oAt = oStep * i;
			while (oIndex < pPath.Length - 1 && oWalked + Vector3.Distance(pPath[oIndex - 1], pPath[oIndex]) < oAt)
			{
				oWalked += Vector3.Distance(pPath[oIndex - 1], pPath[oIndex]);
				oIndex++;
			}
			float oLength = Vector3.Distance(pPath[oIndex - 1], pPath[oIndex]);
			rPath[i] = Vector3.Lerp(pPath[oIndex - 1], pPath[oIndex], oLength > 0 ? (oAt - oWalked) / oLength : 0);
		}
		return rPath;
	}

	// Cuts every corner sharper than pAngle degrees into two points, pIterations times.
	public static Vector3[] Path_SmoothCorners(Vector3[] pPath, float pAngle, int pIterations)
	{
		for (int n = 0; n < pIterations; n++)
		{
			List<Vector3> oPath = new List<Vector3> { pPath[0] };
			for (int i = 1; i < pPath.Length - 1; i++)
			{
				if (Vector3.Angle(pPath[i] - pPath[i - 1], pPath[i + 1] - pPath[i]) > pAngle)
				{
					oPath.Add(Vector3.Lerp(pPath[i], pPath[i - 1], 0.25f));
					oPath.Add(Vector3.Lerp(pPath[i], pPath[i + 1], 0.25f));
				}
				else oPath.Add(pPath[i]);
			}
			if (pPath.Length > 1) oPath.Add(pPath[pPath.Length - 1]);
			pPath = oPath.ToArray();
		}
		return pPath;
	}

	// The eased ratio runs along the whole path, waypoint to waypoint.
	public static void Path_Lerp(float pRatio, Orientation3D[] pPath, TweenHelper.EaseType pEase, ref Orientation3D pResult)
	{
		float oAt = TweenHelper.Ease(0, pPath.Length - 1, pRatio, pEase);
		int oIndex = Mathf.Clamp((int)oAt, 0, Mathf.Max(pPath.Length - 2, 0));
		Orientation3D.Lerp(pPath[oIndex], pPath[Mathf.Min(oIndex + 1, pPath.Length - 1)], oAt - oIndex, ref pResult);
	}
}
