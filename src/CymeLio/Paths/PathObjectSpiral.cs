/*
 * Generates samples + 1 points that wind from start to finish. The radius and angle curves shape a
 * sideways offset, and the distribution curve remaps where each sample sits along the start–finish
 * blend. The result is resampled to resolution. If either transform is missing, path keeps its
 * previous value.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace CymeLio.Paths
{
    public class PathObjectSpiral : PathObject 
    {
        public Transform start;
        public Transform finish;
        public Int32 samples;
        public Int32 resolution;
        public AnimationCurve radius;
        public AnimationCurve angle;
        public AnimationCurve distribution;
        
        public override void Make()
        {
            List<Vector3> buffer = new List<Vector3>();

            Single bufferRadius = 500;
            Single bufferAngle;
            Single bufferDistribution;
            Vector3 bufferVector = new Vector3();

            if (start != null && finish != null)
            {
                buffer = new List<Vector3>();
                for (Int32 i = 0; i <= samples; i++)
                {
                    // The ratio runs from 0 to 1 inclusive: samples = 4 gives 0, 0.25, 0.5, 0.75
                    // and 1.
                    bufferDistribution = (Single)i / (Single)samples;
                    bufferRadius = radius.Evaluate(bufferDistribution);
                    bufferAngle = angle.Evaluate(bufferDistribution);
                    bufferDistribution = distribution.Evaluate(bufferDistribution);
                    // The blended orientation is spun by the angle curve around its forward axis,
                    // and the point is then pushed out along that frame's left by radius.
                    Quaternion rotation = Quaternion.Lerp(start.rotation, finish.rotation, bufferDistribution) * Quaternion.AngleAxis(bufferAngle, Vector3.forward);
                    bufferVector = Vector3.Lerp(start.position, finish.position, bufferDistribution);
                    bufferVector += rotation * Vector3.left * bufferRadius;
                    buffer.Add(bufferVector);
                }

                path = buffer.ToArray();

                path = CurveHelper.Path_Resample(path, resolution);
            }

            #region Editor
            #endregion
        }
    }
}
