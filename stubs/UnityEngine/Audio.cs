// Stand-in for the Unity engine (UnityEngine): audio clips and sources. Plain replacement, not Unity's code; playing prints a line.
namespace UnityEngine {
	public class AudioClip : Object {
		public AudioClip (string name) { this.name = name; }
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool mute, loop;
		public bool isPlaying { get; private set; }
		bool paused;

		static void Say (string what, AudioClip c) { Debug.Log ("Audio " + what + ": " + (c != null ? c.name : "none")); }

		public void Play () { isPlaying = true; paused = false; Say ("Play", clip); }

		public void PlayOneShot (AudioClip c, float volumeScale) { Say ("PlayOneShot", c); }

		public void Stop () { isPlaying = paused = false; Say ("Stop", clip); }

		public void Pause () {
			if (isPlaying) { isPlaying = false; paused = true; }
			Say ("Pause", clip);
		}

		public void UnPause () {
			if (paused) { isPlaying = true; paused = false; }
			Say ("UnPause", clip);
		}
	}
}
