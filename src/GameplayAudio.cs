using UnityEngine;

/// <summary>
/// Level-scene sound effects. Teleporters and walls read their clips from the instance and play
/// them on their own sources; the Play methods play one clip each on this object's source.
/// </summary>
public class GameplayAudio : MonoBehaviour {

	public static GameplayAudio instance;

	public AudioSource source;

	// Read by TeleporterTile and Wall
	public AudioClip teleporterTurnOn;
	public AudioClip teleporterTurnOff;
	public AudioClip teleporterUsed;
	public AudioClip teleporterLoop;
	public AudioClip moveGateUp;
	public AudioClip moveGateDown;

	// Played here
	public AudioClip gameOver;
	public AudioClip tilePlaced;
	public AudioClip tileGrabbed;
	public AudioClip levelWon;
	public AudioClip triggerPressed;
	public AudioClip toggleTrigger;
	public AudioClip triggerOnce;
	public AudioClip startSign;
	public AudioClip timeCounter;
	public AudioClip[] badges;				// One per badge, in the order the score screen shows them

	void Awake() {
		instance = this;
		if (source == null)
			source = GetComponent<AudioSource>();
	}

	public static void PlayGameOver() { Play(a => a.gameOver); }
	public static void PlayTilePlaced() { Play(a => a.tilePlaced); }
	public static void PlayTileGrabbed() { Play(a => a.tileGrabbed); }
	public static void PlayLevelWon() { Play(a => a.levelWon); }
	public static void PlayTriggerPressed() { Play(a => a.triggerPressed); }
	public static void PlayToggleTrigger() { Play(a => a.toggleTrigger); }
	public static void PlayTriggerOnce() { Play(a => a.triggerOnce); }
	public static void PlayStartSign() { Play(a => a.startSign); }
	public static void PlayTimeCounter() { Play(a => a.timeCounter); }

	/// <summary>
	/// badgeNumber counts from 0, as HUDController's score screen passes it.
	/// </summary>
	public static void PlayBadge(int badgeNumber) {
		Play(a => a.badges != null && badgeNumber >= 0 && badgeNumber < a.badges.Length ? a.badges[badgeNumber] : null);
	}

	// Scenes without gameplay audio (or a missing clip) play nothing.
	static void Play(System.Func<GameplayAudio, AudioClip> pick) {
		if (instance == null || instance.source == null)
			return;
		AudioClip clip = pick(instance);
		if (clip != null)
			instance.source.PlayOneShot(clip);
	}
}
