// TEMPORARY: empty declarations of missing types, replaced one by one by real files.
using UnityEngine;
public class GridObject : MonoBehaviour { }
[System.Serializable] public class Orientation { }
public class Snappable : MonoBehaviour { }
public class FaceCamera : MonoBehaviour { }
public class UIScreenAnchor : MonoBehaviour { }
namespace BrivoMex { public class PlayLevel : MonoBehaviour { } }
