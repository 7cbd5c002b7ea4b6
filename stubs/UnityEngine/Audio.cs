// Stand-in for UnityEngine's AudioSource, AudioClip and AudioType (engine not available here).
namespace UnityEngine
{
	public enum AudioType { UNKNOWN = 0, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

	// Holds no sound, only its size.
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
	}

	// Nothing is heard: while playing, time runs by deltaTime x pitch each frame and playing ends at the clip's length
	// unless it loops.
	// A MonoBehaviour here (a Behaviour in the engine) so that the stand-in's frame loop runs its messages.
	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float panStereo { get; set; }
		public float spatialBlend { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }
		bool _paused;

		// Restarts a playing or paused source; a stopped one starts from the time set on it.
		public void Play()
		{
			if (clip == null) return;
			if (isPlaying || _paused) time = 0f;
			isPlaying = true;
			_paused = false;
		}

		public void Stop()
		{
			isPlaying = _paused = false;
			time = 0f;
		}

		public void Pause()
		{
			if (isPlaying) { isPlaying = false; _paused = true; }
		}

		public void UnPause()
		{
			if (_paused) { isPlaying = true; _paused = false; }
		}

		void OnEnable()
		{
			if (playOnAwake) Play();
		}

		void OnDisable() => Stop();

		void Update()
		{
			if (!isPlaying) return;
			time += Time.deltaTime * pitch;
			if (clip != null && time < clip.length) return;
			if (clip != null && loop && clip.length > 0f) time %= clip.length;
			else Stop();
		}
	}
}
