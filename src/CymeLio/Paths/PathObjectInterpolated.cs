/*
 * Joins each pair of consecutive points with a four-point curve, then resamples it to resolution.
 * The inner control points lie along the start point's forward direction and against the end
 * point's forward direction. With fewer than two points, the sample buffer stays empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace CymeLio.Paths
{
    public class PathObjectInterpolated : PathObject 
    {
        public Int32 resolution;
        public Int32 samplesPerCurve;
        public Single controlPointSize;
        
        public override void Make()
        {
            List<Vector3> buffer = new List<Vector3>();

            Vector3[] curvePoints;

            if (points.Length >= 2)
            {
                for (Int32 i = 1; i < points.Length; i++)
                {
                    Vector3 start = points[i - 1].position;
                    Vector3 finish = points[i].position;

                    Vector3 startForward = points[i - 1].forward;
                    Vector3 finishForward = points[i].forward * -1;

                    Single dist = Vector3.Distance(start, finish);

                    curvePoints = new Vector3[]
                    {
                        start,
                        start + startForward * dist * controlPointSize,
                        finish + finishForward * dist * controlPointSize,
                        finish,
                    };

                    for (Int32 c = 0; c < samplesPerCurve; c++)
                    {
                        // The ratio stops short of 1, so each shared end point appears once; the
                        // last point is added after the loop.
                        Single ratio = (Single)c / (Single)samplesPerCurve;
                        Vector3 curveSample = CurveHelper.Bezier_At(curvePoints, ratio);
                        buffer.Add(curveSample);
                    }
                }

                buffer.Add(points[points.Length - 1].position);
            }

            path = buffer.ToArray();

            path = CurveHelper.Path_Resample(path, resolution);
        }

        #region Editor

        #endregion
    }
}
