// TEMPORARY skeleton: empty declarations, replaced by the real stand-in files of this area.
namespace UnityEngine
{
	public class PropertyAttribute : System.Attribute { }
	public class Object { }
	public class GameObject : Object { }
	public class Component : Object { }
	public class Behaviour : Component { }
	public class MonoBehaviour : Behaviour { }
	public class Transform : Component { }
	public class HideInInspectorAttribute : System.Attribute { }
	public class HeaderAttribute : System.Attribute { public HeaderAttribute() { } public HeaderAttribute(string s) { } }
	[System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)] public class RequireComponentAttribute : System.Attribute { public RequireComponentAttribute(System.Type t) { } }
	public class TooltipAttribute : System.Attribute { public TooltipAttribute() { } public TooltipAttribute(string s) { } }
	public class SerializeFieldAttribute : System.Attribute { }
	public class MultilineAttribute : System.Attribute { public MultilineAttribute() { } public MultilineAttribute(string s) { } }
	public class AddComponentMenuAttribute : System.Attribute { public AddComponentMenuAttribute() { } public AddComponentMenuAttribute(string s) { } }
	public class ScriptableObject { }
}
namespace UnityEngine.SceneManagement { public class SceneManager { } }
namespace UnityEngine.Events { public class UnityEvent { } }
namespace UnityEngine.Serialization { public class FormerlySerializedAsAttribute : System.Attribute { } }
