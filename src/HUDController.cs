/*
 * Runs the gameplay HUD and the pause, game-over, level-complete and outro screens through one
 * persistent instance, which the static methods reach through instance. The static screen field
 * records which of these screens is current. Init runs on every enable and every scene load: it
 * resets the timer label and caches the completion state of the current level, and that cached
 * state later decides which score-screen buttons show. TriggerLevelComplete opens the complete
 * screen. SwitchToScoreScreen then picks the buttons and runs the timer count-up, followed by the
 * badge pop-ins, as chained coroutines.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;

public class HUDController : MonoBehaviour {

	/// <summary>
	/// The first Awake sets this field and any later copy destroys itself, so the static methods
	/// act on that first object.
	/// </summary>
	public static HUDController instance;

	/// <summary>
	/// Static so it survives scene loads. Awake resets it to HUD, and the screen-switching methods
	/// here update it.
	/// </summary>
	public static GameScreen screen = GameScreen.HUD;

	public InstructionsController instructions;
	public StartSign startSign;
	public GameObject hudScreen;
	public GameObject pauseButton;
	public GameObject pauseScreen;
	public Text gameTimer;
	public GameObject gameOverScreen;
	public GameObject levelCompleteScreen;
	public Image[] scoreBadges;
	public Text scoreTime;
	public Animation booyahTextAnimation;
	public Animation booyahCharAnimation;
	public GameObject levelCompletePanel;
	public GameObject winstonLevelComplete;
	public GameObject dudleyLevelComplete;
	public GameObject hamptonLevelComplete;
	public GameObject starburstFX;
	public GameObject nextLevelButton;
	public GameObject retryButton;
	public GameObject mapButton;
	public GameObject outroScreen;
	public GameObject characterTabs;

	[HideInInspector]
	public bool destroyOnLoad;


	/// <summary>
	/// Read in Init at scene load. SwitchToScoreScreen uses it to decide whether the last level
	/// hides its retry and map buttons.
	/// </summary>
	private static bool hasCompletedLevel;

	void OnSceneWasLoaded(Scene scene, LoadSceneMode mode) {
		Init();
	}

	void Awake() {
		if (instance != null) {
			Destroy(gameObject);
			return;
		}

		instance = this;
		// Kept across scenes. The sceneLoaded handler subscribed in OnEnable re-runs Init after
		// each load.
		DontDestroyOnLoad(gameObject);

		screen = GameScreen.HUD;
	}

	void OnEnable() {
		SceneManager.sceneLoaded += OnSceneWasLoaded;
		Init();
	}

	void OnDisable() {
		SceneManager.sceneLoaded -= OnSceneWasLoaded;
	}

	//used "Init" because cannot use "Start" or "Awake", and calling functions externally causes problems
	private void Init() {
		// A HUD flagged destroyOnLoad is removed once the loading scene is active. Destroy is
		// deferred to the end of the frame, so the rest of Init still runs this time.
		if (SceneManager.GetActiveScene().name == Director.loadingSceneName && destroyOnLoad)
			Destroy(gameObject);

		UpdateGameTimer(0);
		hasCompletedLevel = DataManager.HasCompletedLevel(Director.currentLevel);
	}

	public void ShowStartSign() {
		screen = GameScreen.HUD;
		characterTabs.SetActive(true);
		EnableHud(false);
		startSign.transform.parent.gameObject.SetActive(true);
		startSign.screeen.SetActive(true);
		startSign.anim.Play();
		GameplayAudio.PlayStartSign();
	}

	public void ShowInstructionsFromButton() {
		AnalyticsManager.PauseInstructions();
		AudioManager.PlayButtonF();
		ShowInstructions();
	}

	public void ShowInstructions() {
		characterTabs.SetActive(false);
		instructions.gameObject.SetActive(true);

		// Floor is the fallback page when the level lists no instructions; otherwise the first
		// listed type opens.
		InstructionType type = InstructionType.Floor;
		if (Director.currentLevel.instructions != null && Director.currentLevel.instructions.Length > 0)
			type = Director.currentLevel.instructions[0];

		instructions.GoToInstructionType(type);
	}

	public void HideInstructions() {
		// While paused, screen stays Pause and the tabs stay hidden, so closing the instructions
		// leaves the pause menu state intact.
		if (!GameManager.gamePaused) {
			screen = GameScreen.HUD;
			characterTabs.SetActive(true);
		}
		instructions.gameObject.SetActive(false);
	}

	public static void EnableHud(bool enable) {
		instance.hudScreen.SetActive(enable);
	}

	private bool IsLastLevel() {
		return Director.currentLevel.stage.id == 5 && Director.currentLevel.id == 4;
	}

	public void SwitchToScoreScreen() {
		// On the last level, if it was not completed before this run, retry and map are hidden and
		// the next button keeps its current state. Otherwise the next button shows only when
		// DataManager reports a following level.
		if (IsLastLevel() && !hasCompletedLevel) {
			// disable retry button and map button on last level
			retryButton.SetActive(false);
			mapButton.SetActive(false);
		}
		else {
			Level next = DataManager.GetNextLevel();
			bool showNextButton = next != null;
			nextLevelButton.SetActive(showNextButton);
		}

		screen = GameScreen.Complete;
		levelCompletePanel.SetActive(true);
		StartCoroutine(DoScoreScreenAnimations());
	}

	public void GoToNextLevel() {
		// The last level opens the outro screen instead of loading another level.
		if (IsLastLevel()) {
			levelCompleteScreen.SetActive(false);
			outroScreen.SetActive(true);
		}
		else {
			Level next = DataManager.GetNextLevel();
			if (next != null)
				GameManager.instance.SwitchToNextLevel(next);
			else
				Debug.LogError("no next level available, this should NEVER happen!");
		}
	}

	public bool CanGoToNextLevel() {
		return false;
	}

	/// <summary>
	/// Counts the score timer up from zero to the final time over about two seconds, then reveals
	/// one badge per badge earned, each pop-in finishing before the next starts. With a final time
	/// of 40 s, the label updates every 2/40 = 0.05 s, and after 1 s it shows Lerp(0, 40, 0.5) =
	/// 20, which is "00:20".
	/// </summary>
	private IEnumerator DoScoreScreenAnimations() {
		float finalTime = GameManager.gameTimer;
		float duration = 2f;
		float interval = duration / finalTime;
		
		float startTime = Time.time;
		int count = 0;
		GameplayAudio.PlayTimeCounter();
		while (count < finalTime) {
			float currentTime = Time.time - startTime;
			float travelled = currentTime/duration;
			count = (int) Mathf.Lerp(0, finalTime, travelled);
			scoreTime.text = GetTimeString(count);
			yield return new WaitForSeconds(interval);
		}

		//Ensure that game time counter reads right value  at the end.
		scoreTime.text = GetTimeString(GameManager.gameTimer);

		// Images past badgesEarned are hidden; with 2 earned and 3 images, the first two animate
		// and the third stays off.
		for (int i = 0; i < scoreBadges.Length; i++) {
			bool active = i < GameManager.badgesEarned;
			scoreBadges[i].gameObject.SetActive(active);
			if (active)
				yield return StartCoroutine(ScaleBadge(scoreBadges[i].transform, i));
		}
	}

	/// <summary>
	/// Starts the badge at three times its size and shrinks it by 10% per frame, snapping to the
	/// original size once it drops below. From 3x this takes about 11 frames, since 3 × 0.9^11 is
	/// about 0.94. The starburst, badge sound and a 0.33 s pause follow.
	/// </summary>
	private IEnumerator ScaleBadge(Transform badge, int badgeNumber) {
		Vector3 scale = badge.localScale;
		Vector3 originalSize = scale;
		badge.localScale *= 3f;

		while (badge.localScale.x > originalSize.x) {
			badge.localScale *= 0.9f;
			if (badge.localScale.sqrMagnitude < originalSize.sqrMagnitude)
				badge.localScale = originalSize;
						
			yield return new WaitForEndOfFrame();
		}

		GameObject starburst = Instantiate(starburstFX);
		starburst.transform.SetParent(badge);
		starburst.transform.localPosition = Vector3.zero;

		GameplayAudio.PlayBadge(badgeNumber);

		yield return new WaitForSeconds(0.33f);
	}

	/// <summary>
	/// Pausing hides the HUD and tabs and mutes gameplay sounds; unpausing reverses each of these.
	/// </summary>
	public static void TogglePauseMenu(bool on) {
		screen = (on) ? GameScreen.Pause : GameScreen.HUD;
		EnableHud(!on);
		instance.pauseScreen.SetActive(on);
		AudioManager.ToggleGameplaySounds(!on);
		instance.characterTabs.SetActive(!on);
	}

	public static void TriggerLevelComplete() {
		EnableHud(false);
		// timeScale is reset to 1 because WaitForSeconds in the score-screen coroutines runs on
		// scaled time and would stall if time were stopped.
		Time.timeScale = 1;
		
		instance.characterTabs.SetActive(false);
		AudioManager.instance.DisabledMapAudio();
		instance.levelCompleteScreen.SetActive(true);		

		// Each character's celebration object shows only when GameManager reports that character
		// as a winner.
		instance.winstonLevelComplete.SetActive(GameManager.DidCharacterWin(CharacterType.Winston));
		instance.dudleyLevelComplete.SetActive(GameManager.DidCharacterWin(CharacterType.Dudley));
		instance.hamptonLevelComplete.SetActive(GameManager.DidCharacterWin(CharacterType.Hampton));
		instance.booyahTextAnimation.Play();
		instance.booyahCharAnimation.Play();
	}

	public static void TriggerGameOver() {
		instance.characterTabs.SetActive(false);
		// The tabs hide at once, while the game-over screen appears after one scaled-time second.
		instance.StartCoroutine(instance.DelayedGameOver());
	}

	public IEnumerator DelayedGameOver() {
		yield return new WaitForSeconds(1);
		EnableHud(false);
		screen = GameScreen.Fail;
		gameOverScreen.SetActive(true);
		AudioManager.instance.DisabledMapAudio();
	}

	/// <summary>
	/// Besides the overlays, every score badge is hidden so the next score screen starts with none
	/// shown.
	/// </summary>
	public static void HideScreens() {
		instance.pauseScreen.SetActive(false);
		instance.gameOverScreen.SetActive(false);
		instance.levelCompleteScreen.SetActive(false);
		instance.levelCompletePanel.SetActive(false);
		EnableHud(false);

		foreach (Image badge in instance.scoreBadges)
			badge.gameObject.SetActive(false);
	}

	public static void UpdateGameTimer(float totalTime) {
		string timeString = GetTimeString(totalTime);
		instance.gameTimer.text = timeString;
	}

	/// <summary>
	/// Formats as MM:SS with minutes clamped to 99. For example, 125.7 s gives "02:05", and 7000 s
	/// (116 min 40 s) gives "99:40".
	/// </summary>
	private static string GetTimeString(float timer) {
		TimeSpan time = TimeSpan.FromSeconds(timer);
		string minutes = ((int)Mathf.Clamp((float)time.TotalMinutes, 0, 99)).ToString("D2");
		string seconds = time.Seconds.ToString("D2");
		return string.Format("{0}:{1}", minutes, seconds);
	}
}
