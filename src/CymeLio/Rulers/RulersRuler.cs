/*
 * Converts the ruler's end points and normal from this object's local space into world space, and
 * stores them in the hidden fields. This happens only when Generate is called. Editing from, to or
 * normal leaves the stored values unchanged until Generate runs again.
 */
using System;
using UnityEngine.Events;
using UnityEngine;

namespace CymeLio.Rulers
{
    public class RulersRuler : MonoBehaviour 
    {
        [Serializable]
        public class Step
        {
            public Color color = Color.white;
            public Int32 count = 10;
            public Single scale = 10;
        }

        public Boolean draw = true;
        public Color color = Color.white;

        [Header("Vectors")]
        public Vector3 from;
        public Vector3 to;
        public Vector3 normal;
        
        [Header("Steps")]
        public Step[] steps = new Step[0];

        private Transform _transform;

        [HideInInspector]
        public Vector3 _from;
        [HideInInspector]
        public Vector3 _to;
        [HideInInspector]
        public Vector3 _normal;

		#region Editor

		public void Generate()
		{
			if (_transform == null) { _transform = GetComponent<Transform>(); }
            _from = _transform.TransformPoint(from);
            _to = _transform.TransformPoint(to);
            // The normal is normalized before TransformDirection, which applies rotation only, so
            // _normal stays unit length.
            _normal = Vector3.Normalize(normal);
            _normal = _transform.TransformDirection(_normal);
		}
		#endregion
	}
}
