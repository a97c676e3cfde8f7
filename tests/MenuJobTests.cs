/*
 * Each test boots the player through Game on fresh PlayerPrefs and OBB files and clicks named
 * buttons. It reads back the Show dump, text fields, printed output and PlayerPrefs. A Relaunch on
 * the same files shows what was kept: values written to PlayerPrefs before it are what the next
 * launch starts from. ToMenu(seen: true) launches, waits and relaunches, so the intro counts as
 * seen and the level map shows. Options such as --platform, --dev, --language and --legacy-url
 * apply only to the launches whose call passes them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a menu-side job (JOBS.md), driven by the player's own commands.</summary>
public class MenuJobTests {
    /// <summary>
    /// On fresh prefs the first launch goes from the loading scene to the intro, and the loading
    /// image name carries the French option. The relaunch on the same prefs, without that option,
    /// opens on level select with the menu music.
    /// </summary>
    [Fact]
    public void J1_BootShowsLogoThenIntroFirstAndLevelMapLater() {
        Game.Launch("--language", "French");
        Assert.Contains("Scene: Loading", Game.Show());
        Assert.Contains("LoadingImage(Loading_Background_French)", Game.Show());
        Game.Do("wait 1.5");
        Assert.Contains("Scene: Menu", Game.Show());
        Assert.Equal("Screens: IntroScreen", Game.Screens());
        Game.Relaunch();
        Game.Do("wait 1.5");
        Assert.Equal("Screens: LevelSelectScreen", Game.Screens());
        Assert.Contains("music \"Menu Ambience\" playing", Game.Show());
    }

    /// <summary>
    /// A 3,145,728-byte source file is copied to Game.Obb while DownloadStatus is shown. The
    /// percent text is read four times, 0.15 s apart.
    /// </summary>
    [Fact]
    public void J2_ExpansionFileDownloadsWithRisingPercentOnceOnly() {
        string source = Game.NewFile("source.obb");
        File.WriteAllBytes(source, new byte[3 << 20]);   // 48 chunks of 64 KB: about a second
        Game.Launch("--android-obb", "--obb-source", source);
        var percents = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 4; i++) {
            Game.Do("wait 0.15");
            Assert.True(Game.Shown("DownloadStatus"));
            percents.Add(float.Parse(Game.Text("DownloadPercent").TrimEnd('%'), System.Globalization.CultureInfo.InvariantCulture));
        }
        // Only the first and last readings are compared, so equal readings in between pass. On
        // failure the message lists all four.
        Assert.True(percents.Last() > percents.First() && percents.First() >= 0, string.Join(" ", percents));
        Game.Do("wait 3");
        Assert.Contains("Scene: Menu", Game.Show());
        // The copy at Game.Obb must have exactly the source's length.
        Assert.Equal(new FileInfo(source).Length, new FileInfo(Game.Obb).Length);
        Game.Relaunch("--android-obb", "--obb-source", source);
        // The relaunch keeps the same Obb path, which now holds the file, and must boot to the
        // menu without showing the download.
        Assert.False(Game.Shown("DownloadStatus"));
        Game.Do("wait 1.5");
        Assert.Contains("Scene: Menu", Game.Show());
    }

    /// <summary>
    /// ToMenu(seen: false) stops on the first launch's intro. There are five panels: four
    /// OnPressNextButton clicks reach panel 5, and the fifth click leaves for level select.
    /// </summary>
    [Fact]
    public void J3_IntroPanelsShowTheirLinesThenTheLevelMap_AndReplayFromSettings() {
        Game.ToMenu(seen: false);
        Assert.Equal("Winston, Dudley and Hampton have built a rocket to fly to the comet.", Game.Text("IntroText1"));
        Game.Do("click OnPressNextButton");
        Assert.False(Game.Shown("IntroPanel1"));
        Assert.Equal("But the launch pad lies far away, across a land full of traps.", Game.Text("IntroText2"));
        Game.Do("click OnPressNextButton", "click OnPressNextButton", "click OnPressNextButton");
        Assert.Equal("Next stop: the comet. Let's go!", Game.Text("IntroText5"));
        Assert.Equal("Screens: IntroScreen", Game.Screens());
        Game.Do("click OnPressNextButton");
        Assert.Equal("Screens: LevelSelectScreen", Game.Screens());
        Game.Relaunch();
        // On a later launch the intro can be replayed from settings, starting again at its first
        // text.
        Game.Do("wait 1.5", "click GoToSettings", "click GoToIntro");
        Assert.Equal("Screens: IntroScreen", Game.Screens());
        Assert.True(Game.Shown("IntroText1"));
    }

    /// <summary>
    /// Each click in the table must leave exactly one screen in the Screens line, because the whole
    /// line is compared.
    /// </summary>
    [Fact]
    public void J4_MenuScreensOneAtATimeAndLinks() {
        Game.ToMenu();
        (string click, string screen)[] steps = {
            ("GoToHelp", "HelpScreen"), ("ExitInstructionsMainMenu", "LevelSelectScreen"),
            ("GoToSettings", "SettingsScreen"), ("GoToCredits", "CreditsScreen"), ("ExitCredits", "SettingsScreen"),
            ("ExitSettings", "LevelSelectScreen"), ("GoToCodeUnlock", "CodeScreen"), ("GoToLevels", "LevelSelectScreen") };
        foreach (var (click, screen) in steps) {
            Game.Do("click " + click);
            Assert.Equal("Screens: " + screen, Game.Screens());
        }
        Game.Do("click GoToSettings", "click GoToCredits");
        // The link is not opened but printed as an OpenURL line, which the click's output must
        // contain.
        Assert.Contains("OpenURL: http://appstore.com/winston", Game.Do("click OpenLinkAppStore"));
        // Off mobile the bonus stage leads to the download screen and its store links.
        Game.ToMenu(true, "--platform", "WindowsPlayer");
        Game.Do("click SelectEnvironment6");
        Assert.Equal("Screens: DownloadScreen", Game.Screens());
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.alsadex.winston", Game.Do("click OpenGooglePlay"));
    }

    /// <summary>
    /// On a fresh map stage 1 shows 0 of 12 badges: 4 levels times the 3 badges a level can give,
    /// as in J12. Only 1-1 is open, locked stages and levels ignore clicks, and a locked bonus
    /// level opens the code screen.
    /// </summary>
    [Fact]
    public void J5_StageMapAndLevelLists() {
        Game.ToMenu();
        string map = Game.Show();
        Assert.Contains("StageName1: ROCKET YARD", map);
        Assert.Contains("StageBadges1: 0/12", map);
        Assert.Contains("BadgeRequirement2: 8", map);
        Assert.Contains("Images: Comet/1, UnlockedInfo1, LockedInfo2", map);
        Game.Do("click SelectEnvironment2");                 // locked on mobile: nothing happens
        Assert.False(Game.Shown("LevelSelection2"));
        Game.Do("click SelectEnvironment1");
        string list = Game.Show();
        Assert.Contains("StageTitle1: ROCKET YARD", list);
        Assert.Contains("Unlocked1-1, Lock1-2, Lock1-3, Lock1-4", list);
        Assert.DoesNotContain("StageName1", list);
        Game.Do("click SelectLevel1-2", "wait 1");           // locked: stays
        Assert.Contains("Scene: Menu", Game.Show());
        // OnBackButtonPressed returns from stage 1's level list to the map before stage 6 is
        // chosen.
        Game.Do("click OnBackButtonPressed", "click SelectEnvironment6", "click SelectLevel6-1");
        Assert.Equal("Screens: CodeScreen", Game.Screens());   // a locked bonus level asks for its code
        Game.Do("click GoToLevels", "click OnBackButtonPressed", "click SelectEnvironment1", "click SelectLevel1-1", "wait 1.5");
        Assert.Contains("Scene: 1-1", Game.Show());
    }

    /// <summary>
    /// Two badges on each of 1-1 to 1-4 gives 4 × 2 = 8, exactly the BadgeRequirement2 that J5
    /// shows. Stage 2 then opens with only 2-1 unlocked.
    /// </summary>
    [Fact]
    public void J6_FinishedStageAndEnoughBadgesUnlockTheNextStage() {
        Game.Launch();
        foreach (int l in new[] { 1, 2, 3, 4 }) PlayerPrefs.SetInt("Badges_1-" + l, 2);   // stage 1 done, 8 badges
        Game.Relaunch();
        Game.Do("wait 1.5");
        string map = Game.Show();
        Assert.Contains("BadgesEarned: 8", map);
        Assert.Contains("StageBadges1: 8/12", map);
        Assert.Contains("Images: Comet/2, UnlockedInfo1", map);
        Assert.Contains("UnlockedInfo2, LockedInfo3", map);
        Game.Do("click SelectEnvironment2");
        string list = Game.Show();
        Assert.Contains("Unlocked2-1, Lock2-2", list);
        Assert.Contains("PreviousStage2: ROCKET YARD", list);
        // "show" given as a command inside Do returns the dump as output, so the click and the
        // dump share one call.
        Assert.Contains("Badge1-4-2", Game.Do("click SelectEnvironment1", "show"));
        // Level 1-4 holds 2 badges, so its third badge mark is hidden.
        Assert.False(Game.Shown("Badge1-4-3"));
    }

    /// <summary>
    /// Entering the right code on 6-2's code screen returns to level select. It stores the level's
    /// unlock and marks that code as used, each in its own pref.
    /// </summary>
    [Fact]
    public void J7_RightCodeUnlocksTheBonusLevel() {
        Game.ToMenu();
        Game.Do("click SelectEnvironment6", "click SelectLevel6-2");
        // B A A D: column 1 up, column 2 down, column 3 up twice (C, D, A), column 4 kept.
        Game.Do("click OnUpArrowPressed1", "click OnDownArrowPressed2", "click OnUpArrowPressed3", "click OnUpArrowPressed3", "click OnUseCodePressed");
        Assert.Equal("Screens: LevelSelectScreen", Game.Screens());
        Assert.Equal("UNLOCKED", PlayerPrefs.GetString("6-2_Bonus"));
        Assert.Equal("USED", PlayerPrefs.GetString("Code_1_0_0_3"));
        Assert.Contains("Lock6-1, Unlocked6-2", Game.Show());
        Game.Do("click SelectLevel6-2", "wait 1.5");
        Assert.Contains("Scene: 6-2", Game.Show());
    }

    /// <summary>
    /// Each ToMenu starts on new prefs, so the bonus levels unlocked by the first run cannot carry
    /// over into the second. There, ".missing" makes the URL name no file, and every bonus level
    /// stays locked.
    /// </summary>
    [Fact]
    public void J8_LegacyFileUnlocksEveryBonusLevel_MissingFileDoesNot() {
        string file = Game.NewFile("legacy.json");
        File.WriteAllText(file, "{\"legacy\": true}");
        Game.ToMenu(true, "--legacy-url", "file://" + file);
        Assert.Contains("Unlocked6-1, Unlocked6-2, Unlocked6-3, Unlocked6-4, Unlocked6-5", Game.Do("click SelectEnvironment6", "show"));
        Game.ToMenu(true, "--legacy-url", "file://" + file + ".missing");
        string shown = Game.Do("click SelectEnvironment6", "show");
        Assert.Contains("BonusLock6-1", shown);
        Assert.DoesNotContain("Unlocked6-", shown);
    }

    /// <summary>
    /// --dev is passed only to the launches that use the settings' dev buttons. Sound off and
    /// French are kept across a relaunch. UnlockAllLevels and ClearData each request a quit, and
    /// their effect is checked on the next launch without --dev.
    /// </summary>
    [Fact]
    public void J9_SoundAndLanguageAreKept_DevButtonsActOnTheNextLaunch() {
        Game.ToMenu(true, "--dev");
        Game.Do("click GoToSettings", "click ToggleSound", "click SelectLanguageFrench");
        string settings = Game.Show();
        Assert.Contains("SoundIcon(Sound_Off)", settings);
        Assert.Contains("listener volume 0", settings);
        Assert.Contains("SettingsHeading: RÉGLAGES", settings);
        Assert.Contains("StageName1: CHANTIER DES FUSÉES", Game.Do("click ExitSettings", "show"));
        Game.Relaunch("--dev");
        Game.Do("wait 1.5", "click GoToSettings");
        Assert.Contains("SoundIcon(Sound_Off)", Game.Show());
        Assert.Equal("CHANTIER DES FUSÉES", Game.Text("StageName1"));
        Game.Do("click UnlockAllLevels");
        Assert.True(UnityHost.QuitRequested);
        Game.Relaunch();
        Assert.Contains("Unlocked1-4", Game.Do("wait 1.5", "click SelectEnvironment1", "show"));
        Game.Relaunch("--dev");
        Game.Do("wait 1.5", "click GoToSettings", "click ClearData");
        Assert.True(UnityHost.QuitRequested);
        Game.Relaunch();
        Game.Do("wait 1.5");
        // A first launch on fresh prefs opens on the intro, as in J1, so an intro here means
        // ClearData erased the prefs.
        Assert.Equal("Screens: IntroScreen", Game.Screens());   // everything erased: a first launch again
    }

    /// <summary>
    /// The help pages start on OBJECTIVE. One click then seven more reach page 9, where NextScreen
    /// hides. GetComponentsInChildren with true counts all 9 pages, including the hidden ones.
    /// </summary>
    [Fact]
    public void J10_HelpPagesWithLocalizedTextNextAndPrevious() {
        Game.ToMenu();
        Game.Do("click GoToHelp");
        Assert.Equal("OBJECTIVE", ActiveTitle());
        Assert.False(Game.Shown("PreviousScreen"));
        Game.Do("click NextScreen");
        Assert.Equal("FLOOR TILES", ActiveTitle());
        for (int i = 0; i < 7; i++) Game.Do("click NextScreen");
        Assert.False(Game.Shown("NextScreen"));
        Assert.Equal(9, Game.Find("Pages").GetComponentsInChildren<Instruction>(true).Length);
        Game.Do("click PreviousScreen");
        Assert.True(Game.Shown("NextScreen"));
        Game.Do("click ExitInstructionsMainMenu");
        Assert.Equal("Screens: LevelSelectScreen", Game.Screens());
    }

    /// <summary>
    /// Without the includeInactive argument, GetComponentsInChildren skips inactive objects, so
    /// First finds the title on the page that is showing.
    /// </summary>
    static string ActiveTitle() =>
        Game.Find("Pages").GetComponentsInChildren<UnityEngine.UI.Text>().First(t => t.name == "InstructionTitle").text;

    /// <summary>
    /// The scene option boots straight into GarnedorTesterScene. The boot output and the three
    /// Tracker children are checked first, then each button's events must appear both as the debug
    /// tracker's line and as the analytics line.
    /// </summary>
    [Fact]
    public void J18_GarnedorTesterSceneSendsThroughEveryTracker() {
        string boot = Game.Launch("--scene", "GarnedorTesterScene");
        Assert.Contains("GAREST Tracker is WebGL only", boot);
        var garnedor = Game.Find("Garnedor");
        Assert.NotNull(garnedor.GetComponent<SOLDARIA.Garnedor>());
        Assert.Equal(3, garnedor.GetComponentsInChildren<SOLDARIA.Tracker>().Length);
        string design = Game.Do("click TrackDesignAA");
        Assert.Contains("Garnedor // Debug Tracker // Event // A:A:A, 123", design);
        Assert.Contains("GameAnalytics design event: A:A:A value 123", design);
        string fail = Game.Do("click TrackProgressionFail");
        Assert.Contains("Progress Event // Fail / Level1:SubLevel1 / 555", fail);
        // The analytics progression line is picked by its prefix and must name Level1.
        Assert.Contains("Level1", fail.Split('\n').First(l => l.StartsWith("GameAnalytics progression")));
        string load = Game.Do("click Load", "wait 0.1");
        Assert.Contains("Scene: GarnedorNewScene", Game.Show());
        Assert.Contains("Event // Scene2:OK", load);
        // The menu's events go the same way.
        Game.ToMenu();
        Assert.Contains("GameAnalytics design event: Settings:Open", Game.Do("click GoToSettings"));
    }

    /// <summary>
    /// On WindowsPlayer, key D opens the debug console, which also lists log lines from before it
    /// opened, and D closes it again.
    /// </summary>
    [Fact]
    public void J19_DebugConsoleTogglesWithKeyDOffMobile() {
        Game.ToMenu(true, "--platform", "WindowsPlayer");
        Game.Do("click GoToSettings", "click ExitSettings");
        Assert.DoesNotContain("GUI:", Game.Show());
        Game.Do("key D");
        string shown = Game.Show();
        Assert.Contains("[window] Debug Console", shown);
        Assert.Contains("[Info] Settings:Open", shown);
        // Logger is called directly; the dump is read after a 0.1 s wait.
        Logger.Warning("no text");                                   // warnings and errors are marked by colour
        Logger.Error("download failed");
        shown = Game.Do("wait 0.1", "show");
        Assert.Contains("[yellow] [Warning] no text", shown);
        Assert.Contains("[red] [Error]download failed", shown);
        Game.Do("key D");
        Assert.DoesNotContain("Debug Console", Game.Show());
        // On a phone the key does nothing; a phone lying still (gravity and noise, about 1g) neither,
        // a shake toggles it.
        Game.ToMenu();
        // ToMenu without a platform option runs as a phone, where key D must not open the console.
        Game.Do("key D");
        // This acceleration has a length of about 1.02 g, √(0.1² + 1.02²), and must not toggle the
        // console.
        Input.HostSetAcceleration(new Vector3(0, 0.1f, -1.02f));
        UnityHost.RunFrame();
        Assert.DoesNotContain("Debug Console", Game.Show());
        // This one has a length of about 2.69 g, √(2.5² + 1²), and opens the console after a
        // single frame.
        Input.HostSetAcceleration(new Vector3(0, 2.5f, -1f));
        UnityHost.RunFrame();
        Assert.Contains("Debug Console", Game.Show());
    }
}
