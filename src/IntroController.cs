/*
 * Steps through a fixed array of story panels one at a time, filling each panel's Text from
 * Localization by its index. The same panels serve as the intro when no GameManager exists and as
 * the outro in game. After the last panel, the intro returns to the level menu with the menu
 * music, and the outro leaves the game.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IntroController : MonoBehaviour {
	public GameObject[] panels;

	private int currentPanelIndex;
	private GameObject currentPanel;
	private bool isIntro;

	void OnEnable() {
		ResetPanels();
	}

	private void ResetPanels() {
		AudioManager.PlayAmbience(AudioManager.instance.winstonThemeSong);
		currentPanelIndex = 0;
		foreach(GameObject panel in panels)
			panel.SetActive(false);

		currentPanel = panels[currentPanelIndex];
		// Intro or outro is decided again on each enable, from whether a GameManager exists.
		isIntro = GameManager.instance == null;
		ActivateCurrentPanel();
	}

	private void SwapSprite() {
		currentPanel.SetActive(false);
		currentPanel = panels[currentPanelIndex];
		ActivateCurrentPanel();
	}

	public void OnPressNextButton() {
		currentPanelIndex++;
		if(currentPanelIndex < panels.Length) {
			SwapSprite();
		}else if(isIntro) {
			AudioManager.PlayAmbience(MenuController.instance.ambientMusic);
			MenuController.GoToScreen(Screens.Levels);
		} else {
			DoneOutro();
		}

		AudioManager.PlayButtonE();
	}

	private void ActivateCurrentPanel() {
		currentPanel.SetActive(true);
		// Panels without a Text child are shown unchanged.
		Text text = currentPanel.GetComponentInChildren<Text>();
		if (text == null)
			return;

		if (isIntro) {
			text.text = Localization.GetIntroDialogue(currentPanelIndex);
		} else {
			text.text = Localization.GetOutroDialogue(currentPanelIndex);
		}
	}

	public void DoneOutro() {
		GameManager.instance.LeaveGame();
	}
}
