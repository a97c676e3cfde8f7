using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Persistent singleton that survives scene loads; the static methods all act on the first instance
/// created.
/// </summary>
public class LoadingScreen : MonoBehaviour {
	
	// Define animation clip names
	private const string fadeInName = "Loading Fade In";
	private const string fadeOutName = "Loading Fade Out";

    private const string rocketLogo = "Loading_Screen";
    private const string englishLogo = "Loading_Background";
    private const string frenchLogo = "Loading_Background_French";

    public const float fadeTime = 0.5f;				// Time to fade loading screen
	public Animation fadeAnim;						// Loading screen fade animation
	public GameObject loadingStatus;				// Toggled on when Game is loading, so the user can see how much of the game has loaded
	public GameObject downloadStatus;				// Toggled on when Level Data is downloading
	public Image loadingImage;						// Background image

	// Singleton
	private static LoadingScreen instance;

	void Awake () {
		// If an instance already exists
		if (instance != null) {
			// Destroy ourselves so our android-double doesn't get in the way
			Destroy(gameObject);
			return;
		}
		// Do not destroy on load and save instance
		DontDestroyOnLoad (this);
		instance = this;
	}

	// Set state of loading screen to logo
	public static void ShowLogo() {
        // Any language other than English gets the French background.
        string imagePath = DataManager.language == Language.English ? englishLogo : frenchLogo;
        instance.loadingImage.overrideSprite = Resources.Load <Sprite> ("UI/" + imagePath);
		instance.loadingStatus.SetActive (false);
	}

	// Set state of loading screen to level load
	public static void ToggleLoadingStatus(bool isDownloading) {
		// Exactly one of the two status objects is shown: download status while downloading, load
		// progress otherwise.
		instance.loadingStatus.SetActive (!isDownloading);
		instance.downloadStatus.SetActive (isDownloading);
	}

	// Transition away from loading screen
	public static void FadeOut() {
		// Safe to call before any loading screen exists; the fade is then skipped.
		if (instance != null) {
			DoFade (instance.fadeAnim, fadeOutName);
        }
	}

	// Transition to loading screen
	public static void FadeIn() {
		if (instance != null) {
			instance.loadingStatus.SetActive (true);
			// Text is refreshed before the fade so the overlay shows the current language.
			LoadFromLocalization localizedText = instance.GetComponentInChildren<LoadFromLocalization>();
			localizedText.RefreshText ();
            instance.loadingImage.overrideSprite = Resources.Load<Sprite> ("UI/" + rocketLogo);
            DoFade (instance.fadeAnim, fadeInName);
		}
	}

	// Play transition animation
	static void DoFade (Animation anim, string clipName)
	{
		// Switching the default clip before Play makes Play run the named fade rather than the
		// last one used.
		anim.clip = anim.GetClip (clipName);
		anim.Play ();
    }

}
