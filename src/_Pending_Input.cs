// TEMPORARY: empty declarations of missing types, replaced one by one by real files.
using UnityEngine;
public class InputColliderTouch { public delegate void InputColliderTouchCallback(); }
public class InputColliderTouchButton : MonoBehaviour { public virtual void Input_Pressed() { } public virtual void Input_Released() { } public virtual void Input_Canceled() { } }
public class GameUIButtonScale : InputColliderTouchButton { protected virtual void OnDestroy() { } }
public class InputColliderTouchDragger : MonoBehaviour { }
