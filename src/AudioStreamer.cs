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
		if(state == State.WaitingForClip) {
			clip = www.GetAudioClip(false, true, type);
		}
	}
	
	public void Play(string pPath, AudioType pType, AudioPlayer pPlayer) {
		type = pType;
		state = State.WaitingForClip;
	
		www = new WWW(pPath);
	}
}
