// Stand-in for UnityEngine (Unity 4.x): AudioClip, AudioSource, AudioListener. No sound is made: Play/Stop/Pause change state only.
namespace UnityEngine {
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = clip != null;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void Pause() {
			isPlaying = false;
		}

		// Unity plays the clip on a temporary object; with no audio output there is nothing to keep.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public static class AudioListener {
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
