/*
 * Builds the level HUD in code. BuildPrefabs makes the starburst object under a holder and keeps
 * it in a static field. Build then creates a Canvas root carrying HUDController and fills its
 * fields with the start sign, timer, pause, instructions, game-over, level-complete and outro
 * screens and the character tabs. BuildPrefabs must run before Build, because Build only copies
 * the stored starburst into starburstFX, and that field stays null otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The level's HUD: one root with HUDController and every screen it switches, the character tabs
/// and the starburst prefab. Buttons that call the same method on several screens carry the
/// screen's name (Pause, Fail, Complete, as HUDController.screen names them).
/// </summary>
static class HudBuilder {
    /// <summary>
    /// Read anew on each access, so the button lambdas reach whatever GameManager.instance is when
    /// clicked, not when the HUD is built.
    /// </summary>
    static GameManager GM => GameManager.instance;
    /// <summary>
    /// Shared between BuildPrefabs and Build; every HUD built after BuildPrefabs gets this same
    /// object.
    /// </summary>
    static GameObject starburst;

    public static void BuildPrefabs(Transform holder) {
        starburst = MakeImage("Starburst", holder).gameObject;
        starburst.AddComponent<DestroyAfterTime>();
    }

    public static GameObject Build() {
        // Built with false as its active flag, so the whole HUD stays inactive while its fields
        // are filled in.
        var root = Make("HUD", null, false);
        root.AddComponent<Canvas>();
        var hud = root.AddComponent<HUDController>();
        var t = root.transform;

        var signScreen = Make("StartSignScreen", t, false);
        hud.startSign = Add<StartSign>("StartSign", signScreen.transform);
        var sign = hud.startSign;
        sign.sign = MakeImage("StartSignImage", sign.transform);
        sign.stage = MakeText("StartSignStage", sign.transform);
        sign.stageShadow = MakeText("StartSignStageShadow", sign.transform);
        sign.level = MakeText("StartSignLevel", sign.transform);
        sign.levelShadow = MakeText("StartSignLevelShadow", sign.transform);
        sign.anim = sign.gameObject.AddComponent<Animation>();
        // The 2-second clip fires DoneAnimating at 2 s, its last moment, so the event comes only
        // after the full sign animation.
        AddClip(sign.anim, "Start Sign", 2f, "DoneAnimating", 2f);

        hud.hudScreen = Make("HUDScreen", t, false);
        hud.gameTimer = MakeText("GameTimer", hud.hudScreen.transform, "00:00");
        hud.pauseButton = MakeButton("PauseGame", hud.hudScreen.transform, () => GM.PauseGame()).gameObject;
        // FastForward is added to the HUD screen, but no HUDController field refers to it.
        Add<FastForward>("FastForward", hud.hudScreen.transform);

        hud.pauseScreen = FullScreen(Make("PauseScreen", t, false));
        var p = hud.pauseScreen.transform;
        MenuScenes.Localized("PausedHeading", p, "headings", "paused");
        MakeButton("ResumeGame", p, () => GM.ResumeGame());
        MakeButton("ReplayLevelPause", p, () => GM.ReplayLevel());
        MakeButton("LeaveGamePause", p, () => GM.LeaveGame());
        // Bound to this hud instance's method rather than going through GM.
        MakeButton("ShowInstructionsFromButton", p, hud.ShowInstructionsFromButton);

        // AddInstructions fills the full-screen object and returns what becomes hud.instructions;
        // the menu's help screen uses the same helper.
        hud.instructions = AddInstructions(FullScreen(Make("InstructionsScreen", t, false)));

        hud.gameOverScreen = FullScreen(Make("GameOverScreen", t, false));
        var over = hud.gameOverScreen.AddComponent<GameOverSign>();
        over.background = MakeImage("GameOverStageArt", hud.gameOverScreen.transform);
        over.character = MakeImage("GameOverCharacter", hud.gameOverScreen.transform);
        MakeButton("ReplayLevelFail", hud.gameOverScreen.transform, () => GM.ReplayLevel());
        MakeButton("LeaveGameFail", hud.gameOverScreen.transform, () => GM.LeaveGame());

        BuildComplete(hud, t);
        hud.outroScreen = MenuScenes.BuildStory(t, "Outro");
        hud.characterTabs = BuildTabs(t);

        hud.starburstFX = starburst;
        return root;
    }

    /// <summary>
    /// Builds the booyah text and character animations first, then the score panel, which starts
    /// inactive.
    /// </summary>
    static void BuildComplete(HUDController hud, Transform parent) {
        hud.levelCompleteScreen = FullScreen(Make("LevelCompleteScreen", parent, false));
        var s = hud.levelCompleteScreen.transform;
        // The booyah text's clip ends on ActivatePanel, which opens the score panel.
        var text = MakeImage("BooyahText", s);
        text.gameObject.AddComponent<SwitchToScoreScreen>();
        hud.booyahTextAnimation = text.gameObject.AddComponent<Animation>();
        AddClip(hud.booyahTextAnimation, "Booyah Text", 1.5f, "ActivatePanel", 1.5f);
        var chars = Make("BooyahCharacters", s);
        hud.booyahCharAnimation = chars.AddComponent<Animation>();
        // The character clip has the same 1.5 s length as the text clip but no event.
        AddClip(hud.booyahCharAnimation, "Booyah Characters", 1.5f);
        // Each character image starts inactive under the shared character animation object.
        hud.winstonLevelComplete = MakeImage("WinstonLevelComplete", chars.transform, false).gameObject;
        hud.dudleyLevelComplete = MakeImage("DudleyLevelComplete", chars.transform, false).gameObject;
        hud.hamptonLevelComplete = MakeImage("HamptonLevelComplete", chars.transform, false).gameObject;

        hud.levelCompletePanel = Make("ScorePanel", s, false);
        var panel = hud.levelCompletePanel.transform;
        hud.scoreBadges = new Image[3];
        // Badges are named Badge1 to Badge3 while the array is indexed 0 to 2; all start inactive.
        for (int i = 0; i < 3; i++) hud.scoreBadges[i] = MakeImage("Badge" + (i + 1), panel, false);
        hud.scoreTime = MakeText("ScoreTime", panel);
        hud.nextLevelButton = MakeButton("GoToNextLevel", panel, hud.GoToNextLevel).gameObject;
        hud.retryButton = MakeButton("ReplayLevelComplete", panel, () => GM.ReplayLevel()).gameObject;
        hud.mapButton = MakeButton("LeaveGameComplete", panel, () => GM.LeaveGame()).gameObject;
    }

    /// <summary>A Canvas holding the TabManager, which holds a tab per character (named after it).</summary>
    static GameObject BuildTabs(Transform parent) {
        var canvas = Make("CharacterTabs", parent);
        canvas.AddComponent<Canvas>();
        var manager = Add<TabManager>("TabManager", canvas.transform);
        // Enum.GetNames returns names in the order of their values, and the cast below takes index
        // i as the value. The tab for names[i] therefore matches only when CharacterType's values
        // run 0, 1, 2 and so on without gaps.
        var names = System.Enum.GetNames(typeof(CharacterType));
        manager.tabs = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++) {
            var go = Make(names[i], manager.transform, false);
            var tab = go.AddComponent<CharacterTab>();
            tab.character = (CharacterType)i;
            var anim = go.AddComponent<Animation>();
            // The fades' curves show and hide the tab; here their events do it.
            tab.fadeInClip = AddClip(anim, "Tab Fade In", 0.25f, "TabFadedIn", 0f);
            tab.fadeOutClip = AddClip(anim, "Tab Fade Out", 0.25f, "TabFadedOut", 0.25f);
            // The button starts inactive and becomes active only through TabFader's fade-in event.
            var button = MakeButton("FocusOnCharacter" + names[i], go.transform, tab.FocusOnCharacter, false);
            go.AddComponent<TabFader>().shown = button.gameObject;
            tab.tab = button.transform;
            tab.portrait = MakeImage(names[i] + "Portrait", tab.tab).transform;
            // The alarm starts hidden under the button, so it can show only while the tab button
            // itself is active.
            tab.alarm = MakeImage(names[i] + "Alarm", tab.tab, false).gameObject;
            manager.tabs[i] = go;
        }
        return canvas;
    }
}

/// <summary>Stands for the tab fade clips' curves: the tab is seen (and clickable) only while faded in.</summary>
public class TabFader : MonoBehaviour {
    public GameObject shown;
    void TabFadedIn() { shown.SetActive(true); }
    void TabFadedOut() { shown.SetActive(false); }
}
