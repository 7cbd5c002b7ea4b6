// Stand-in for UnityEngine's Input (engine not available here): keys, mouse, touches and axes set by the host or a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		// Changes since the last frame, latched by StandIn_FrameBegin into this frame's state.
		static readonly List<(KeyCode key, bool down)> pending = new();
		static readonly HashSet<KeyCode> physical = new(), held = new(), pressed = new(), released = new();
		static readonly Dictionary<string, float> axes = new(), pendingAxes = new();
		static readonly List<Event> guiEvents = new();
		static Vector3 mouse, pendingMouse;
		static Touch[] touches = new Touch[0], pendingTouches = touches;
		static Dictionary<string, KeyCode> names;

		// The default input manager's axes and buttons: negative and positive keys.
		static readonly Dictionary<string, (KeyCode[] neg, KeyCode[] pos)> bindings = new()
		{
			["Horizontal"] = (new[] { KeyCode.LeftArrow, KeyCode.A }, new[] { KeyCode.RightArrow, KeyCode.D }),
			["Vertical"] = (new[] { KeyCode.DownArrow, KeyCode.S }, new[] { KeyCode.UpArrow, KeyCode.W }),
			["Mouse ScrollWheel"] = (new KeyCode[0], new KeyCode[0]),
			["Select"] = (new KeyCode[0], new[] { KeyCode.Return }),
			["Cancel"] = (new KeyCode[0], new[] { KeyCode.Escape }),
			["Fire1"] = (new KeyCode[0], new[] { KeyCode.Mouse0, KeyCode.LeftControl }),
		};

		public static Vector3 mousePosition => mouse;
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		public static bool GetKeyUp(KeyCode key) => released.Contains(key);
		public static bool GetKey(string name) => held.Contains(KeyByName(name));
		public static bool GetKeyDown(string name) => pressed.Contains(KeyByName(name));
		public static bool GetKeyUp(string name) => released.Contains(KeyByName(name));
		public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => pressed.Contains(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => released.Contains(KeyCode.Mouse0 + button);

		public static bool GetButton(string name) => Any(held, Binding(name).pos);
		public static bool GetButtonDown(string name) => Any(pressed, Binding(name).pos);
		public static bool GetButtonUp(string name) => Any(released, Binding(name).pos);

		// No smoothing: GetAxis gives the raw value.
		public static float GetAxis(string name) => GetAxisRaw(name);

		public static float GetAxisRaw(string name)
		{
			var b = Binding(name);
			float keys = (Any(held, b.pos) ? 1f : 0f) - (Any(held, b.neg) ? 1f : 0f);
			return keys != 0f ? keys : axes.TryGetValue(name, out float v) ? v : 0f;
		}

		/// <summary>
		/// Only the six names above are bound here, so names such as Jump, Submit or Mouse X, which
		/// Unity's default input manager defines, throw.
		/// </summary>
		static (KeyCode[] neg, KeyCode[] pos) Binding(string name) =>
			bindings.TryGetValue(name, out var b) ? b : throw new ArgumentException("Input Axis " + name + " is not setup.");

		static bool Any(HashSet<KeyCode> set, KeyCode[] keys) => Array.Exists(keys, set.Contains);

		// The engine's key names: "a", "1", "[1]", "up", "left shift", "f1", "mouse 0", "joystick button 14"...
		static KeyCode KeyByName(string name)
		{
			if (names == null)
			{
				names = new Dictionary<string, KeyCode>();
				foreach (KeyCode k in Enum.GetValues(typeof(KeyCode))) names[KeyName(k)] = k;
			}
			return names.TryGetValue(name, out KeyCode key) ? key : throw new ArgumentException("Input Key named: " + name + " is unknown");
		}

		static string KeyName(KeyCode k)
		{
			string s = k.ToString();
			if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9) return s.Substring(5);
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return "[" + s.Substring(6) + "]";
			if (k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2) return "mouse " + s.Substring(5);
			switch (k)
			{
				case KeyCode.Quote: return "'";
				case KeyCode.Comma: return ",";
				case KeyCode.Minus: return "-";
				case KeyCode.Period: return ".";
				case KeyCode.Slash: return "/";
				case KeyCode.Semicolon: return ";";
				case KeyCode.Equals: return "=";
				case KeyCode.LeftBracket: return "[";
				case KeyCode.Backslash: return "\\";
				case KeyCode.RightBracket: return "]";
				case KeyCode.BackQuote: return "`";
				case KeyCode.KeypadPeriod: return "[.]";
				case KeyCode.KeypadDivide: return "[/]";
				case KeyCode.KeypadMultiply: return "[*]";
				case KeyCode.KeypadMinus: return "[-]";
				case KeyCode.KeypadPlus: return "[+]";
				case KeyCode.KeypadEnter: return "enter";
				case KeyCode.KeypadEquals: return "equals";
				case KeyCode.PageUp: return "page up";
				case KeyCode.PageDown: return "page down";
				case KeyCode.JoystickButton14: return "joystick button 14";
				case KeyCode.Joystick1Button14: return "joystick 1 button 14";
			}
			if (s.EndsWith("Arrow")) return s.Substring(0, s.Length - 5).ToLowerInvariant();
			if (s.StartsWith("Left") || s.StartsWith("Right"))
			{
				int i = s.StartsWith("Left") ? 4 : 5;
				return (s.Substring(0, i) + " " + s.Substring(i).Replace("Control", "Ctrl")).ToLowerInvariant();
			}
			return s.ToLowerInvariant();
		}

		static char Character(KeyCode k)
		{
			// Shift changes only letters here and Caps Lock is ignored, so Shift with 1 still
			// gives '1'; in Unity the character comes from the system's text input.
			bool shift = physical.Contains(KeyCode.LeftShift) || physical.Contains(KeyCode.RightShift);
			if (k >= KeyCode.A && k <= KeyCode.Z) return (char)(shift ? k - 32 : k);
			if (k >= KeyCode.Keypad0 && k <= KeyCode.Keypad9) return (char)('0' + (k - KeyCode.Keypad0));
			return (int)k >= 32 && (int)k < 127 ? (char)k : '\0';
		}

		internal static void StandIn_Key(KeyCode key, bool down)
		{
			if (physical.Contains(key) == down) return;
			if (down) physical.Add(key); else physical.Remove(key);
			pending.Add((key, down));
		}

		internal static void StandIn_Mouse(Vector3 position, bool down)
		{
			pendingMouse = position;
			StandIn_Key(KeyCode.Mouse0, down);
		}

		// A value for the next frame only, like the wheel's movement in one frame.
		internal static void StandIn_Axis(string name, float value) => pendingAxes[name] = value;

		internal static void StandIn_Touches(params Touch[] value) => pendingTouches = value;

		internal static void StandIn_FrameBegin()
		{
			pressed.Clear();
			released.Clear();
			guiEvents.Clear();
			foreach (var (key, down) in pending)
			{
				(down ? pressed : released).Add(key);
				// Mouse buttons add no GUI event here, unlike Unity, which sends MouseDown and
				// MouseUp events.
				if (key < KeyCode.Mouse0 || key > KeyCode.Mouse2)
					guiEvents.Add(new Event { type = down ? EventType.KeyDown : EventType.KeyUp, keyCode = key, character = down ? Character(key) : '\0' });
			}
			pending.Clear();
			held.Clear();
			held.UnionWith(physical);
			axes.Clear();
			foreach (var a in pendingAxes) axes[a.Key] = a.Value;
			pendingAxes.Clear();
			mouse = pendingMouse;
			touches = pendingTouches;
		}

		internal static List<Event> StandIn_GuiEvents() => guiEvents;

		internal static void StandIn_Reset()
		{
			pending.Clear();
			physical.Clear();
			pendingAxes.Clear();
			pendingMouse = default;
			pendingTouches = new Touch[0];
			StandIn_FrameBegin();
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	/// <summary>
	/// Only finger id, position and phase here; Unity's Touch also carries fields such as
	/// deltaPosition and tapCount.
	/// </summary>
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum EventType { KeyDown = 4, KeyUp = 5 }

	public class Event
	{
		public static Event current { get; internal set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
	}

	public enum TouchScreenKeyboardType { Default }

	/// <summary>
	/// Empty here; Unity's class opens and reads the on-screen keyboard.
	/// </summary>
	public class TouchScreenKeyboard { }
}
