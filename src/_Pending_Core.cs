// TEMPORARY: empty declarations of missing types, replaced one by one by real files.
using UnityEngine;
public static class EventManager { public enum EventScope { Global, Scene } public delegate void EventDelegate(object pData); }
public class EventObject { }
[System.Serializable] public class EventObjectData { }
[System.Serializable] public class Range { }
[System.Serializable] public class RangeVector3 { }
public static class UnityHelper { }
public static class MathHelper { }
public static class MeshHelper { }
public static class CurveHelper { }
public static class TextureHelper { public enum OutputFormat { PNG } }
public static class SecurityHelper { }
public static class InputHelper { }
namespace CymeLio
{
	public class Global : MonoBehaviour { public class WaitItem { } public enum Scope { Global, Scene } }
	public class UIDAttribute : PropertyAttribute { }
}
namespace CymeLio.Dialogs { public enum VisualState { Closed, Opening, Open, Closing } }
namespace CymeLio.Animations { [System.Serializable] public class AnimationSequencePart { } }
