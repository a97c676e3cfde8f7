/*
 * Applies its language through SettingsController, selecting it at Start when it matches the saved
 * one, then broadcasts RefreshText to everything under the root.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour {

	public Language language;

	void Start() {
		if (language == DataManager.language)
			SelectLanguage();
	}

	public void SelectLanguage() {
		Text text = GetComponent<Text>();
		SettingsController.instance.ChangeLanguage(language, text);
		transform.root.BroadcastMessage("RefreshText");
	}
}
