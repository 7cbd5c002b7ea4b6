// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip, AnimationEvent and WrapMode (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
	}

	// Holds no curves: its length is set by whoever makes it.
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public float length => clip.length;
		public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
	}

	// Nothing is animated: the playing state's time runs each frame and the clip's events are sent to the object.
	// A MonoBehaviour here (a Behaviour in the engine) so that the stand-in's frame loop runs its messages.
	public class Animation : MonoBehaviour
	{
		public AnimationClip clip { get; set; }
		List<AnimationState> _states = new List<AnimationState>();

		public AnimationState this[string name] => _states.Find(o => o.name == name);

		public bool isPlaying => _states.Exists(o => o.enabled);

		public void AddClip(AnimationClip clip, string newName)
		{
			_states.RemoveAll(o => o.name == newName);
			_states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
		}

		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		// Stops the others; a state already playing goes on from its time.
		public bool Play(string animation)
		{
			var r = this[animation];
			if (r == null) return false;
			foreach (var o in _states)
				if (o != r) Stop(o);
			r.enabled = true;
			r.weight = 1f;
			return true;
		}

		public void Stop() => _states.ForEach(Stop);

		public void Stop(string name)
		{
			var o = this[name];
			if (o != null) Stop(o);
		}

		static void Stop(AnimationState o)
		{
			o.enabled = false;
			o.time = 0f;
		}

		public void Sample() { }

		void Update()
		{
			foreach (var o in _states.ToArray())
				if (o.enabled) Advance(o, o.time + Time.deltaTime * o.speed);
		}

		// Once/Default stops and rewinds at the end, ClampForever holds there, Loop/PingPong wrap around.
		void Advance(AnimationState o, float time)
		{
			float t0 = o.time, len = o.length;
			var w = o.wrapMode;
			o.time = time;
			if (time < len) { Events(o.clip, t0, time, false); return; }
			if (w == WrapMode.Loop || w == WrapMode.PingPong)
			{
				o.time = len > 0f ? time % len : 0f;
				Events(o.clip, t0, len, false);
				Events(o.clip, 0f, o.time, false);
				return;
			}
			if (w != WrapMode.ClampForever) Stop(o);
			Events(o.clip, t0, len, true);
		}

		// The events in [from, to), or [from, to] at the clip's end when time moved.
		void Events(AnimationClip clip, float from, float to, bool end)
		{
			foreach (var e in clip.events)
				if (e.time >= from && (e.time < to || end && from < to && e.time == to)) SendMessage(e.functionName, e.stringParameter);
		}
	}
}
