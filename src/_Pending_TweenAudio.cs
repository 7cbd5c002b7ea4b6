// TEMPORARY: empty declarations of missing types, replaced one by one by real files.
using UnityEngine;
public static class TweenHelper { public enum EaseType { } public delegate float EaseMethod(float pFrom, float pTo, float pRatio); }
public class Tweener : MonoBehaviour { public virtual void Init() { } public virtual void Play(float a, float b) { } public virtual void Lerp(float a) { } protected virtual void Event_Started() { } protected virtual void Event_Completed() { } }
public class TweenerPosition : Tweener { }
public class TweenerMultiStagger : Tweener { protected virtual void LerpItem(float a, int b) { } }
public class TweenerMultiScaleStagger : TweenerMultiStagger { }
public class AudioManager : MonoBehaviour { protected virtual void Awake() { } protected virtual void Start() { } protected virtual void OnDestroy() { } protected virtual void Events_Set() { } protected virtual void Events_Clear() { } }
public class AudioPlayer : MonoBehaviour { }
[System.Serializable] public class AudioDropbag { }
public class AudacityLabel { }
public class tk2dGroup : MonoBehaviour { }
