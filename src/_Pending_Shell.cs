// TEMPORARY: empty declarations of missing types, replaced one by one by real files.
using UnityEngine;
namespace CymeLio { public class QualityManager : MonoBehaviour { public virtual void Set() { } } }
namespace BrivoMex { public class NotificationManager : MonoBehaviour { } }
namespace BrivoMex.Data { [System.Serializable] public class DataReward { } public enum InputType { Game, General } }
namespace BrivoMex.Platforms { public enum Platform { Steam } }
