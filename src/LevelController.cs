/*
 * Manages the level-select map: one live instance set in Awake, plus static state for the open
 * stage and the EnvironmentInfo cards gathered from children. SelectEnvironment opens a stage's
 * level grid, hides the controls on every card and locks the map scroll; Reset, reached from the
 * back button, reverses this. currentStageID is static, so it carries across scenes, and Start
 * uses it to reopen the last played stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelController : MonoBehaviour {

	/// <summary>
	/// Static so it outlives scene loads. SelectEnvironment, SwitchToNextLevel and SelectBonusLevel
	/// all set it.
	/// </summary>
	public static int currentStageID;

	public static LevelController instance;
	
	public ScrollRect scrollRect;
	public GameObject backButton;
	public Text badgesEarned;
	public GameObject[] cometPositions;
	
	/// <summary>
	/// The highest stage id the comet has moved to. It starts at 0, so stage 0 never moves it.
	/// </summary>
	private int cometPosition;
	private static GameObject currentStage;
	private static EnvironmentInfo[] environments;

	void Awake () {
		instance = this;
		GetEnvironments();
	}

	void Start() {
		// Returning from a level reopens that stage. Otherwise the back button is hidden only when
		// no stage is recorded.
		if (Director.returningFromLevel)
			GoToLastPlayedEnvironment();
		else if (currentStageID == 0)
			backButton.SetActive(false);

		badgesEarned.text = DataManager.badgesEarned.ToString();
	}

	private void Reset() {
		if (currentStage != null) {
			currentStage.SetActive(false);
			ToggleEnvironmentSelection(true);
		}

		currentStageID = 0;
		backButton.SetActive(false);
		scrollRect.enabled = true;
	}

	private void GetEnvironments() {
		environments = GetComponentsInChildren<EnvironmentInfo>();
	}

	public static void SwitchToNextLevel(Level nextLevel) {
		Director.SetNextLevel(nextLevel);
		currentStageID = nextLevel.stage.id;
	}

	/// <summary>
	/// Only ever raises the position. Position objects are matched by name, so id 3 shows the
	/// object named "3" and hides the rest.
	/// </summary>
	public void SetCometPosition(int stageID) {
		if (stageID > cometPosition) {
			cometPosition = stageID;
			//Move comet
			foreach (GameObject position in cometPositions) {
				bool active = position.name == stageID.ToString();
				position.SetActive(active);
			}
		}
	}
	
	public void OnBackButtonPressed() {
		AudioManager.PlayButtonF();
		Reset();
	}
	
	public static void SelectEnvironment(int stageID, GameObject levelSelection) {
		if (currentStage != null)
			currentStage.SetActive(false);

		currentStageID = stageID;
		currentStage = levelSelection;
		currentStage.SetActive(true);
		instance.scrollRect.enabled = false;
		instance.backButton.SetActive(true);

		EnvironmentInfo info = GetEnvironmentByID(stageID);
		info.SetLevelData();
		ToggleEnvironmentSelection(false);
	}

	/// <summary>
	/// Opens the Levels screen first, then reopens the stage stored in currentStageID.
	/// </summary>
	public static void GoToLastPlayedEnvironment() {
		MenuController.GoToScreen(Screens.Levels);
		EnvironmentInfo environment = GetEnvironmentByID(currentStageID);
		currentStage = environment.levelSelection;
		SelectEnvironment(currentStageID, currentStage);
	}

	private static EnvironmentInfo GetEnvironmentByID(int stageID) {
		foreach (EnvironmentInfo environment in environments)
			if (environment.stageID == stageID)
				return environment;

		return null;
	}

	private static void ToggleEnvironmentSelection(bool enabled) {
		foreach (EnvironmentInfo info in environments)
			info.controls.SetActive(enabled);
	}

	public static void SelectLevel(Level level) {
		Director.SetNextLevel(level);
		Director.TransitionToScene(Director.sceneOnDeck);
	}

	public static void SelectBonusLevel(int stageID) {
		currentStageID = stageID;
		// The scene name is the stage id plus "-Bonus", so stage 2 loads "2-Bonus".
		Director.TransitionToScene(stageID + "-Bonus");
	}
}
