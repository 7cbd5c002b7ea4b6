// TEMPORARY: placeholder members of missing types so the rest builds; replaced by real files (issues 7 and 10).
using UnityEngine;
namespace CymeLio { public class QualityManager : MonoBehaviour { public static QualityManager instance; public int qualitySetting; public QualityPixelCount profile; public virtual void Set() { } } }
namespace BrivoMex { public class NotificationManager : MonoBehaviour { public void Register(System.Action<bool> pDone) { } } }
namespace BrivoMex.Data { [System.Serializable] public class DataReward { public enum Type { Lives, Undos } public Type type; public int value; public static void Claim(DataReward pReward, System.Action pDone) { } } public enum InputType { Game, General } }
namespace BrivoMex.Platforms { public enum Platform { Steam } }
