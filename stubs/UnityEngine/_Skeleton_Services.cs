// TEMPORARY skeleton: empty declarations, replaced by the real stand-in files of this area.
namespace UnityEngine
{
	public class TextAsset { }
	public class ResourceRequest { }
	public class AssetBundle { }
	public class AssetBundleRequest { }
	public class AssetBundleCreateRequest { }
	public class WWW { }
	public class TouchScreenKeyboard { }
	public struct Resolution { }
	public enum KeyCode { None, JoystickButton14, Joystick1Button14 }
	public enum SystemLanguage { }
	public enum TouchScreenKeyboardType { }
}
namespace UnityEngine.Networking { public class UnityWebRequest { } }
namespace UnityEngine.UI { public class UIPlaceholder { } }
