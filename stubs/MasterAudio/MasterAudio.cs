// Stand-in for the Master Audio plug-in (not available here): its namespace is only named by using lines of the scripts.
namespace DarkTonic.MasterAudio
{
	public class MasterAudio : UnityEngine.MonoBehaviour { }
}
