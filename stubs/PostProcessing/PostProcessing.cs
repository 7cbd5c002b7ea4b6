namespace UnityEngine.Rendering.PostProcessing
{
	public class PostProcessLayer : UnityEngine.MonoBehaviour { }
	public class PostProcessVolume : UnityEngine.MonoBehaviour { }
	public class ChromaticAberration { }
	public class AmbientOcclusion { }
}
