// Stand-in for UnityEngine's attributes (engine not available here); only RequireComponent and SerializeField
// change what the stand-in does.
using System;

namespace UnityEngine
{
	public class PropertyAttribute : Attribute { }
	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class MultilineAttribute : PropertyAttribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type _type;
		public RequireComponent(Type requiredComponent) => _type = requiredComponent;
	}
}

// Named by using lines only.
namespace UnityEngine.Events { internal static class Namespace { } }
namespace UnityEngine.Serialization { public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } } }
