// Stand-in for the UnityEngine.UI namespace (engine not available here): only named by a using line of the scripts.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { }
}
