/*
 * Builds path by sampling CurveHelper.Bezier_At over overlapping triples from an odd count of at
 * least three points, then resamples it to resolution. Each triple shares its end point with the
 * next one. With 5 points, triples (0,1,2) and (2,3,4) are sampled samplesPerCurve times each, and
 * the final point is added at the end. Any other count logs an error and leaves path empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using System.IO;

namespace CymeLio.Paths
{
    public class PathObjectBezier : PathObject 
    {
        public Int32 resolution;
        public Int32 samplesPerCurve;
        
        public override void Make()
        {
            List<Vector3> buffer = new List<Vector3>();

            Vector3[] curvePoints;
            if (points.Length % 2 == 1 && points.Length >= 3)
            {
                for (Int32 i = 2; i < points.Length; i += 2)
                {
                    curvePoints = new Vector3[] { points[i - 2].transform.position, points[i - 1].transform.position, points[i].transform.position };

                    for (Int32 c = 0; c < samplesPerCurve; c++)
                    {                        
                        // c stops at samplesPerCurve − 1, so the ratio never reaches 1 and no
                        // shared end point is added twice.
                        Single ratio = (Single)c / (Single)samplesPerCurve;
                        Vector3 curveSample = CurveHelper.Bezier_At(curvePoints, ratio);
                        buffer.Add(curveSample);
                    }
                }

                buffer.Add(points[points.Length - 1].transform.position);
            }
            else { Debug.LogError("PathObjectBezier: Path needs 3 or more points and for their to be an ODD number of points."); }

            path = buffer.ToArray();

            if (path.Length >= 2)
            {
                path = CurveHelper.Path_Resample(path, resolution);
            }
            else{ Debug.LogError("PathObjectBezier: Path needs 2 or more points and for teh points to."); }
        }

        #region Editor

        #endregion
    }
}
