public class Pushwoosh : UnityEngine.MonoBehaviour { }
