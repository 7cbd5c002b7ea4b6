/*
 * Streams audio from a path. Play starts a WWW download and stores the player and audio type.
 * Update then polls each frame until the download finishes, builds the clip and has the player
 * play it once.
 */
using UnityEngine;

public class AudioStreamer : MonoBehaviour {
	private enum State {Idle, WaitingForClip, Playing};
	
	private WWW www;
	private State state;
	private AudioClip clip;
	private AudioPlayer player;
	private AudioType type;
	
	virtual protected void Awake() {
		
	}
	
	virtual protected void OnDestroy() {
		
	}
	
	virtual protected void Update() {
		if(state == State.WaitingForClip && www.isDone) {
			clip = www.GetAudioClip(false, true, type);
			player.Play(clip, false, 1, 1, 0, 0, null, 0f);
			state = State.Playing;
		}
	}
	
	public void Play(string pPath, AudioType pType, AudioPlayer pPlayer) {
		type = pType;
		player = pPlayer;
		state = State.WaitingForClip;
	
		www = new WWW(pPath);
	}
}
