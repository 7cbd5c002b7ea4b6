/*
 * A base tween. Play sets the duration, applies the start ratio and calls Event_Started. Each
 * frame while playing, Update then advances ratio by deltaTime over the duration up to 1, stops,
 * and raises __completed. Subclasses override Lerp to apply the ratio and Init to prepare, and
 * Init runs from Awake.
 */
using System;
using UnityEngine;

public class Tweener : MonoBehaviour
{
	[Tooltip("Name for TweenHelper.FindFromName")]
	public string id;
	public float time = 1f;

	public event Action __completed;

	protected float ratio;

	private float _time;
	private bool _playing;

	protected virtual void Awake()
	{
		Init();
	}

	public virtual void Init()
	{
	}

	protected virtual void Update()
	{
		if (_playing)
		{
			// Example: a time of 2 at 60 frames a second adds about 0.0083 a frame, while a time
			// of 0 or less ends in a single frame.
			Lerp(_time > 0f ? Mathf.Min(ratio + Time.deltaTime / _time, 1f) : 1f);

			if (ratio >= 1f)
			{
				_playing = false;
				Event_Completed();
			}
		}
	}

	public void Play()
	{
		Play(0f, time);
	}

	public virtual void Play(float pStartRatio, float pTime)
	{
		_time = pTime;
		_playing = true;
		Lerp(pStartRatio);
		Event_Started();
	}

	public void Stop()
	{
		_playing = false;
	}

	public virtual void Lerp(float pRatio)
	{
		// Overrides must call this, since Update reads ratio to advance the tween and to find its
		// end.
		ratio = pRatio;
	}

	public void Clear()
	{
		// Drops every completion listener at once.
		__completed = null;
	}

	protected virtual void Event_Started()
	{
	}

	protected virtual void Event_Completed()
	{
		if (__completed != null)
		{
			__completed();
		}
	}
}
