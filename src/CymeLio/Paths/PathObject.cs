/*
 * Holds a polyline of world positions and derives samples, length, bounds and a ribbon mesh from
 * it. Make copies the current positions of the points transforms into path. Subclasses override
 * Make to fill path from curves instead. Every other method reads only path, so Make must run
 * again after the transforms move for the other results to follow.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

namespace CymeLio.Paths
{
    public class PathObject : MonoBehaviour 
    {
        public Transform[] points;
        public Vector3[] path;

        /// <summary>
        /// Scratch values written by both Lerp overloads; nothing reads them between calls.
        /// </summary>
        private Int32 _temp_index_a = 0;
        private Int32 _temp_index_b = 0;
        private Single _temp_ratio = 0f;

        public virtual void Make()
        {
            List<Vector3> buffer = new List<Vector3>();

            for (Int32 i = 0; i < points.Length; i++)
            {
                buffer.Add(points[i].position);
            }

            path = buffer.ToArray();
        }

        /// <summary>
        /// Maps pRatio onto a fractional index, not a distance, so uneven point spacing gives
        /// uneven speed. With 5 points and a ratio of 0.3, 4 × 0.3 = 1.2 picks indices 1 and 2,
        /// blended at 0.2. A ratio of 1 picks index 4 twice. pRatio must lie in 0..1 and path must
        /// not be empty, or the indices fall outside the array.
        /// </summary>
        public virtual Vector3 Lerp(Single pRatio)
        {
            _temp_index_a = (Int32)Mathf.Floor((path.Length - 1) * pRatio);
            _temp_index_b = (Int32)Mathf.Ceil((path.Length - 1) * pRatio);
            _temp_ratio = ((path.Length - 1) * pRatio - _temp_index_a);
            return Vector3.Lerp(path[_temp_index_a], path[_temp_index_b], _temp_ratio);
        }

        /// <summary>
        /// Same sampling as the other overload, written into pReturn instead of returned.
        /// </summary>
        public virtual void Lerp(Single pRatio, ref Vector3 pReturn)
        {
            _temp_index_a = (Int32)Mathf.Floor((path.Length - 1) * pRatio);
            _temp_index_b = (Int32)Mathf.Ceil((path.Length - 1) * pRatio);
            _temp_ratio = ((path.Length - 1) * pRatio - _temp_index_a);
            pReturn = Vector3.Lerp(path[_temp_index_a], path[_temp_index_b], _temp_ratio);
        }

        public virtual Single Distance()
        {
            return CurveHelper.Path_GetDistance(path);
        }

        public Bounds GetPathBounds()
        {
            Bounds bounds = new Bounds();

            // Both corners start at the extremes so the first point sets them; on an empty path
            // they stay at those extremes.
            Vector3 min = new Vector3(Single.MaxValue, Single.MaxValue, Single.MaxValue);
            Vector3 max = new Vector3(Single.MinValue, Single.MinValue, Single.MinValue);

            for (Int32 i = 0; i < path.Length; i++)
            {
                min.x = path[i].x < min.x ? path[i].x : min.x;
                min.y = path[i].y < min.y ? path[i].y : min.y;
                min.z = path[i].z < min.z ? path[i].z : min.z;

                max.x = path[i].x > max.x ? path[i].x : max.x;
                max.y = path[i].y > max.y ? path[i].y : max.y;
                max.z = path[i].z > max.z ? path[i].z : max.z;
            }

            bounds.SetMinMax(min, max);

            return bounds;
        }

        /// <summary>
        /// Builds a flat ribbon of width pThickness along path, with two vertices per point and two
        /// triangles per segment. It needs at least two points, because the first point takes its
        /// direction from the next one.
        /// </summary>
        public virtual GameObject CreateLine(String pName, Single pThickness, Material pMaterial = null, Boolean pSpreadUVs = false)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<Int32> tris = new List<Int32>();
            List<Color> colors = new List<Color>();

            Vector3 point1 = new Vector3();
            Vector3 normal = new Vector3();
            Vector3 normalPrevious = new Vector3();
            
            List<Vector3> line = new List<Vector3>(path);
            Single totalDistance = Distance();
            Single dist = 0f;
            for (Int32 i = 0; i < line.Count; i++)
            {
                dist += i == 0 ? 0f : Vector3.Distance(line[i],line[i-1]);
                // Interior points average their incoming and outgoing directions so the ribbon
                // bends smoothly; the end points use their single segment.
                normal = i == 0 ? line[i + 1] - line[i] : line[i] - line[i - 1];
                normal.Normalize();
                if (i > 0 && i < line.Count - 1)
                {
                    normalPrevious = line[i + 1] - line[i];
                    normalPrevious.Normalize();
                    normal = (normal + normalPrevious) * 0.5f;
                }

                // Crossing world forward with the direction gives the side vector in the XY plane.
                // A segment along +X gives +Y, so a thickness of 2 puts the vertices one unit
                // above and one unit below.
                point1 = Vector3.Cross(Vector3.forward, normal);
                point1.Normalize();

                vertices.Add(line[i] + point1 * pThickness * 0.5f);
                vertices.Add(line[i] - point1 * pThickness * 0.5f);
                colors.Add(Color.white);
                colors.Add(Color.white);

                if (pSpreadUVs)
                {
                    // Fraction of the total distance covered so far, so the texture stretches once
                    // over the whole line.
                    Single distPercentage = dist / totalDistance;
                    uvs.Add(new Vector2(distPercentage, 0f));
                    uvs.Add(new Vector2(distPercentage, 1f));
                }
            }

            for (Int32 i = 2; i < vertices.Count; i += 2)
            {
                // Vertex pairs (i-2, i-1) and (i, i+1) form one quad; for i = 2 the triangles are
                // 0,2,1 and 2,3,1.
                tris.AddRange(new Int32[] { i - 2, i, i - 1 });
                tris.AddRange(new Int32[] { i, i + 1, i - 1 });
            }

            if (!pSpreadUVs)
            {
                for (Int32 i = 0; i < vertices.Count; i += 2)
                {
                    // Vertex index i is twice the point index, so u alternates between 0 and 1
                    // from point to point and the texture repeats on every segment.
                    Single u = (i % 4 == 0) ? 0 : 1;
                    uvs.Add(new Vector2(u, 0f));
                    uvs.Add(new Vector2(u, 1f));
                }
            }
                        
            Mesh mesh = new Mesh();
			// Vertices are assigned before triangles so the triangle indices refer to vertices
			// that already exist.
			mesh.vertices = vertices.ToArray();
            mesh.triangles = tris.ToArray();
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            mesh.uv = uvs.ToArray();
			mesh.colors = colors.ToArray();

            GameObject buffer = new GameObject(pName);
            buffer.AddComponent<MeshFilter>().mesh = mesh;
            buffer.AddComponent<MeshRenderer>().material = pMaterial;
            
            return buffer;
        }

        #region Editor

        #endregion
    }
}
