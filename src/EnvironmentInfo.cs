/*
 * Drives one stage's card on the level map. Awake fetches the Stage for stageID from GameSettings
 * and fills in its title, badge count and lock state. SetLevelData hands each child LevelInfo its
 * Level when the stage is opened, and writes the titles of the neighbouring stages into the
 * previous and next buttons. RefreshText rewrites every title after a language change, and
 * SelectEnvironment sends a tap either to LevelController or to the download screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class EnvironmentInfo : MonoBehaviour {

	private const string badgesEarnedFormat = "{0}/{1}";

	public int stageID;
	public GameObject levelSelection;
	public GameObject controls;
	public Text environmentSelectLabel;
	public Text levelSelectLabel;
	public Text levelSelectLabelShadow;
	public Text badgesEarnedLabel;
	public Text badgeRequirementLabel;
	public GameObject unlockedInfo;
	public GameObject lockedInfo;

	public Text previousStageButton;
	public Text nextStageButton;

	[HideInInspector]
	public Stage stage;

	/// <summary>
	/// RefreshText dereferences stage, so it is skipped until stage has been assigned.
	/// </summary>
	void OnEnable() {
		if (stage != null)
			RefreshText();
	}
	
	void Awake () {
		stage = GameSettings.GetStage(stageID);
		levelSelectLabel.text = stage.title;
		levelSelectLabelShadow.text = levelSelectLabel.text;
		environmentSelectLabel.text = stage.title;
		// The total is the number of levels times maxBadgesPerLevel, so 5 badges earned in a
		// 4-level stage with a per-level maximum of 3 reads "5/12".
		badgesEarnedLabel.text = string.Format(badgesEarnedFormat, stage.badgesEarned, stage.levels.Count*DataManager.maxBadgesPerLevel);
		badgeRequirementLabel.text = stage.badgeRequirement.ToString();

		// The lock state decides which of the two info panels is visible; exactly one of them
		// shows.
		unlockedInfo.SetActive(stage.unlocked);
		lockedInfo.SetActive(!stage.unlocked);
	}

	/// <summary>
	/// LanguageButton broadcasts this method by name, so it must stay public with this signature.
	/// RefreshTitle runs before stage.title is read.
	/// </summary>
	public void RefreshText() {
		stage.RefreshTitle();
		levelSelectLabel.text = stage.title;
		levelSelectLabelShadow.text = levelSelectLabel.text;
		environmentSelectLabel.text = stage.title;
		SetButtonInfo(previousStageButton, true);
		SetButtonInfo(nextStageButton, false);
	}

	/// <summary>
	/// SetCometPosition ignores ids that are not above the furthest one already placed, so whatever
	/// order the cards run Start in, the comet ends at the highest unlocked stage id below 6.
	/// </summary>
	void Start() {
		if (stage.unlocked && stage.id < 6)
			LevelController.instance.SetCometPosition(stage.id);
	}

	public void SetLevelData() {
		// Children are sorted by levelID before each one gets the Level with the matching id from
		// the stage.
		List<LevelInfo> levelInfos = levelSelection.GetComponentsInChildren<LevelInfo>().OrderBy( level => level.levelID).ToList();
		foreach (LevelInfo levelInfo in levelInfos) {
			Level level = stage.GetLevel(levelInfo.levelID);
			levelInfo.Init(level);
		}

		SetButtonInfo(previousStageButton, true);
		SetButtonInfo(nextStageButton, false);
	}

	public void SelectEnvironment() {
		// When not on mobile, stage 6 and locked stages go to the download screen. On mobile a
		// locked stage only plays the button sound.
		if (stage.id == 6 && !Director.isMobile) {
			MenuController.GoToScreen(Screens.Download);
		} else if (!stage.unlocked && !Director.isMobile) {
			MenuController.GoToScreen(Screens.Download);
		} else if (stage.unlocked) {
			LevelController.SelectEnvironment(stageID, levelSelection);
		}
		AudioManager.PlayButtonE();
	}
	
	/// <summary>
	/// Shows the title of the adjacent stage (id minus one or plus one) on the label, and hides the
	/// label's parent when that stage is locked. Nothing here shows the parent again. A null label
	/// is skipped.
	/// </summary>
	private void SetButtonInfo(Text label, bool isPrevious) {
		if (label == null)
			return;

		int id = isPrevious ? stage.id - 1 : stage.id + 1;
		Stage buttonStage = GameSettings.GetStage(id);
		buttonStage.RefreshTitle();
		label.text = buttonStage.title;
		if (!buttonStage.unlocked)
			label.transform.parent.gameObject.SetActive(false);
	}
}
