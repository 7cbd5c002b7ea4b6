/*
 * Plays one clip at a time through the AudioSource, with volume and pitch scaled by the owning
 * channel. Each frame Update records the playback time as the resume point and fires the time
 * events, which Play sorted, as playback passes them. When the source stops on its own, all
 * remaining events fire at once. Pausing through SetPlaying keeps the resume point, so playing
 * again continues from there. Init must run first, since volume and pitch read the channel.
 */
using System;
using UnityEngine;

// One voice of an AudioChannel, around its AudioSource.
[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
	[HideInInspector] public AudioSource _audio;
	[HideInInspector] public GameObject boundBy;
	[HideInInspector] public byte weight;
	[HideInInspector] public bool playing;

	private AudioChannel _channel;
	private TweenerVolume _fade;
	private AudioPlayerEvent[] _events;
	private int _eventIndex;
	private float _volume = 1f;
	private float _pitch = 1f;
	private float _resume;
	private bool _paused;

	public float volume
	{
		// Channel mute wins over both volumes; otherwise a player volume of 0.5 on a channel at
		// 0.8 plays at 0.4.
		get { return _channel.mute ? 0f : _volume * _channel.volume; }
	}

	public float pitch
	{
		get { return _pitch; }
		set
		{
			_pitch = value;
			RefreshPitch();
		}
	}

	public void Init(AudioChannel pChannel)
	{
		_channel = pChannel;
		_audio = GetComponent<AudioSource>();
	}

	private void Update()
	{
		if (playing && !_paused)
		{
			if (_audio.isPlaying)
			{
				_resume = _audio.time;
				Events_Call(_resume);
			}
			else
			{
				playing = false;
				ResetResume();
				Events_Call(float.MaxValue);
			}
		}
	}

	public void Load(AudioClip pClip, bool pLoop, float pVolume, float pPitch, float pPan, byte pWeight)
	{
		_audio.clip = pClip;
		_audio.loop = pLoop;
		_audio.panStereo = pPan;
		_volume = pVolume;
		_pitch = pPitch;
		weight = pWeight;
		_events = null;
		ResetResume();
		RefreshVolume();
		RefreshPitch();
	}

	public void Play(AudioClip pClip, bool pLoop, float pVolume, float pPitch, float pPan, byte pWeight, AudioPlayerEvent[] pEvents, float pStart)
	{
		Load(pClip, pLoop, pVolume, pPitch, pPan, pWeight);
		_events = pEvents;
		if (_events != null)
		{
			// Array.Sort reorders the caller's array in place.
			Array.Sort(_events, AudioPlayerEvent.Sort);
		}
		_resume = pStart;
		Play();
	}

	// Plays the loaded clip from the resume point; events before it count as passed.
	public void Play()
	{
		if (_fade != null)
		{
			_fade.Stop();
		}
		_eventIndex = 0;
		// Events timed before the resume point are skipped, so resuming at 2 s does not repeat an
		// event at 1 s.
		while (_events != null && _eventIndex < _events.Length && _events[_eventIndex].time < _resume)
		{
			_eventIndex++;
		}
		RefreshVolume();
		_audio.Play();
		_audio.time = _resume;
		playing = true;
		_paused = false;
	}

	public void Stop()
	{
		if (_fade != null)
		{
			_fade.Stop();
		}
		playing = false;
		_paused = false;
		ResetResume();
		_audio.Stop();
	}

	public void SetPlaying(bool pPlaying)
	{
		if (pPlaying)
		{
			// Resumes only a player paused earlier: playing is still true but the source has
			// stopped.
			if (playing && !_audio.isPlaying)
			{
				Play();
			}
		}
		else if (playing)
		{
			_paused = true;
			_audio.Stop();
		}
	}

	public void Fade(float pTime, Range pVolume, Action<AudioPlayer> pDone = null)
	{
		if (_fade == null)
		{
			_fade = gameObject.AddComponent<TweenerVolume>();
			_fade.player = this;
		}
		_fade.Clear();
		if (pDone != null)
		{
			_fade.__completed += delegate { pDone(this); };
		}
		_fade.Play(pVolume, pTime);
	}

	public void Unbind()
	{
		boundBy = null;
	}

	public void RefreshVolume()
	{
		_audio.volume = volume;
	}

	public void RefreshPitch()
	{
		// A pitch of 1.2 on a channel at 0.5 plays at 0.6.
		_audio.pitch = _pitch * _channel.pitch;
	}

	public void ResetResume()
	{
		_resume = 0f;
	}

	private void Events_Call(float pTime)
	{
		AudioPlayerEvent[] oEvents = _events;
		while (oEvents != null && oEvents == _events && _eventIndex < oEvents.Length && oEvents[_eventIndex].time <= pTime)
		{
			// The index moves before the action runs, and the loop stops if the action swapped
			// _events by loading a clip, so the new list is not read from the old index.
			_eventIndex++;
			oEvents[_eventIndex - 1].__action(this);
		}
	}
}
