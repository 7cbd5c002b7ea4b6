// Stand-in for UnityEngine's Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, Material and Shader (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	// Nothing is drawn. `material` gives the renderer its own copy of the shared material on first use, as the engine.
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }

		public Material material
		{
			get
			{
				if (sharedMaterial != null && sharedMaterial._owner != this) sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)", _owner = this };
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				if (value != null) value._owner = this;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Shader : Object { }

	// Keeps its properties by name; color is "_Color" and mainTexture "_MainTex".
	public class Material : Object
	{
		readonly Dictionary<string, object> _properties;
		internal Renderer _owner;

		public Material(Shader shader)
		{
			this.shader = shader;
			_properties = new Dictionary<string, object>();
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			_properties = new Dictionary<string, object>(source._properties);
		}

		public Shader shader { get; set; }
		public Color color { get => _properties.TryGetValue("_Color", out var r) ? (Color)r : Color.white; set => _properties["_Color"] = value; }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

		public Texture GetTexture(string name) => _properties.TryGetValue(name, out var r) ? r as Texture : null;
		public void SetTexture(string name, Texture value) => _properties[name] = value;
		public void SetFloat(string name, float value) => _properties[name] = value;
		public void SetVector(string name, Vector4 value) => _properties[name] = value;
	}
}
