/*
 * Drives scene flow from a persistent singleton: on start it optionally waits for an Android
 * expansion download, then heads to the main menu. Every scene change records its target in
 * sceneOnDeck. TransitionToScene then loads the loading scene, with no fade from build index 0 and
 * after a fade otherwise. LoadSceneOnDeckDirectly fades and loads the target itself. SetNextLevel
 * stores the chosen level, which gameplay code reads back through currentLevel. Static methods
 * that start coroutines need instance, which is set in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class Director : MonoBehaviour {
    public const string baseGameplaySceneName = "GameplayInitializer";
    public const string mainMenuSceneName = "Menu";
    public const string loadingSceneName = "Loading";
    /// <summary>
    /// GetLevelFormat fills stage id then level id, so stage 2 level 3 gives "2-3";
    /// TransitioningToLevel relies on that hyphen.
    /// </summary>
    public const string levelNameFormat = "{0}-{1}";
    public static string sceneOnDeck {get; private set;}
    public static bool returningFromLevel {get; private set;}
    
    private const int targetFrameRate = 48;
    public static Level currentLevel {get; private set;}

    public bool useAndroidOBB = false;

    public static bool isMobile {
        get {
            // Also true in the editor, so editor runs follow mobile paths.
            return Application.isMobilePlatform || Application.isEditor;
        }
    }

    public bool showDevSettings = false;
    public bool defaultToFrench = false;

    public static Director instance;

    void Awake() {
        // Each Awake overwrites instance with the newest Director.
        instance = this;
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = targetFrameRate;
    }

    void Start() {
        if(RequiresAndroidOBB()) {
            LoadingScreen.ToggleLoadingStatus(true);
            DownloadObb.Download();
        } else {
            AndroidOBBComplete();
        }
    }

    static bool RequiresAndroidOBB() {
        // With the flag off, DownloadObb is never queried.
        if(!instance.useAndroidOBB) {
            return false;
        }
        return(DownloadObb.IsDownloadRequired());
    }

    public static void AndroidOBBComplete() {
        LoadingScreen.ToggleLoadingStatus(false);
        LoadingScreen.ShowLogo();
        GoToMainMenu();
    }

    static void GoToMainMenu() {
        TransitionToScene(mainMenuSceneName);
    }

    public static string GetLevelFormat(Level level) {
        return string.Format(levelNameFormat, level.stage.id, level.id);
    }

    public static void SetNextLevel(Level level) {
        currentLevel = level;
        // The level's title becomes the scene name that LoadSceneOnDeckDirectly loads.
        sceneOnDeck = level.title;
        returningFromLevel = true;
    }

    public static void TransitionToScene(string name) {
        sceneOnDeck = name;
        // Build index 0 is the first scene in the build, where there is nothing to fade out.
        if(SceneManager.GetActiveScene().buildIndex == 0) {
            // Used when starting the game
            LoadScene(loadingSceneName);
        } else {
            TransitionAfterFade();
        }
    }

    public static void LoadSceneOnDeckDirectly() {
        instance.StartCoroutine(instance.WaitForFade(false));
    }

    static bool TransitioningToLevel() {
        return sceneOnDeck.Contains("-") && SceneManager.GetActiveScene().name == mainMenuSceneName;
    }

    static void TransitionAfterFade() {
        instance.StartCoroutine(instance.WaitForFade(true));
    }

    IEnumerator WaitForFade(bool doLoadingScene) {
        LoadingScreen.FadeIn();
        AudioManager.FadeVolumeDown();
        // WaitForSeconds follows Time.timeScale, so a paused timeScale of 0 would stall here;
        // GameManager sets it back to 1 before calling in.
        yield return new WaitForSeconds(LoadingScreen.fadeTime);
        if(doLoadingScene) {
            LoadScene(Director.loadingSceneName);
        } else {
            LoadScene(Director.sceneOnDeck);
        }
    }

    static void LoadScene(string name) {
        SceneManager.LoadScene(name);
    }
}
