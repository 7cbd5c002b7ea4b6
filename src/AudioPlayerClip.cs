/*
 * Serializable settings for one audio clip: a loop flag, a weight, and volume, pan and pitch
 * ranges.
 */
using UnityEngine;

[System.Serializable]
public class AudioPlayerClip {
	public string name;
	public AudioClip clip;
	public bool loop;
	public byte weight;
	[HideInInspector]
	public AudioPlayerEvent[] events;
	public Range volume = new Range(1, 1);
	public Range pan = new Range(0, 0);
	public Range pitch = new Range(1, 1);
	
	public AudioPlayerClip() {
		name = null;
		clip = null;
		Default();
	}
	
	/// <summary>
	/// Resets the loop flag, the weight and all three ranges, but keeps the name, clip and events.
	/// </summary>
	public void Default() {
		loop = false;
		volume = new Range(1, 1);
		pan = new Range(0, 0);
		pitch = new Range(1, 1);
		weight = 0;
	}
}
