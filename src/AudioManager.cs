/*
 * Keeps named audio channels, clips and drop-bags, indexes them by name in Awake, and plays clips
 * on channels with each clip's volume, pitch and pan drawn from its ranges. Subclasses hook their
 * events through Events_Set in Start and remove them through Events_Clear in OnDestroy. Sentence
 * strings words together by giving each play an event at the clip's end that starts the next.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	private const string CHANNEL_DEFAULT = "SFX";

	public List<AudioChannel> channels;
	public List<AudioPlayerClip> clips;
	public List<AudioDropbag> dropbags;

	protected Dictionary<string, AudioDropbag> _dropbags;

	private Dictionary<string, AudioChannel> _channels;
	private Dictionary<string, AudioPlayerClip> _clips;

	protected virtual void Awake()
	{
		_channels = new Dictionary<string, AudioChannel>();
		_clips = new Dictionary<string, AudioPlayerClip>();
		_dropbags = new Dictionary<string, AudioDropbag>();

		// Duplicate names keep the last entry, and each channel is initialised as it is indexed.
		for (int i = 0; i < channels.Count; i++)
		{
			_channels[channels[i].name] = channels[i];
			channels[i].Init();
		}
		for (int i = 0; i < clips.Count; i++)
		{
			_clips[clips[i].name] = clips[i];
		}
		for (int i = 0; i < dropbags.Count; i++)
		{
			_dropbags[dropbags[i].name] = dropbags[i];
		}
	}

	protected virtual void Start()
	{
		Events_Set();
	}

	protected virtual void OnDestroy()
	{
		Events_Clear();
	}

	protected virtual void Events_Set()
	{
	}

	protected virtual void Events_Clear()
	{
	}

	public AudioChannel GetChannel(string pName)
	{
		AudioChannel rChannel;
		_channels.TryGetValue(pName, out rChannel);
		return rChannel;
	}

	public AudioPlayerClip GetClip(string pName)
	{
		AudioPlayerClip rClip;
		_clips.TryGetValue(pName, out rClip);
		return rClip;
	}

	public AudioDropbag GetDropbag(string pName)
	{
		AudioDropbag rDropbag;
		_dropbags.TryGetValue(pName, out rDropbag);
		return rDropbag;
	}

	public AudioPlayer PlayClip(string pClip, string pChannel = null)
	{
		// A null channel name falls back to the SFX channel; an unknown clip or channel name gives
		// null and nothing plays.
		return PlayClip(GetClip(pClip), GetChannel(pChannel ?? CHANNEL_DEFAULT));
	}

	public AudioPlayer PlayClip(AudioPlayerClip pClip, AudioChannel pChannel, float pVolume = 1f)
	{
		if (pClip == null || pChannel == null)
		{
			return null;
		}
		return pChannel.Play(pClip.clip, pClip.loop, pClip.volume.Random() * pVolume, pClip.pitch.Random(), pClip.pan.Random(), pClip.weight, pClip.events);
	}

	// Plays pCount words one after another: words drawn from pWords, pLast as the last one.
	public void Sentence(AudioDropbag pWords, AudioPlayerClip pLast, int pCount, Range pVolume, Range pPitch, float pPan, AudioChannel pChannel)
	{
		// With pCount 3, two words are drawn from the bag and pLast closes the sentence; a pCount
		// below 1, or a bag with no clips, stops it.
		AudioPlayerClip oClip = pCount > 1 ? pWords.Get() : pLast;
		if (pCount < 1 || oClip == null)
		{
			return;
		}

		AudioPlayerEvent[] oNext = null;
		if (pCount > 1)
		{
			// The next word is scheduled at this clip's length, so it starts when this one ends.
			oNext = new AudioPlayerEvent[] { new AudioPlayerEvent(oClip.clip.length, delegate(AudioPlayer pPlayer)
			{
				Sentence(pWords, pLast, pCount - 1, pVolume, pPitch, pPan, pChannel);
			}) };
		}
		pChannel.Play(oClip.clip, false, pVolume.Random(), pPitch.Random(), pPan, oClip.weight, oNext);
	}
}
