// TEMPORARY skeleton: empty declarations, replaced by the real stand-in files of this area.
namespace UnityEngine
{
	public class AnimationCurve { }
	public class Gradient { }
	public struct Vector2 { }
	public struct Vector3 { }
	public struct Quaternion { }
	public struct Color { }
	public struct Color32 { }
	public struct Rect { }
	public struct Bounds { }
	public struct Ray { }
}
