/*
 * Handles the settings screen: it logs analytics on open and close, shows developer options when
 * the Director allows it, toggles sound while keeping the icon in step, and highlights the chosen
 * language button before switching language.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MonoBehaviour {
    public Image soundIcon;

    public Sprite soundOnIcon;
    public Sprite soundOffIcon;

    public Color activeLanguageColour;
    public Color inactiveLanguageColour;

	public GameObject devSettings;

	/// <summary>
	/// Only the last highlighted language label is remembered, so ChangeLanguage greys it out
	/// before colouring the new one.
	/// </summary>
	private Text activeButton;

    public static SettingsController instance;

    void Awake() {
        instance = this;
	}

	void OnEnable() {
		AnalyticsManager.SettingsOpen ();

		// Checked again on every enable, each time the screen is reopened.
		devSettings.SetActive (Director.instance.showDevSettings);
	}
    // Use this for initialization
    void Start() {
        SetSoundIcon();
    }

    public void ExitSettings() {
        AnalyticsManager.SettingsClose();
        MenuController.instance.GoToLevels();
    }

    public void ToggleSound() {
        DataManager.ToggleSound();
        SetSoundIcon();
    }

	public void ChangeLanguage(Language newLanguage, Text button) {
		if (activeButton != null) {
			activeButton.color = inactiveLanguageColour;
		}

		activeButton = button;
		activeButton.color = activeLanguageColour;

		Localization.ChangeLanguage(newLanguage);

		if (newLanguage == Language.English) {
			AnalyticsManager.SettingsEnglish();
		} else {
			AnalyticsManager.SettingsFrench();
		}
	}

    void SetSoundIcon() {
        soundIcon.sprite = DataManager.soundOn ? soundOnIcon : soundOffIcon;
    }
}
