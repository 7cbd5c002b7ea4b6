// TEMPORARY skeleton: empty declarations, replaced by the real stand-in files of this area.
namespace UnityEngine
{
	public class ParticleSystem { public struct Particle { } }
	public class Camera { }
	public class Collider { }
	public class Collider2D { }
	public class BoxCollider { }
	public class Rigidbody { }
	public class Material { }
	public class Animation { }
	public class Animator { }
	public class MeshFilter { }
	public class Mesh { }
	public class SpriteRenderer { }
	public class Renderer { }
	public class AudioClip { }
	public class Texture { }
	public class Texture2D { }
	public class Cubemap { }
	public class Collision { }
	public struct RaycastHit { }
	public struct RaycastHit2D { }
	public struct LayerMask { }
	public enum AudioType { }
}
namespace UnityEngine.Rendering { public class RenderPlaceholder { } }
