// Stand-in for UnityEngine's Transform (engine not available here): the hierarchy and local/world poses.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 _position;
		Quaternion _rotation = Quaternion.identity;
		Vector3 _scale = Vector3.one;
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get => _position; set => _position = value; }
		public Quaternion localRotation { get => _rotation; set => _rotation = value; }
		public Vector3 localScale { get => _scale; set => _scale = value; }
		public Vector3 localEulerAngles { get => _rotation.eulerAngles; set => _rotation = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => _parent is null ? _position : _parent.TransformPoint(_position);
			set => _position = _parent is null ? value : _parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => _parent is null ? _rotation : _parent.rotation * _rotation;
			set => _rotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent is null ? _scale : Vector3.Scale(_parent.lossyScale, _scale);
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;

		public Transform parent { get => _parent; set => SetParent(value); }

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent)) return;
			var was = gameObject.activeInHierarchy;
			var position = this.position;
			var rotation = this.rotation;
			var scale = lossyScale;
			Attach(p);
			if (worldPositionStays)
			{
				this.position = position;
				this.rotation = rotation;
				_scale = p is null ? scale : Divide(scale, p.lossyScale);
			}
			MonoBehaviour.Activation(gameObject, was);
		}

		internal void Attach(Transform p)
		{
			Detach();
			_parent = p;
			p?._children.Add(this);
		}

		internal void Detach()
		{
			_parent?._children.Remove(this);
			_parent = null;
		}

		internal Transform Root() => _parent is null ? this : _parent.Root();

		public int childCount => _children.Count;
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException here, whereas Unity throws a
		/// UnityException.
		/// </summary>
		public Transform GetChild(int index) => _children[index];
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

		// A child by name, or a descendant by a path of names ("a/b").
		public Transform Find(string n)
		{
			var r = this;
			foreach (var o in n.Split('/'))
				if ((r = r._children.Find(c => c.name == o)) is null) return null;
			return r;
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			var r = _rotation * Vector3.Scale(_scale, position) + _position;
			return _parent is null ? r : _parent.TransformPoint(r);
		}

		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			var r = _parent is null ? position : _parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(_rotation) * (r - _position), _scale);
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
		public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

		public Vector3 TransformVector(Vector3 vector)
		{
			var r = _rotation * Vector3.Scale(_scale, vector);
			return _parent is null ? r : _parent.TransformVector(r);
		}

		public void LookAt(Transform target) => LookAt(target.position);

		public void LookAt(Vector3 worldPosition)
		{
			var o = worldPosition - position;
			if (o != Vector3.zero) rotation = Quaternion.LookRotation(o, Vector3.up);
		}

		// The old overload: about a world axis through the object's own position, the angle in radians.
		[Obsolete("use Transform.Rotate instead.")]
		public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x != 0f ? a.x / b.x : a.x, b.y != 0f ? a.y / b.y : a.y, b.z != 0f ? a.z / b.z : a.z);
	}
}
