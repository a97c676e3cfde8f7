using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent sound hub on the boot object: button sounds, the ambience music and the registry of
/// gameplay sounds, which are muted and unmuted together.
/// </summary>
public class AudioManager : MonoBehaviour {

	public AudioSource buttonSource;		// Plays the button clicks
	public AudioClip buttonE;				// Click for choices (levels, stages, panels)
	public AudioClip buttonF;				// Click for screens and menus
	public AudioSource ambienceSource;		// Plays the looping music
	public AudioClip winstonThemeSong;		// Music of the intro and outro story

	public static AudioManager instance;

	// Kept across scenes; sources destroyed with their level are dropped when next toggled.
	private static List<AudioSource> gameplaySounds = new List<AudioSource>();
	// Each fade takes a new number, so a running fade stops once a newer one starts.
	private int fadeNumber;

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void PlayButtonE() {
		instance.buttonSource.PlayOneShot(instance.buttonE);
	}

	public static void PlayButtonF() {
		instance.buttonSource.PlayOneShot(instance.buttonF);
	}

	/// <summary>
	/// Loops the clip on the ambience source; the clip already playing is left running.
	/// </summary>
	public static void PlayAmbience(AudioClip clip) {
		AudioSource source = instance.ambienceSource;
		if (source.clip == clip && source.isPlaying)
			return;

		source.clip = clip;
		source.loop = true;
		source.Play();
	}

	public static void StopAmbience() {
		instance.ambienceSource.Stop();
	}

	public static void FadeVolumeUp() {
		Fade(1f);
	}

	public static void FadeVolumeDown() {
		Fade(0f);
	}

	static void Fade(float target) {
		instance.fadeNumber++;
		instance.StartCoroutine(instance.DoFade(target, instance.fadeNumber));
	}

	/// <summary>
	/// Moves the ambience volume to target over the loading screen's fade time. Unscaled time, so
	/// it also runs while the game is paused.
	/// </summary>
	IEnumerator DoFade(float target, int number) {
		float start = ambienceSource.volume;
		float elapsed = 0f;

		while (elapsed < LoadingScreen.fadeTime) {
			if (number != fadeNumber)
				yield break;
			elapsed += Time.unscaledDeltaTime;
			ambienceSource.volume = Mathf.Lerp(start, target, elapsed / LoadingScreen.fadeTime);
			yield return null;
		}

		if (number == fadeNumber)
			ambienceSource.volume = target;
	}

	public static void RegisterGameplaySound(AudioSource sound) {
		// Walls without an audio source pass null.
		if (sound != null)
			gameplaySounds.Add(sound);
	}

	public static void ToggleGameplaySounds(bool on) {
		// Unity's null check also catches sources destroyed with their scene.
		gameplaySounds.RemoveAll(sound => sound == null);
		foreach (AudioSource sound in gameplaySounds)
			sound.mute = !on;
	}

	/// <summary>
	/// Called when a level ends (complete or game over) so the board falls silent.
	/// </summary>
	public void DisabledMapAudio() {
		ToggleGameplaySounds(false);
	}

	public static void ApplySoundSettings() {
		AudioListener.volume = DataManager.soundOn ? 1f : 0f;
	}
}
