/*
 * Drives the main menu by keeping one screen object active at a time. Awake registers the static
 * instance and hides the screens, then Start fades out the loading screen and picks the first
 * screen to show. Button handlers log analytics, play a click and switch screens. Every switch
 * goes through the static GoToScreen, which hides the remembered current screen, shows the new
 * one, then unloads unused assets and forces a garbage collection.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
    private const string googlePlayURI = "https://play.google.com/store/apps/details?id=com.alsadex.winston";
    private const string appStoreURI = "http://appstore.com/winston";

    public GameObject creditsScreen;
	public GameObject levelSelectScreen;
	public GameObject helpScreen;
	public GameObject introScreen;
	public GameObject settingsScreen;
    public GameObject codeScreen;
    public GameObject downloadScreen;

    public AudioClip ambientMusic;

    /// <summary>
    /// Kept between calls so GoToScreen knows which object to hide; before the first switch it
    /// holds the enum's default value.
    /// </summary>
    private static Screens currentScreen;
    public static MenuController instance;

    /// <summary>
    /// The static methods reach the screen objects through this instance, so GoToScreen can only
    /// work once Awake has set it.
    /// </summary>
    void Awake() {
        instance = this;
		DisableScreens ();
    }
	// Use this for initialization
	void Start () {
        //Clean the (reloaded) assets, hide the loading screen and start the music
        Resources.UnloadUnusedAssets();

        LoadingScreen.FadeOut();
        AudioManager.FadeVolumeUp();

		// The first launch shows the intro and clears the flag; later launches go straight to levels.
		if (DataManager.firstPlay) {	// If this is the first time the user plays
			GoToScreen (Screens.Intro);	//    Show the intro screen
			DataManager.firstPlay = false;
		} else {						//  Otherwise go to the levels
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

			AudioManager.PlayAmbience (ambientMusic);
			GoToScreen (Screens.Levels);
		}
	}

    /// <summary>
    /// Runs in Awake, before Start chooses the first screen to show.
    /// </summary>
    void DisableScreens() {
        creditsScreen.SetActive(false);
        levelSelectScreen.SetActive(false);
        helpScreen.SetActive(false);
        introScreen.SetActive(false);
        settingsScreen.SetActive(false);
        codeScreen.SetActive(false);
    }

	public void GoToLevels() {
        AnalyticsManager.MapReturn();
        GoToScreenFromButton(Screens.Levels);
	}

	public void GoToHelp() {
        AnalyticsManager.InstructionsOpen();
        GoToScreenFromButton(Screens.Help);
	}

	public void GoToCredits() {
        AnalyticsManager.SettingsOpenCredits();
        GoToScreenFromButton(Screens.Credits);
	}

	public void GoToSettings() {
		GoToScreenFromButton (Screens.Settings);
	}

	public void GoToIntro() {
		GoToScreenFromButton (Screens.Intro);
	}

	public void ClearData () {
		DataManager.EraseAllData ();
    }

	public void UnlockAllLevels () {
		DataManager.UnlockAllLevels ();
	}

	public void GoToCodeUnlock () {
		GoToScreenFromButton (Screens.Code);
    }

	public void OpenGooglePlay() {
		Application.OpenURL(googlePlayURI);
	}

	public void OpenAppStore () {
		Application.OpenURL (appStoreURI);
	}

    /// <summary>
    /// Shared by the button handlers so the button sound plays before every button-driven switch.
    /// </summary>
    void GoToScreenFromButton (Screens screen) {
        AudioManager.PlayButtonF ();
        GoToScreen (screen);
    }

    /// <summary>
    /// Goes back through GoToSettings, so the button sound also plays here.
    /// </summary>
    public void ExitCredits() {
        AnalyticsManager.SettingsCloseCredits();
        GoToSettings();
    }

	// Static Methods
	public static void GoToScreen(Screens screen) {
        // Hiding before showing means that asking for the current screen again, say Levels while
        // on Levels, leaves it visible.
        ToggleScreen(currentScreen, false);
        ToggleScreen(screen, true);

        currentScreen = screen;

        //Unload all assets and would force a deep clean.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    static void ToggleScreen(Screens screen, bool enabled) {
		GameObject screenObject = instance.GetScreenByEnum (screen);
		screenObject.SetActive (enabled);
    }

    public GameObject GetScreenByEnum(Screens screen) {
        // Any value without a case below falls back to the level select screen, so that screen is
        // the one hidden or shown.
        GameObject screenObject = levelSelectScreen;

        switch (screen) {
            case Screens.Credits:
                screenObject = creditsScreen;
                break;
            case Screens.Help:
                screenObject = helpScreen;
                break;
            case Screens.Levels:
                screenObject = levelSelectScreen;
                break;
            case Screens.Intro:
                screenObject = introScreen;
                break;
            case Screens.Settings:
                screenObject = settingsScreen;
                break;
            case Screens.Code:
				screenObject = codeScreen;
				break;
			case Screens.Download:
				screenObject = downloadScreen;
				break;
        }

        return screenObject;
    }
}
