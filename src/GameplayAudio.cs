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
	}

	public static void PlayGameOver() { Play(instance.gameOver); }
	public static void PlayTilePlaced() { Play(instance.tilePlaced); }
	public static void PlayTileGrabbed() { Play(instance.tileGrabbed); }
	public static void PlayLevelWon() { Play(instance.levelWon); }
	public static void PlayTriggerPressed() { Play(instance.triggerPressed); }
	public static void PlayToggleTrigger() { Play(instance.toggleTrigger); }
	public static void PlayTriggerOnce() { Play(instance.triggerOnce); }
	public static void PlayStartSign() { Play(instance.startSign); }
	public static void PlayTimeCounter() { Play(instance.timeCounter); }

	/// <summary>
	/// badgeNumber counts from 0, as HUDController's score screen passes it.
	/// </summary>
	public static void PlayBadge(int badgeNumber) {
		Play(instance.badges[badgeNumber]);
	}

	static void Play(AudioClip clip) {
		instance.source.PlayOneShot(clip);
	}
}
