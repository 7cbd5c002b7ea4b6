namespace TMPro { public class TextMeshPro : UnityEngine.MonoBehaviour { } }
