// TEMPORARY: empty declarations of missing types, replaced one by one by real files.
using UnityEngine;
public static class UnityHelper { }
public static class MathHelper { }
public static class MeshHelper { }
public static class CurveHelper { }
public static class TextureHelper { public enum OutputFormat { PNG } }
public static class SecurityHelper { }
public static class InputHelper { }
namespace CymeLio
{
	public class UIDAttribute : PropertyAttribute { }
}
namespace CymeLio.Dialogs { public enum VisualState { Closed, Opening, Open, Closing } }
namespace CymeLio.Animations { [System.Serializable] public class AnimationSequencePart { } }
