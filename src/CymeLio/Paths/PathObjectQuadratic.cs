/*
 * Builds path from four-point curves over an even count of at least four points. It can then
 * smooth corners, and it resamples to resolution unless dontResample is set. The first curve uses
 * points 0 to 3, and each later pair of points adds a curve starting where the previous one ended.
 * Any other count logs a warning and leaves path empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using System.IO;

namespace CymeLio.Paths
{
    public class PathObjectQuadratic : PathObject 
    {
        [Header("Smoothing")]
        public Boolean smooth;
        public Single smoothAngle = 30;
        public Int32 smoothInterations = 5;

        [Header("Sampling")]
        public Boolean dontResample;
        public Int32 resolution = 100;
        public Int32 samplesPerCurve = 10;
        
        public override void Make()
        {
            List<Vector3> buffer = new List<Vector3>();

            Vector3[] curvePoints;
            
            if (points.Length >= 4 && (points.Length - 4) % 2 == 0)
            {
                for (Int32 i = 3; i < points.Length; i += 2)
                {
                    if (i == 3)
                    {
                        curvePoints = new Vector3[] { points[i - 3].transform.position, points[i - 2].transform.position, points[i - 1].transform.position, points[i].transform.position };
                    }
                    else
                    {
                        // The second control point mirrors the previous curve's last control point
                        // through the shared end point, which keeps the direction continuous. With
                        // 6 points, the second curve is p3, p3 + (p3 − p2), p4, p5.
                        Vector3 lastLastMidPoint = (points[i - 2].transform.position - points[i - 3].transform.position);
                        lastLastMidPoint = points[i - 2].transform.position + lastLastMidPoint;

                        curvePoints = new Vector3[] { points[i - 2].transform.position, lastLastMidPoint, points[i - 1].transform.position, points[i].transform.position };
                    }

                    for (Int32 c = 0; c < samplesPerCurve; c++)
                    {
                        // The ratio stops short of 1 so shared end points aren't repeated; the
                        // last point is added after the loop.
                        Single ratio = (Single)c / (Single)samplesPerCurve;
                        Vector3 curveSample = CurveHelper.Bezier_At(curvePoints, ratio);
                        buffer.Add(curveSample);
                    }
                }

                buffer.Add(points[points.Length - 1].transform.position);
            }
            else { Debug.LogWarning("PathObjectBezier: Path needs 3 or more points and for their to be an ODD number of points."); }

            path = buffer.ToArray();

            if(smooth)
            {
                // Smoothing runs before resampling, so resolution applies to the smoothed path.
                path = CurveHelper.Path_SmoothCorners(path, smoothAngle, smoothInterations);
            }

            if (!dontResample)
            {
                if (path.Length >= 2)
                {
                    path = CurveHelper.Path_Resample(path, resolution);
                }
                else { Debug.LogWarning("PathObjectBezier: Path needs 2 or more points and for the points to."); }
            }
        }

        #region Editor

        #endregion
    }
}
