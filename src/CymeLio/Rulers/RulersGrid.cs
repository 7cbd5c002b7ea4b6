/*
 * Fills points with grid positions, built either from three stepped dimensions or from a
 * hierarchy's transforms. Generate empties the list first, so each call replaces the previous
 * result.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace CymeLio.Rulers
{
    public class RulersGrid : MonoBehaviour 
    {
        public enum Method
        {
            Dimentions,
            Transforms
        }
        
        public Boolean draw = true;
        public Method method;
        public Single scale = 10;
        public Color color = Color.white;

        [Header("Dimention A")]
        public Int32 dimentionASteps = 1;
        public Vector3 dimentionAFrom;
        public Vector3 dimentionATo;
        
        [Header("Dimention B")]
        public Int32 dimentionBSteps = 1;
        public Int32 dimentionBModulus = 1;
        public Vector3 dimentionBFrom;
        public Vector3 dimentionBTo;
        public Vector3 dimentionBModulusOffset;
        
        [Header("Dimention C")]
        public Int32 dimentionCSteps = 1;
        public Int32 dimentionCModulus = 1;
        public Vector3 dimentionCFrom;
        public Vector3 dimentionCTo;
        public Vector3 dimentionCModulusOffset;

        [Header("From Transforms")]
        public GameObject transformsSource;

        [Header("Generated Points")]
        public List<Vector3> points = new List<Vector3>();

		#region Editor

		public void Generate()
		{
            points.Clear();
			switch(method)
			{
				case Method.Dimentions: Generate_FromDimentions(); break;
				case Method.Transforms: Generate_FromTransforms(); break;
			}
		}

        /// <summary>
        /// Each point is the sum of three lerps plus two modulus offsets, giving dimentionASteps ×
        /// dimentionBSteps × dimentionCSteps points. A step count of zero or less yields no points.
        /// </summary>
        private void Generate_FromDimentions()
        {
            Vector3 bufferA = new Vector3();
            Vector3 bufferB = new Vector3();
            Vector3 bufferC = new Vector3();

            Single bufferRatioA;
            Single bufferRatioB;
            Single bufferRatioC;

            for (Int32 iA = 0; iA < dimentionASteps; iA++)
            {
                // The ratio i/steps never reaches 1, so the To end is excluded: 2 steps from 0 to
                // 10 give 0 and 5.
                bufferRatioA = (Single)iA / (Single)dimentionASteps;
                bufferA = Vector3.Lerp(dimentionAFrom, dimentionATo, bufferRatioA);
                for (Int32 iB = 0; iB < dimentionBSteps; iB++)
                {
                    bufferRatioB = (Single)iB / (Single)dimentionBSteps;
                    bufferB = Vector3.Lerp(dimentionBFrom, dimentionBTo, bufferRatioB);

                    bufferB = bufferB + bufferA;

                    // Both modulus offsets use the A index, which staggers rows along A. With a
                    // modulus of 2, odd A rows shift by the offset and even rows don't. A modulus
                    // of 1 gives no shift, and a modulus of 0 throws on the integer remainder.
                    bufferB += (Single)(iA % dimentionBModulus) * dimentionBModulusOffset;
                    
                    for (Int32 iC = 0; iC < dimentionCSteps; iC++)
                    {
                        bufferRatioC = (Single)iC / (Single)dimentionCSteps;
                        bufferC = Vector3.Lerp(dimentionCFrom, dimentionCTo, bufferRatioC);

                        bufferC = bufferC + bufferB;

                        bufferC += (Single)(iA % dimentionCModulus) * dimentionCModulusOffset;

                        points.Add(bufferC);
                    }

                }


            }
        }

        private void Generate_FromTransforms()
        {
            if (transformsSource != null)
            {
                // The list holds transformsSource's own transform as well as those of its
                // descendants.
                Transform[] all = transformsSource.GetComponentsInChildren<Transform>();

                for (Int32 i = 0; i < all.Length; i++)
                {
                    points.Add(all[i].position);
                }
            }
        }
		#endregion
	}
}
