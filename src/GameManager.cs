/*
 * Holds one level's gameplay state in statics on a persistent singleton: timer, active and paused
 * flags, registered and finished characters, badges and drag events. StartGame activates play and
 * starts a once-per-second DoCount. When every registered character has reached the end, EndGame
 * stops the timer, and CompleteLevel scores badges against the current level's par times.
 * HUD-driven pause, leave and replay handlers set Time.timeScale, log analytics and hand scene
 * loading to Director. Reset clears the static state, including event subscribers, between plays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameManager : MonoBehaviour {
    public EventSystem eventSystem;

    public static GameManager instance = null;
    public static float gameTimer {get; internal set;}
    public static bool isGameActive {get; internal set;}
    public static bool gamePaused {get; internal set;}
    public static bool isRetry {get; internal set;}

    public static int badgesEarned {get; internal set;}

    public static AudioSource distractorBeam;

    public static List<Character> characters {get; internal set;}
    public static List<Character> completedCharacters {get; internal set;}

    /// <summary>
    /// A nonzero value replaces the computed badge count in DetermineBadgesEarned.
    /// </summary>
    static int fakeBadges = 0;

    public static TriggerManager[] interactiveTriggers;

void Awake () {
    // A later copy destroys itself, so the statics keep belonging to the first GameManager and
    // only it runs Reset.
    if (instance != null) {
        Destroy(gameObject);
        return;
    }

    instance = this;
    DontDestroyOnLoad(gameObject);
    Reset();
}

void OnEnable() {
    SceneManager.sceneLoaded += OnSceneWasLoaded;
    SetAudio();
}

void OnDisable() {
    SceneManager.sceneLoaded -= OnSceneWasLoaded;
}

void Start() {
    Resources.UnloadUnusedAssets();
}

void OnSceneWasLoaded(Scene scene, LoadSceneMode mode) {
    SetAudio();
}

void SetAudio() {
    if(DataManager.soundOn) {
        // With sound off nothing is set, so the listener volume stays as it was.
        AudioListener.volume = 0.1f;
    }
}

/// <summary>
/// Nulls the events so handlers from an earlier play stop firing, and restores timeScale because
/// pausing leaves it at 0.
/// </summary>
static void Reset() {
    distractorBeam = null;

    gamePaused = false;
    Time.timeScale = 1.0f;
    gameTimer = 0;
    badgesEarned = 0;
    fakeBadges = 0;

    isGameActive = false;
    isRetry = false;
    StopGameTimer();

    OnWallMoved = null;
    OnFloorMoved = null;
    OnDragStart = null;

    characters = new List<Character>();
    completedCharacters = new List<Character>();

    HUDController.TogglePauseMenu(false);
    HUDController.HideScreens();
}

public void StartGame() {
    FindInteractiveTriggers();

    isGameActive = true;
    HUDController.EnableHud(true);
    HUDController.UpdateGameTimer(gameTimer);

    // First call after one second, then every second; Invoke timing follows Time.timeScale, so
    // fast-forward speeds the timer and pause stops it.
    InvokeRepeating("DoCount", 1, 1);

    foreach(Character c in characters) {
        c.StartAnimating();
    }

    if(DataManager.soundOn) {
        AudioManager.FadeVolumeUp();
    }

    if(TabManager.instance != null) {
        TabManager.instance.ToggleCanvas(true);
    }

    AnalyticsManager.LevelStart(Director.currentLevel);
}

static void EndGame() {
    AudioManager.StopAmbience();
    AudioManager.ToggleGameplaySounds(false);

    isGameActive = false;

    if(distractorBeam != null) {
        distractorBeam.mute = true;
    }

    StopGameTimer();
}

public static Character GetWinston() {
    foreach(Character c in characters) {
        // Matches on the GameObject name equal to the enum name; returns null if no character has
        // it.
        if(c.name == CharacterType.Winston.ToString()) {
            return c;
        }
    }
    return null;
}

static void FindInteractiveTriggers() {
    // Needs Grid.instance; only click-or-touch triggers are kept.
    TriggerManager[] allTriggers = Grid.instance.gameObject.GetComponentsInChildren<TriggerManager>();

    List<TriggerManager> interactiveTriggerList = new List<TriggerManager>();
    foreach(TriggerManager t in allTriggers) {
        if(t.triggeredBy == TriggerManager.TriggerType.OnClickOrTouch) {
            interactiveTriggerList.Add(t);
        }
    }
    interactiveTriggers = interactiveTriggerList.ToArray();
}

public static void CheckTriggerStates() {
    // Searches only when there is no GameManager and no cached array; otherwise the cached array
    // is reused.
    if(instance == null && interactiveTriggers == null) {
        FindInteractiveTriggers();
    }

    foreach(TriggerManager t in interactiveTriggers) {
        t.DisableIfCantActivate();
    }
}

public static void CheckForNewMechanics() {
    // Without a GameManager, instructions and the start sign are skipped and the level overview
    // starts at once.
    if(instance == null) {
        WinstonCamera.instance.StartLevelOverview();
        return;
    }

    InstructionType[] instructionsOnDeck = Director.currentLevel.instructions;
    if(instructionsOnDeck != null) {
        bool hasMechanicsToReview = false;
        foreach(InstructionType mechanic in instructionsOnDeck) {
            // No break here, so every mechanic in the list is checked and, with saveIfNot,
            // recorded as seen.
            if(!DataManager.HasSeenMechanic(mechanic, saveIfNot: true)) {
                hasMechanicsToReview = true;
            }
        }

        if(hasMechanicsToReview) {
            HUDController.instance.ShowInstructions();
        } else {
            DoneInstructions();
        }
    } else {
        DoneInstructions();
    }
}

public static void DoneInstructions() {
    HUDController.instance.HideInstructions();

    // The start sign appears only before play has begun.
    if(!isGameActive) {
        HUDController.instance.ShowStartSign();
    }
}

public static void DoneStartSign() {
    WinstonCamera.instance.StartLevelOverview();
}

public static void CompleteLevel() {
    EndGame();
    DetermineBadgesEarned();
    HUDController.TriggerLevelComplete();
}

static void DetermineBadgesEarned() {
    badgesEarned = 1;
    if(Director.currentLevel != null) {
        // With par times of 30 and 35, a timer of 30 earns 3 badges, 33 earns 2 and 40 earns 1; a
        // null level always earns 1.
        if(gameTimer <= Director.currentLevel.parTimes[0]) {
            badgesEarned = 3;
        } else if(gameTimer <= Director.currentLevel.parTimes[1]) {
            badgesEarned = 2;
        }
    }

    if(fakeBadges != 0) {
        badgesEarned = fakeBadges;
    }

    DataManager.SaveEarnedBadgesFromLevel(Director.currentLevel, badgesEarned);
}

void DoCount() {
    if(isGameActive) {
        // 5999 seconds is 99 minutes 59 seconds, the cap.
        gameTimer = Mathf.Clamp(gameTimer + 1, 0, 5999);
        HUDController.UpdateGameTimer(gameTimer);
    } else {
        // Once play ends the repeating call cancels itself.
        CancelInvoke("DoCount");
    }
}

static void StopGameTimer() {
    if(instance != null) {
        instance.CancelInvoke("DoCount");
    }
}

public delegate void OnDragStartHandler(GameObject target);
public static event OnDragStartHandler OnDragStart;
public static void StartDrag(GameObject target) {
    // The event is invoked without a null check, so a subscriber must be registered, including
    // after Reset has cleared them.
    OnDragStart(target);
}

public delegate void OnWallMovedHandler(GameTile tile);
public delegate void OnFloorMovedHandler(GameTile tile);

public static event OnWallMovedHandler OnWallMoved;
public static event OnFloorMovedHandler OnFloorMoved;

public static void StopDrag(GameTile tile) {
    // Draggable tiles raise OnFloorMoved, Blank tiles raise OnWallMoved, and other tile types
    // raise nothing.
    switch(tile.tileType) {
        case TileType.Draggable:
            OnFloorMoved(tile);
            break;
        case TileType.Blank:
            OnWallMoved(tile);
            break;
    }
}

public static void RegisterCharacter(Character character) {
    characters.Add(character);

    if(TabManager.instance != null) {
        TabManager.instance.EnableTab(character.transform, true);
    }
}

public static void CharacterMadeItToEnd(Character character) {
    if(completedCharacters == null) {
        completedCharacters = new List<Character>();
    }

    completedCharacters.Add(character);

    if(TabManager.instance != null) {
        TabManager.instance.EnableTab(character.transform, false);
    }

    // For two registered characters, the second arrival ends the level.
    if(completedCharacters.Count >= characters.Count) {
        if(isGameActive && instance != null) {
            // EndGame below runs at once, so isGameActive is already false while this coroutine
            // waits; CompleteLevel later calls EndGame again.
            instance.StartCoroutine(instance.CompleteLevelOnceCharacterDisables(character));
        } else {
            Debug.Log("You win!");
        }

        EndGame();   
    }
}

public IEnumerator CompleteLevelOnceCharacterDisables(Character character) {
    GameplayAudio.PlayLevelWon();

    while(character.gameObject.activeSelf) {
        yield return null;
    }

    CompleteLevel();
}

public static bool DidCharacterWin(CharacterType charType) {
    Character winningChar = completedCharacters.Find((character) => character.name == charType.ToString());
    return winningChar != null;
}

public static void GameOver() {
    EndGame();
    // Cleared so fast-forward speed does not carry onto the fail screen.
    Time.timeScale = 1.0f;
    AnalyticsManager.LevelFail(Director.currentLevel);

    HUDController.TriggerGameOver();
}

#region User Input
public void PauseGame() {
    AnalyticsManager.PauseOn();
    AudioManager.PlayButtonF();
    TogglePause(true);
}

public void ResumeGame() {
    AnalyticsManager.PauseOff();
    AudioManager.PlayButtonF();
    TogglePause(false);
}

static void TogglePause(bool isPaused) {
    gamePaused = isPaused;
    HUDController.TogglePauseMenu(isPaused);

    // A timeScale of 0 freezes scaled time, stopping DoCount, while FastForward skips its updates
    // during the pause.
    Time.timeScale = (isPaused) ? 0.0f : 1.0f;
}

public void LeaveGame() {
    switch(HUDController.screen) {
        case GameScreen.Pause:
            AnalyticsManager.PauseExit();
            break;
        case GameScreen.Complete:
            AnalyticsManager.CompleteExit();
            break;
        case GameScreen.Fail:
            AnalyticsManager.FailedExit();
            break;
    }
    AudioManager.PlayButtonF();
    Time.timeScale = 1.0f;
    DelayedExit();
}

public void ReplayLevel() {
    switch(HUDController.screen) {
        case GameScreen.Pause:
            AnalyticsManager.PauseRestart();
            break;
        case GameScreen.Complete:
            AnalyticsManager.CompleteRestart();
            break;
        case GameScreen.Fail:
            AnalyticsManager.FailedRestart();
            break;
    }

    AudioManager.PlayButtonF();
    StartLevelOnDeck();
    // Set after StartLevelOnDeck because its Reset clears isRetry.
    isRetry = true;
}

public void SwitchToNextLevel(Level nextLevel) {
    AnalyticsManager.CompleteNext();
    LevelController.SwitchToNextLevel(nextLevel);
    StartLevelOnDeck();
}

void StartLevelOnDeck() {
    Reset();
    LoadingScreen.FadeIn();
    DelayedRestart();
}

void DelayedRestart() {
    // Keeps the HUD alive through the scene load that follows.
    DontDestroyOnLoad(HUDController.instance.gameObject);
    Director.LoadSceneOnDeckDirectly();
}

void DelayedExit() {
    HUDController.instance.destroyOnLoad = true;
    // Unity treats a destroyed object as null, so the next GameManager's Awake can take over
    // instance.
    Destroy(gameObject);
    Director.TransitionToScene(Director.mainMenuSceneName);
}
#endregion
}
