/*
 * Central audio player reached through a static instance set in Awake. The component's own
 * AudioSource plays the spin sound. secondarySource carries background music and the level-up
 * sound, and other effects either play at a point or get extra AudioSources added to this object.
 * Every volume change goes through fadeSource, which replaces any fade already running on that
 * source. PauseManager's pause and unpause events pause all audio through AudioListener.
 */
using UnityEngine;
using System;

namespace MelriRia {
	[RequireComponent(typeof(AudioSource))]
	public class SoundManager : MonoBehaviour {

		private AudioSource _musicSource;
		public AudioSource secondarySource;
		private static SoundManager _instance;

		private bool paused = false;

		public static SoundManager sharedManager() {
			return _instance;
		}

		void Awake() {
			// The last SoundManager to wake becomes the shared one; sharedManager returns null
			// until one has woken.
			_instance = this;

			_musicSource = GetComponent<AudioSource>();

			PauseManager.sharedManager().OnPause += OnPause;
			PauseManager.sharedManager().OnUnPause += OnUnPase;
		}

		// Use this for initialization
		void Start () {

		}

		public void LoadSpinSound(string resourceTag) {
			_musicSource.clip = ResourceManager.sharedManager.LoadSound("spin_sound", resourceTag);
		}

		private void OnPause() {
			paused = true;
			AudioListener.pause = true;
		}

		private void OnUnPase() {
			paused = false;
			AudioListener.pause = false;
		}

		public void crossOutBackgroundMusic() {
			playSpinSound(1f);
			// Music fades to 0 over one second while the spin sound fades in over the same second,
			// giving a crossfade.
			fadeSource(secondarySource, 1f, 0);
		}
		
		public void crossInBackgroundMusic(AudioClip backgroundMusic) {
			stopSpinSound(0.05f);
			// The new music starts silent and rises to full volume in 0.05 s while the spin sound
			// fades out just as fast.
			secondarySource.volume = 0;
			secondarySource.loop = true;
			secondarySource.clip = backgroundMusic;
			secondarySource.Play();
			fadeSource(secondarySource, 0.05f, 1);
		}

		public void playLevelUpSound(string resourceRequestTag) {
			stopSpinSound(0.1f);
			secondarySource.loop = false;
			secondarySource.volume = 0;
			secondarySource.clip = ResourceManager.sharedManager.LoadSound("levelup_sound", resourceRequestTag);
			secondarySource.Play();
			fadeSource(secondarySource, 0.1f, 1);
		}

		/// <summary>
		/// The target volume is an int, so within AudioSource's 0–1 range only silence (0) or full
		/// volume (1) can be reached.
		/// </summary>
		void fadeSource(AudioSource source, float duration, int newVolume) {
			fadeSource(source, duration, newVolume, null);
		}

		public void FadeSource(AudioSource source, float duration, int newVolume) {
			fadeSource(source, duration, newVolume);
		}

		void fadeSource(AudioSource source, float duration, int newVolume, Action<AbstractGoTween> onComplete) {
			// Tweens on this source are killed first, so an earlier fade still running cannot
			// fight the new one.
			Go.killAllTweensWithTarget(source);
			var fadeConfig = new GoTweenConfig();
			var fade = new FloatTweenProperty("volume", newVolume, false);
			fadeConfig.addTweenProperty(fade);
			var fadeTween = new GoTween(source, duration, fadeConfig);
			if (onComplete != null) {
				fadeTween.setOnCompleteHandler(onComplete);
			}
			Go.addTween(fadeTween);
		}
		
		public void playSpinSound() {
			playSpinSound(2f);
		}

		public void playSpinSound(float fadeDuration) {
			if (_musicSource != null) {
				_musicSource.Pause ();
				_musicSource.Play ();
				// Volume ramps to 1 over fadeDuration, starting from whatever level the source has
				// now.
				fadeSource(_musicSource, fadeDuration, 1);
			}
		}
		
		public void stopSpinSound() {
			stopSpinSound(2f);
		}

		public void stopSpinSound(float fadeDuration) {
			fadeSource(_musicSource, fadeDuration, 0, tween => {
				// The source is paused only once its volume has reached 0.
				_musicSource.Pause();
			});
		}

		public void playEffect(string soundPath) {
			AudioClip clip = (AudioClip)Resources.Load (soundPath);
			// PlayClipAtPoint plays through a temporary object that Unity removes when the clip
			// ends, so nothing is returned.
			AudioSource.PlayClipAtPoint(clip, Vector3.zero);
		}

		public void playEffect(AudioClip soundEffect) {
			playEffectAndDestroy(soundEffect);
		}

		public void playEffectAndDestroy(AudioClip soundEffect) {
			AudioSource.PlayClipAtPoint(soundEffect, Vector3.zero);
		}

		// This method returns the AudioSource associated with the AudioClip which is played. An object must be returned in
		// order to loop an AudioClip. Make sure to call the StopEffect method with the returned AudioSource after you are
		// done with the AudioClip in any situation (this works for both looped and non-looped samples).
		public AudioSource playEffectFromClip(AudioClip soundEffect) {
			return playEffectFromClip(soundEffect, 1f);
		}

		public AudioSource playEffectFromClip(AudioClip soundEffect, float pitch) {
			// Each call adds a new AudioSource to this object, and StopEffect is what removes it
			// again.
			var source = gameObject.AddComponent<AudioSource>();
			source.clip = soundEffect;
			source.pitch = pitch;
			source.Play();
			return source;
		}

		public void StopEffect(AudioSource audioSource) {
			audioSource.Stop();
			UnityEngine.Object.DestroyImmediate(audioSource);
		}

		public AudioSource PlayEffectLooped(AudioClip soundEffect) {
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.clip = soundEffect;
			source.loop = true;
			source.Play();
			return source;
		}

		public void StopEffectLooped(AudioSource audioSource) {
			audioSource.Stop();
			// Stops playback but leaves the component on the object, unlike StopEffect, which
			// destroys it.
			audioSource.loop = false;
		}

		public void changeBackgroundMusic(AudioClip newClip) {
			// Only swaps the clip; the new clip is heard from the next Play.
			_musicSource.clip = newClip;
		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}
