// Stand-in for UnityEngine's Mesh and MeshFilter (engine not available here).
using System;

namespace UnityEngine
{
	// The arrays are copied in and out, as the engine does, so the ones held are never changed in place.
	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		Color[] _colors = new Color[0];
		int[] _triangles = new int[0];
		internal MeshFilter _owner;

		public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
		public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])value.Clone(); }
		public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = (Color[])value.Clone(); }
		public Color32[] colors32 { get => Array.ConvertAll(_colors, o => (Color32)o); set => _colors = Array.ConvertAll(value, o => (Color)o); }
		public int vertexCount => _vertices.Length;
		public Bounds bounds { get; set; }

		// Setting the triangles recomputes the bounds, as the engine.
		public int[] triangles
		{
			get => (int[])_triangles.Clone();
			set { _triangles = (int[])value.Clone(); RecalculateBounds(); }
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = default; return; }
			Vector3 a = _vertices[0], b = a;
			foreach (var o in _vertices) { a = Vector3.Min(a, o); b = Vector3.Max(b, o); }
			bounds = new Bounds((a + b) * 0.5f, b - a);
		}

		// Each vertex gets the normalised sum of its triangles' normals (clockwise winding faces the viewer).
		public void RecalculateNormals()
		{
			var n = new Vector3[_vertices.Length];
			for (int i = 0; i + 2 < _triangles.Length; i += 3)
			{
				int a = _triangles[i], b = _triangles[i + 1], c = _triangles[i + 2];
				var f = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
				n[a] += f;
				n[b] += f;
				n[c] += f;
			}
			for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
			_normals = n;
		}

		internal Mesh Copy(MeshFilter pOwner) => new Mesh { name = name + " Instance", _owner = pOwner, _vertices = _vertices, _normals = _normals, _uv = _uv, _colors = _colors, _triangles = _triangles, bounds = bounds };
	}

	// `mesh` gives the filter its own copy of the shared mesh on first use, as the engine.
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || sharedMesh._owner != this) sharedMesh = sharedMesh != null ? sharedMesh.Copy(this) : new Mesh { _owner = this };
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				if (value != null) value._owner = this;
			}
		}
	}
}
