/*
 * Pairs a time with a callback that takes an AudioPlayer, and Sort compares two events by
 * ascending time.
 */
using UnityEngine;

[System.Serializable]
public class AudioPlayerEvent {
	public float time;
#pragma warning disable 0649
	public System.Action<AudioPlayer> __action;
#pragma warning restore 0649

	public AudioPlayerEvent(float pTime, System.Action<AudioPlayer> pAction) {
		time = pTime;
		__action = pAction;
	}
	
	public static int Sort(AudioPlayerEvent pA, AudioPlayerEvent pB) {
		return pA.time.CompareTo(pB.time);
	}
}
