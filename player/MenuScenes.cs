/*
 * Builds the game's non-level scenes and shared objects in code, and registers each builder with
 * UnityHost under its scene name, with every level name mapped to LevelScene.Build. RegisterScenes
 * and RegisterPrefabs are the entry points. The Build methods create cameras, canvases and
 * screens, add the controlling components, assign their fields and hook each button's onClick to a
 * controller method. Several objects are built inactive, wired, then activated. Private fields are
 * set through reflection with SetField, and Localized texts take their strings from Localization
 * by category and key.
 */
using System.Collections.Generic;
using System.Reflection;
using SOLDARIA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The scenes outside the levels, built in code as the scene files held them: "Boot" (build
/// index 0), "Loading", "Menu", the analytics package's "GarnedorTesterScene" and
/// "GarnedorNewScene", and the "Garnedor" prefab. Every reference a script has is wired here, and
/// every button calls its method through onClick and is named after it.
/// </summary>
public static class MenuScenes {
    /// <summary>
    /// Stages 1 to 5 have 4 levels each and stage 6 has 5, giving 25 numbered levels plus one bonus
    /// level per stage.
    /// </summary>
    public const int LevelsPerStage = 4, BonusLevels = 5, Stages = 6;

    public static void RegisterScenes() {
        UnityHost.RegisterScene("Boot", BuildBoot);
        UnityHost.RegisterScene(Director.loadingSceneName, BuildLoading);
        UnityHost.RegisterScene(Director.mainMenuSceneName, BuildMenu);
        for (int s = 1; s <= Stages; s++) {
            // For example, s = 6 gives count 5 and registers "6-1" to "6-5", while s = 3 registers
            // "3-1" to "3-4".
            int count = s == Stages ? BonusLevels : LevelsPerStage;
            for (int l = 1; l <= count; l++) UnityHost.RegisterScene(s + "-" + l, LevelScene.Build);
        }
        // Adds "1-Bonus" to "6-Bonus", so 31 level names in all share the one builder.
        for (int s = 1; s <= Stages; s++) UnityHost.RegisterScene(s + "-Bonus", LevelScene.Build);
        UnityHost.RegisterScene("GarnedorTesterScene", BuildTester);
        UnityHost.RegisterScene("GarnedorNewScene", BuildNewScene);
    }

    // ---- the "Garnedor" prefab ----

    public static void RegisterPrefabs() {
        // Prefab objects are built under the stand-in's inactive prefab holder, so they never wake;
        // the trackers are prefabs of their own that Garnedor instantiates.
        var holder = UnityHost.PrefabRoot;
        // Each tracker gets its own object under the holder; the list below keeps them in the
        // order they are built here.
        var debug = Make("DebugTracker", holder).AddComponent<DebugTracker>();
        debug.LOG_ANALYTICS = true;
        var ga = Make("GameAnalyticsTracker", holder).AddComponent<GameAnalyticsTracker>();
        var rest = Make("GARESTTracker", holder).AddComponent<GARESTTracker>();
        var garnedor = Make("Garnedor", holder).AddComponent<Garnedor>();
        // Garnedor receives the tracker components themselves as its prefabs.
        garnedor.trackerPrefabs = new List<Tracker> { debug, ga, rest };
        UnityHost.RegisterPrefab("Garnedor", garnedor.gameObject);
    }

    // ---- shared helpers ----

    /// <summary>A text that loads its value from Localization (LoadFromLocalization's private fields set as the scene did).</summary>
    public static Text Localized(string name, Transform parent, string category, string key, bool allCaps = true) {
        // Kept inactive until the private fields are set, so they are in place before any
        // LoadFromLocalization Awake or OnEnable code runs on SetActive(true).
        var go = Make(name, parent, false);
        var text = go.AddComponent<Text>();
        var loader = go.AddComponent<LoadFromLocalization>();
        // category must match a member name of the private nested Category enum exactly, e.g.
        // "headings". Enum.Parse throws on a name the enum lacks, and it throws on a null type if
        // the nested enum is not found.
        SetField(loader, "category", System.Enum.Parse(typeof(LoadFromLocalization).GetNestedType("Category", BindingFlags.NonPublic), category));
        SetField(loader, "componentName", key);
        SetField(loader, "allCaps", allCaps);
        go.SetActive(true);
        return text;
    }

    public static void SetField(object target, string field, object value) {
        // Finds the field on the target's runtime type, public or not. GetField does not return
        // private fields declared on a base class. A missing field yields null, so SetValue then
        // throws a NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static Sprite NamedSprite(string name) {
        // Each call makes a new 1×1 texture and a sprite with a centred pivot; only the name tells
        // two of them apart.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static AudioClip Clip(string name, float length) => AudioClip.Create(name, length);

    static RectTransform MakeRect(string name, Transform parent, bool active = true) {
        var go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the new rect's local position, rotation and scale instead of
        // adjusting them to preserve world placement.
        go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return (RectTransform)go.transform;
    }

    static Camera MakeCamera(string name) {
        var cam = Add<Camera>(name);
        // The MainCamera tag lets Camera.main find this camera; at z = -10 it faces objects placed
        // at z = 0.
        cam.tag = "MainCamera";
        cam.orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static Transform MakeCanvas(string name) {
        var canvas = Add<Canvas>(name);
        canvas.gameObject.AddComponent<AttachCameraToCanvas>();
        return canvas.transform;
    }

    // ---- Boot (build index 0) ----

    static void BuildBoot() {
        MakeCamera("Boot Camera");

        // One persistent object holds the game's managers; built inactive so every field is set
        // before the Awakes run (Director's first: DataManager reads it).
        var main = Make("Director", null, false);
        var director = main.AddComponent<Director>();
        // Without host settings, a default PlayerSettings is used, so the OBB and dev flags take
        // its values.
        var settings = PlayerHost.Settings ?? new PlayerSettings();
        director.useAndroidOBB = settings.androidOBB;
        director.showDevSettings = settings.dev;
        var audio = main.AddComponent<AudioManager>();
        audio.buttonSource = main.AddComponent<AudioSource>();
        // Neither audio source plays when the Director object is activated.
        audio.buttonSource.playOnAwake = false;
        audio.ambienceSource = main.AddComponent<AudioSource>();
        audio.ambienceSource.playOnAwake = false;
        audio.buttonE = Clip("Button E", 0.2f);
        audio.buttonF = Clip("Button F", 0.2f);
        audio.winstonThemeSong = Clip("Winston Theme Song", 90f);
        main.AddComponent<Localization>();
        var data = main.AddComponent<DataManager>();
        // A null legacyURL leaves DataManager's own value in place.
        if (settings.legacyURL != null) data.legacyURL = settings.legacyURL;
        main.AddComponent<Logger>();
        main.SetActive(true);

        BuildLoadingScreen();
        Add<GarnedorSpawner>("GarnedorSpawner");
    }

    /// <summary>The persistent loading overlay: fade clips, load and download status, background.</summary>
    static void BuildLoadingScreen() {
        var root = Make("LoadingScreen", null, false);
        root.AddComponent<Canvas>();
        var screen = root.AddComponent<LoadingScreen>();
        screen.fadeAnim = root.AddComponent<Animation>();
        // Both fade clips last LoadingScreen.fadeTime.
        AddClip(screen.fadeAnim, "Loading Fade In", LoadingScreen.fadeTime);
        AddClip(screen.fadeAnim, "Loading Fade Out", LoadingScreen.fadeTime);
        screen.loadingImage = MakeImage("LoadingImage", root.transform);
        // Resources.Load returns null when no sprite exists at UI/Loading_Screen, which leaves the
        // image without a sprite.
        screen.loadingImage.sprite = Resources.Load<Sprite>("UI/Loading_Screen");

        var status = Make("LoadingStatus", root.transform);
        Localized("LoadingText", status.transform, "headings", "loading");
        screen.loadingStatus = status;

        // The download status starts hidden, while the loading status above starts shown.
        var download = Make("DownloadStatus", root.transform, false);
        Localized("DownloadingText", download.transform, "headings", "downloading");
        var progress = download.AddComponent<DownloadProgress>();
        progress.progressText = MakeText("DownloadPercent", download.transform);
        screen.downloadStatus = download;
        // Activated only once every LoadingScreen field has been set.
        root.SetActive(true);
    }

    // ---- Loading ----

    static void BuildLoading() {
        MakeCamera("Loading Camera");
        Add<LoadSceneOnDeck>("Loader");
    }

    // ---- Menu ----

    static void BuildMenu() {
        MakeCamera("Main Camera");
        var canvas = MakeCanvas("Canvas");
        var menu = canvas.gameObject.AddComponent<MenuController>();
        menu.ambientMusic = Clip("Menu Ambience", 120f);

        // The screens start hidden (the download screen as authored); MenuController shows one.
        menu.levelSelectScreen = BuildLevelSelect(canvas, menu);
        menu.helpScreen = BuildHelp(canvas);
        menu.creditsScreen = BuildCredits(canvas, menu);
        menu.introScreen = BuildStory(canvas, "Intro");
        menu.settingsScreen = BuildSettings(canvas, menu);
        menu.codeScreen = BuildCode(canvas, menu);
        menu.downloadScreen = BuildDownload(canvas, menu);
    }

    static GameObject BuildLevelSelect(Transform canvas, MenuController menu) {
        var screen = Make("LevelSelectScreen", canvas, false);
        var levels = screen.AddComponent<LevelController>();
        Localized("StagesHeading", screen.transform, "headings", "stages");
        MakeButton("GoToSettings", screen.transform, menu.GoToSettings);
        MakeButton("GoToHelp", screen.transform, menu.GoToHelp);
        MakeButton("GoToCodeUnlock", screen.transform, menu.GoToCodeUnlock);
        // backButton keeps the GameObject, and its click goes to LevelController rather than
        // MenuController.
        levels.backButton = MakeButton("OnBackButtonPressed", screen.transform, levels.OnBackButtonPressed).gameObject;
        Localized("BadgesHeading", screen.transform, "headings", "badges");
        levels.badgesEarned = MakeText("BadgesEarned", screen.transform);

        var comet = Make("Comet", screen.transform);
        // There are five comet positions for six stages, named "1" to "5" and stored at index i -
        // 1; all start inactive.
        levels.cometPositions = new GameObject[Stages - 1];
        for (int i = 1; i < Stages; i++) levels.cometPositions[i - 1] = MakeImage(i.ToString(), comet.transform, false).gameObject;

        var scroll = Add<ScrollRect>("StageScroll", screen.transform);
        scroll.content = MakeRect("Stages", scroll.transform);
        levels.scrollRect = scroll;
        // Index 0 stays empty so that a stage number indexes its own entry. NeighbourButton's
        // lambdas read this array when clicked, after the loop has filled it.
        var stages = new EnvironmentInfo[Stages + 1];
        // For example, stage 1's next button points at stages[2], which is still null while stage
        // 1 is built and is filled on the next pass.
        for (int s = 1; s <= Stages; s++) stages[s] = BuildStage(scroll.content, s, stages);
        return screen;
    }

    /// <summary>A stage: its map entry (controls) and its level list (levelSelection).</summary>
    static EnvironmentInfo BuildStage(Transform parent, int s, EnvironmentInfo[] stages) {
        string n = s.ToString();
        // Built inactive and activated at the end, once EnvironmentInfo is fully wired.
        var go = Make("Stage" + n, parent, false);
        var info = go.AddComponent<EnvironmentInfo>();
        info.stageID = s;

        var controls = Make("Controls" + n, go.transform);
        info.controls = controls;
        MakeButton("SelectEnvironment" + n, controls.transform, info.SelectEnvironment);
        info.environmentSelectLabel = MakeText("StageName" + n, controls.transform);
        info.unlockedInfo = MakeImage("UnlockedInfo" + n, controls.transform).gameObject;
        info.badgesEarnedLabel = MakeText("StageBadges" + n, info.unlockedInfo.transform);
        info.lockedInfo = MakeImage("LockedInfo" + n, controls.transform).gameObject;
        Localized("BadgesRequiredHeading" + n, info.lockedInfo.transform, "headings", "badges_required");
        info.badgeRequirementLabel = MakeText("BadgeRequirement" + n, info.lockedInfo.transform);

        // The level list starts hidden while the map controls start shown.
        var list = Make("LevelSelection" + n, go.transform, false);
        info.levelSelection = list;
        info.levelSelectLabel = MakeText("StageTitle" + n, list.transform);
        info.levelSelectLabelShadow = MakeText("StageTitleShadow" + n, list.transform);
        int count = s == Stages ? BonusLevels : LevelsPerStage;
        // Stage 6 gets five level buttons; the other stages get four.
        for (int l = 1; l <= count; l++) BuildLevelButton(list.transform, s, l);
        // Buttons to the neighbouring stages' lists; the first stage has no previous, the last no next.
        if (s > 1) info.previousStageButton = NeighbourButton(list.transform, s - 1, "PreviousStage" + n, stages);
        if (s < Stages) info.nextStageButton = NeighbourButton(list.transform, s + 1, "NextStage" + n, stages);
        go.SetActive(true);
        return info;
    }

    /// <summary>A level list's button to another stage's list: it selects that stage, as its map entry does.</summary>
    static Text NeighbourButton(Transform list, int target, string labelName, EnvironmentInfo[] stages) {
        // target is captured and stages[target] is read only at click time, so a later stage's
        // entry may still be null when this runs.
        var button = MakeButton("SelectEnvironment" + target, list, () => stages[target].SelectEnvironment());
        // Returns the label rather than the button, because EnvironmentInfo's previous and next
        // fields take the Text.
        return MakeText(labelName, button.transform);
    }

    static void BuildLevelButton(Transform list, int s, int l) {
        string id = s + "-" + l;
        // No action is given here because LevelInfo does not exist yet; its SelectLevel is added
        // as a listener right after.
        var button = MakeButton("SelectLevel" + id, list, null);
        var info = button.gameObject.AddComponent<LevelInfo>();
        button.onClick.AddListener(info.SelectLevel);
        // Only the level number within the stage is stored, e.g. 2 for "3-2"; the stage number
        // appears only in object names.
        info.levelID = l;
        // Locked levels show grey art and a dark label, and unlocked ones white art and a gold
        // label; both label colours use 0.8 alpha.
        info.lockedColor = new Color(0.4f, 0.4f, 0.4f, 1f);
        info.unlockedColor = Color.white;
        info.labelBackgroundLockedColor = new Color(0.3f, 0.3f, 0.3f, 0.8f);
        info.labelBackgroundUnlockedColor = new Color(1f, 0.8f, 0.2f, 0.8f);
        info.background = button.gameObject.AddComponent<Image>();
        info.labelBackground = MakeImage("LabelBackground" + id, button.transform);
        info.title = MakeText("Title" + id, info.labelBackground.transform);
        info.titleShadow = MakeText("TitleShadow" + id, info.labelBackground.transform);
        info.unlockedGO = MakeImage("Unlocked" + id, button.transform).gameObject;
        var badges = Make("Badges" + id, info.unlockedGO.transform);
        info.badgeIcons = new Image[3];
        for (int b = 0; b < 3; b++) info.badgeIcons[b] = MakeImage("Badge" + id + "-" + (b + 1), badges.transform);
        info.lockedGO = Make("Locked" + id, button.transform);
        info.lockGO = MakeImage("Lock" + id, info.lockedGO.transform).gameObject;
        // The bonus lock starts hidden while the normal lock starts shown, both under the locked
        // object.
        info.bonusLockGO = MakeImage("BonusLock" + id, info.lockedGO.transform, false).gameObject;
    }

    static GameObject BuildHelp(Transform canvas) {
        var screen = Make("HelpScreen", canvas, false);
        Localized("HelpHeading", screen.transform, "headings", "help");
        // The same instructions helper fills the HUD's instructions screen.
        AddInstructions(screen);
        return screen;
    }

    static GameObject BuildCredits(Transform canvas, MenuController menu) {
        var screen = Make("CreditsScreen", canvas, false);
        Localized("CreditsHeading", screen.transform, "headings", "credits");
        Localized("CreditsText", screen.transform, "misc", "credits_team", false);
        // Store links that open the address their label shows.
        Link(screen.transform, "OpenLinkGooglePlay", "https://play.google.com/store/apps/details?id=com.alsadex.winston");
        Link(screen.transform, "OpenLinkAppStore", "http://appstore.com/winston");
        MakeButton("ExitCredits", screen.transform, menu.ExitCredits);
        return screen;
    }

    static void Link(Transform parent, string name, string url) {
        // Inactive until the OpenURL field and the button are set, then activated.
        var go = Make(name, parent, false);
        var open = go.AddComponent<OpenURL>();
        // url receives the label's Text component rather than a string, so the address comes from
        // what the label holds.
        SetField(open, "url", MakeText(name + "Address", go.transform, url));
        // The Button is added after OpenURL exists so its listener can bind to that component's
        // Open.
        go.AddComponent<Button>().onClick.AddListener(open.Open);
        go.SetActive(true);
    }

    /// <summary>
    /// The intro or the outro ("Intro", "Outro"): a panel with its text for each story line the
    /// localization data holds, and the next button.
    /// </summary>
    public static GameObject BuildStory(Transform parent, string story) {
        var screen = Make(story + "Screen", parent, false);
        var controller = screen.AddComponent<IntroController>();
        // Counts the entries under the lower-cased story name in the English section of the
        // Localization resource. For example, "Outro" reads ["English"]["outro"], and N entries
        // give N panels.
        int panels = SimpleJSON.JSON.Parse(Resources.Load<TextAsset>("Localization").text)["English"][story.ToLower()].Count;
        controller.panels = new GameObject[panels];
        for (int i = 0; i < panels; i++) {
            // Panels and texts are numbered from 1 while the array is indexed from 0; every panel
            // starts hidden.
            var panel = MakeImage(story + "Panel" + (i + 1), screen.transform, false);
            MakeText(story + "Text" + (i + 1), panel.transform);
            controller.panels[i] = panel.gameObject;
        }
        MakeButton("OnPressNextButton", screen.transform, controller.OnPressNextButton);
        return screen;
    }

    static GameObject BuildSettings(Transform canvas, MenuController menu) {
        var screen = Make("SettingsScreen", canvas, false);
        var settings = screen.AddComponent<SettingsController>();
        settings.soundOnIcon = NamedSprite("Sound_On");
        settings.soundOffIcon = NamedSprite("Sound_Off");
        // The current language's button is drawn white and the other mid-grey.
        settings.activeLanguageColour = Color.white;
        settings.inactiveLanguageColour = new Color(0.5f, 0.5f, 0.5f, 1f);
        Localized("SettingsHeading", screen.transform, "headings", "settings");
        Localized("SoundHeading", screen.transform, "headings", "sound");
        var sound = MakeButton("ToggleSound", screen.transform, settings.ToggleSound);
        settings.soundIcon = MakeImage("SoundIcon", sound.transform);
        Localized("LanguageHeading", screen.transform, "headings", "language");
        LanguageChoice(screen.transform, Language.English, "ENGLISH");
        LanguageChoice(screen.transform, Language.French, "FRANÇAIS");
        MakeButton("GoToIntro", screen.transform, menu.GoToIntro);
        MakeButton("GoToCredits", screen.transform, menu.GoToCredits);
        MakeButton("ExitSettings", screen.transform, settings.ExitSettings);
        // The dev settings start hidden and are handed to SettingsController.
        var dev = Make("DevSettings", screen.transform, false);
        Localized("DevHeading", dev.transform, "headings", "dev_settings");
        MakeButton("ClearData", dev.transform, menu.ClearData);
        MakeButton("UnlockAllLevels", dev.transform, menu.UnlockAllLevels);
        settings.devSettings = dev;
        return screen;
    }

    static void LanguageChoice(Transform parent, Language language, string label) {
        var go = Make("SelectLanguage" + language, parent, false);
        // Each language button's label is a fixed string rather than a Localized text, so it reads
        // the same in either language.
        go.AddComponent<Text>().text = label;
        // The object name comes from the enum, e.g. "SelectLanguageFrench".
        var choice = go.AddComponent<LanguageButton>();
        choice.language = language;
        go.AddComponent<Button>().onClick.AddListener(choice.SelectLanguage);
        go.SetActive(true);
    }

    static GameObject BuildCode(Transform canvas, MenuController menu) {
        var screen = Make("CodeScreen", canvas, false);
        var code = screen.AddComponent<CodeEntryController>();
        Localized("CodeHeading", screen.transform, "headings", "code");
        code.iconTypes = new Sprite[4];
        // Builds sprites for UnlockCode values 0 to 3, each named "Code_" plus the member name; a
        // value with no member gives its number instead.
        for (int i = 0; i < 4; i++) code.iconTypes[i] = NamedSprite("Code_" + (UnlockCode)i);

        // The offer panel starts hidden, with HideCTA as its close button.
        var ad = Make("CodeOffer", screen.transform, false);
        Localized("CodeOfferText", ad.transform, "misc", "download_message", false);
        MakeButton("HideCTA", ad.transform, code.HideCTA);
        code.showAd = ad;

        var panel = Make("CodePanel", screen.transform);
        code.codeScreen = panel;
        code.columnIcons = new Image[4];
        for (int c = 1; c <= 4; c++) {
            // A for loop's variable is shared by all its iterations, so each lambda captures this
            // copy. Without it, every arrow would pass 5, the value c ends on.
            int column = c;
            var col = Make("Column" + c, panel.transform);
            MakeButton("OnUpArrowPressed" + c, col.transform, () => code.OnUpArrowPressed(column));
            // Columns are passed to the controller as 1 to 4 but stored at indexes 0 to 3.
            code.columnIcons[c - 1] = MakeImage("CodeIcon" + c, col.transform);
            MakeButton("OnDownArrowPressed" + c, col.transform, () => code.OnDownArrowPressed(column));
        }
        code.readyButton = MakeButton("OnUseCodePressed", panel.transform, code.OnUseCodePressed);
        Localized("UseCodeLabel", code.readyButton.transform, "headings", "use_code");
        MakeButton("GoToLevels", panel.transform, menu.GoToLevels);

        // The error screen starts hidden, and HideErrorScreen is its only button.
        var error = Make("ErrorScreen", screen.transform, false);
        code.errorMessage = MakeText("ErrorMessage", error.transform);
        MakeButton("HideErrorScreen", error.transform, code.HideErrorScreen);
        code.errorScreen = error;
        return screen;
    }

    static GameObject BuildDownload(Transform canvas, MenuController menu) {
        var screen = Make("DownloadScreen", canvas, false);
        Localized("DownloadHeading", screen.transform, "headings", "download");
        Localized("DownloadMessage", screen.transform, "misc", "download_message", false);
        MakeButton("OpenGooglePlay", screen.transform, menu.OpenGooglePlay);
        MakeButton("OpenAppStore", screen.transform, menu.OpenAppStore);
        // Has the same name as the code panel's button, and both call MenuController.GoToLevels.
        MakeButton("GoToLevels", screen.transform, menu.GoToLevels);
        return screen;
    }

    // ---- the analytics package's test scenes ----

    static void BuildTester() {
        MakeCamera("Main Camera");
        var canvas = MakeCanvas("Canvas");
        var tester = canvas.gameObject.AddComponent<AnalyticsTester>();
        // The tester scene spawns Garnedor itself; the new scene built below does not.
        Add<GarnedorSpawner>("GarnedorSpawner");
        MakeText("Title", canvas, "Garnedor tester");
        MakeButton("TrackDesignAA", canvas, tester.TrackDesignAA);
        MakeButton("TrackDesignAB", canvas, tester.TrackDesignAB);
        MakeButton("TrackProgressionStart", canvas, tester.TrackProgressionStart);
        MakeButton("TrackProgressionFail", canvas, tester.TrackProgressionFail);
        MakeButton("TrackProgressionComplete", canvas, tester.TrackProgressionComplete);
        MakeButton("TrackSend", canvas, tester.TrackSend);
        MakeButton("Load", canvas, tester.Load);
    }

    static void BuildNewScene() {
        MakeCamera("Main Camera");
        var canvas = MakeCanvas("Canvas");
        var scene = canvas.gameObject.AddComponent<NewScene>();
        MakeText("Title", canvas, "Garnedor new scene");
        MakeButton("Load", canvas, scene.Load);
    }
}
