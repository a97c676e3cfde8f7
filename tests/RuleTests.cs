/*
 * Drives the game as a player would through the Game helpers: launches, relaunches on the same
 * PlayerPrefs file, typed clicks and drags, and frame stepping with Until. Values written to
 * PlayerPrefs between launches only take effect on the next launch, so most tests follow a write
 * with Relaunched. Where a boundary would be slow to reach by playing, the tests use reflection:
 * they set the static gameTimer, call the private GetNextWaypoint, or move a character by setting
 * currentTile. Static game state carries over from test to test, so each test starts with its own
 * Launch, Play or ToMenu.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on (read from src/).</summary>
public class RuleTests {
    /// <summary>
    /// Game.Relaunch quits the player, which saves PlayerPrefs, and starts it again on the same
    /// files. The 1.5-second wait matches what ToMenu uses to reach the menu, so values read at
    /// start-up (unlocks, language, badges) can be checked right after.
    /// </summary>
    static void Relaunched(params string[] settings) { Game.Relaunch(settings); Game.Do("wait 1.5"); }

    [Fact]
    public void Badges_ParTimeBoundsAndSavedOnlyWhenBetter() {
        // Level sets every Mechanic_ tutorial key as seen before entering, so play reaches the
        // level scene without instructions in the way.
        Game.Level("1-1");                                            // par times 30 and 35
        var timer = typeof(GameManager).GetProperty("gameTimer");
        // gameTimer is a static property, hence the null target. Each call completes the same
        // level again and returns the badges for that run, so the thresholds can be probed one
        // after another.
        int Complete(float seconds) { timer.SetValue(null, seconds); GameManager.CompleteLevel(); return GameManager.badgesEarned; }
        Assert.Equal(1, Complete(36));
        Assert.Equal(1, PlayerPrefs.GetInt("Badges_1-1"));
        // 35 is still worth 2 badges, so the par bound is inclusive; 36 gave only 1.
        Assert.Equal(2, Complete(35));
        Assert.Equal(2, Complete(31));
        Assert.Equal(2, PlayerPrefs.GetInt("Badges_1-1"));
        Assert.Equal(3, Complete(30));
        Assert.Equal(3, PlayerPrefs.GetInt("Badges_1-1"));
        Assert.Equal(1, Complete(90));
        Assert.Equal(3, PlayerPrefs.GetInt("Badges_1-1"));          // a worse result is not saved
        // The total still counts 3 after the 90-second run, so it follows the saved best and not
        // the last result.
        Assert.Equal(3, DataManager.badgesEarned);
    }

    [Fact]
    public void Unlocking_BadgeRequirementOffMobileStage6AndUnlockAll() {
        // Badge counts are written after the first launch and only read on the relaunch.
        Game.Launch();
        foreach (int l in new[] { 1, 2, 3 }) PlayerPrefs.SetInt("Badges_1-" + l, 2);
        Relaunched();
        Assert.True(GameSettings.GetStage(1).GetLevel(4).unlocked);   // the previous level is completed
        Assert.False(GameSettings.GetStage(1).GetLevel(4).completed);
        Assert.False(GameSettings.GetStage(2).unlocked);              // stage 1's last level not done
        PlayerPrefs.SetInt("Badges_1-4", 1);                          // done, but 7 badges of 8
        Relaunched();
        Assert.False(GameSettings.GetStage(2).unlocked);
        Assert.True(Game.Shown("LockedInfo2"));
        PlayerPrefs.SetInt("Badges_1-4", 5);                          // read as the maximum, 3: 9 badges
        Relaunched();
        Assert.Equal(9, DataManager.badgesEarned);
        Assert.True(GameSettings.GetStage(2).unlocked);
        // Stage 2 opens at its first level only; 2-2 stays locked while 2-1 has no badges.
        Assert.True(GameSettings.GetStage(2).GetLevel(1).unlocked);
        Assert.False(GameSettings.GetStage(2).GetLevel(2).unlocked);
        Relaunched("--platform", "WindowsPlayer");
        Assert.False(GameSettings.GetStage(2).unlocked);              // off mobile only stage 1 ...
        Assert.True(GameSettings.GetStage(6).unlocked);               // ... and the bonus stage
        Relaunched("--platform", "WindowsPlayer", "--editor");
        Assert.True(GameSettings.GetStage(2).unlocked);               // the editor counts as mobile
        // UnlockAllLevels is read on the relaunch below, and the platform still decides which
        // stages open.
        PlayerPrefs.SetInt("UnlockAllLevels", 1);
        Relaunched("--platform", "WindowsPlayer");
        Assert.True(GameSettings.GetStage(5).GetLevel(4).unlocked);
        Assert.True(GameSettings.GetStage(6).GetLevel(5).unlocked);
        Assert.False(GameSettings.GetStage(3).unlocked);              // still not off mobile
    }

    [Fact]
    public void NextLevel_AcrossStagesBonusEndAndWebPlayerCutOff() {
        Game.Launch();
        foreach (int l in new[] { 1, 2, 3, 4 }) PlayerPrefs.SetInt("Badges_1-" + l, 2);
        // With 6-5 already unlocked by its bonus key, the bonus stage can be followed to its end
        // below while 6-1 stays locked.
        PlayerPrefs.SetString("6-5_Bonus", "UNLOCKED");
        Relaunched();
        // Sets the given level as the Director's next level and asks DataManager for the level
        // after it. A null result means there is no unlocked level to go on to.
        Level Next(int stage, int level) { Director.SetNextLevel(GameSettings.GetStage(stage).GetLevel(level)); return DataManager.GetNextLevel(); }
        Assert.Equal("1-4", Next(1, 3).title);
        Assert.Equal("2-1", Next(1, 4).title);                        // the next stage's first level
        Assert.Null(Next(2, 1));                                      // 2-2 still locked
        Assert.Null(Next(5, 4));                                      // 6-1 locked
        Assert.Equal("6-5", Next(6, 4).title);
        Assert.Null(Next(6, 5));                                      // the last bonus level
        Relaunched("--platform", "WebGLPlayer", "--editor");
        Assert.Equal("1-4", Next(1, 3).title);
        Assert.Null(Next(1, 4));                                      // the web player stops after 1-4
    }

    /// <summary>
    /// The four code icons' sprite names, left to right. A fresh entry screen gives "Code_A Code_B
    /// Code_C Code_D".
    /// </summary>
    static string Icons() => string.Join(" ", Enumerable.Range(1, 4).Select(c => Game.Find("CodeIcon" + c).GetComponent<UnityEngine.UI.Image>().sprite.name));

    [Fact]
    public void CodeEntry_WrapAroundWrongUsedAndFrench() {
        Game.ToMenu();
        Game.Do("click SelectEnvironment6", "click SelectLevel6-1");
        Assert.Equal("Code_A Code_B Code_C Code_D", Icons());
        // Down on icon 1 turns A into D, and Up on icon 4 turns D into A.
        Game.Do("click OnDownArrowPressed1", "click OnUpArrowPressed4");
        Assert.Equal("Code_D Code_B Code_C Code_A", Icons());         // both ends wrap round
        Game.Do("click OnUseCodePressed");
        // A wrong code leaves no bonus key behind.
        Assert.Equal("INCORRECT CODE.", Game.Text("ErrorMessage"));
        Assert.False(PlayerPrefs.HasKey("6-1_Bonus"));
        Game.Do("click HideErrorScreen", "click OnUpArrowPressed1", "click OnUpArrowPressed2", "click OnUpArrowPressed3",
            "click OnDownArrowPressed4", "click OnDownArrowPressed4", "click OnUseCodePressed");   // A C D B: wrong too
        Assert.True(Game.Shown("ErrorScreen"));
        // C A B B unlocks 6-1; the same code for 6-2 is refused as used.
        Game.Do("click GoToLevels", "click SelectLevel6-1", "click OnUpArrowPressed1", "click OnUpArrowPressed1",
            "click OnDownArrowPressed2", "click OnDownArrowPressed3", "click OnDownArrowPressed4", "click OnDownArrowPressed4", "click OnUseCodePressed");
        // Only the level shown when the code was entered gets its _Bonus key.
        Assert.Equal("UNLOCKED", PlayerPrefs.GetString("6-1_Bonus"));
        // With no level to unlock a right code (B A A D) is refused and stays unused.
        string log = Game.Do("click GoToCodeUnlock", "click OnUpArrowPressed1", "click OnDownArrowPressed2", "click OnUpArrowPressed3",
            "click OnUpArrowPressed3", "click OnUseCodePressed", "wait 0.1");
        Assert.Equal("INCORRECT CODE.", Game.Text("ErrorMessage"));
        // The 0.1-second wait lets a frame run, so an exception thrown while handling the refused
        // code would appear in the returned output.
        Assert.DoesNotContain("Exception", log);
        // The used-code key is written only when a level is actually unlocked.
        Assert.False(PlayerPrefs.HasKey("Code_1_0_0_3"));
        Game.Do("click HideErrorScreen", "click GoToLevels");
        Game.Do("click SelectLevel6-2", "click OnUpArrowPressed1", "click OnUpArrowPressed1",
            "click OnDownArrowPressed2", "click OnDownArrowPressed3", "click OnDownArrowPressed4", "click OnDownArrowPressed4", "click OnUseCodePressed");
        // The code already redeemed for 6-1 is refused for 6-2 with its own message.
        Assert.Equal("YOU HAVE ALREADY REDEEMED THIS CODE.", Game.Text("ErrorMessage"));
        Assert.False(PlayerPrefs.HasKey("6-2_Bonus"));
        // A fresh launch in French on new files: the untouched A B C D entry is wrong, as it was
        // at the start, so the French error text shows.
        Game.ToMenu(true, "--language", "French");
        Game.Do("click SelectEnvironment6", "click SelectLevel6-1", "click OnUseCodePressed");
        Assert.Equal("CODE ERRONÉ.", Game.Text("ErrorMessage"));
    }

    [Fact]
    public void Keys_BonusAndUsedCodeKeysAreRead() {
        Game.Launch();
        PlayerPrefs.SetString("6-3_Bonus", "UNLOCKED");
        PlayerPrefs.SetString("Code_1_0_0_3", "USED");               // B A A D
        Relaunched();
        // 6-3 shows as unlocked between two locked neighbours, so the stored _Bonus key alone
        // decides each bonus level.
        Assert.Contains("BonusLock6-2, Unlocked6-3, BonusLock6-4", Game.Do("click SelectEnvironment6", "show"));
        // The code stored as used is refused on typed entry too, with the redeemed message rather
        // than the wrong-code one.
        Game.Do("click SelectLevel6-1", "click OnUpArrowPressed1", "click OnDownArrowPressed2", "click OnUpArrowPressed3", "click OnUpArrowPressed3", "click OnUseCodePressed");
        Assert.Equal("YOU HAVE ALREADY REDEEMED THIS CODE.", Game.Text("ErrorMessage"));
    }

    [Theory]
    [InlineData("French", "English", Language.French)]
    [InlineData("English", "French", Language.English)]             // the stored choice beats the system
    [InlineData("German", "French", Language.English)]              // an unknown stored value gives English
    [InlineData(null, "French", Language.French)]                   // nothing stored: the system language
    [InlineData(null, "German", Language.English)]                  // the default
    public void Language_StoredThenSystemFrenchThenEnglish(string stored, string system, Language expected) {
        // The system language comes from the launch setting. The stored choice, when there is one,
        // is written afterwards and read on the relaunch with the same system language.
        Game.Launch("--language", system);
        if (stored != null) PlayerPrefs.SetString("Language", stored);
        Relaunched("--language", system);
        Assert.Equal(expected, DataManager.language);
        // The stage title follows the chosen language, so the setting reaches the UI and not only
        // DataManager.
        Assert.Equal(expected == Language.French ? "CHANTIER DES FUSÉES" : "ROCKET YARD", Game.Text("StageName1"));
    }

    /// <summary>
    /// A private instance method that takes the current heading and returns the next Waypoint.
    /// </summary>
    static readonly MethodInfo NextWaypoint = typeof(GameTile).GetMethod("GetNextWaypoint", BindingFlags.Instance | BindingFlags.NonPublic);

    static string Step(string tile, MoveDirection heading) {
        // Called on the GameTile under the named tile object. Result: the name of the waypoint's
        // tile and its direction, e.g. "Row 9 Column 3 Right".
        var wp = (Waypoint)NextWaypoint.Invoke(Game.Find(tile).GetComponentInChildren<GameTile>(), new object[] { heading });
        return Game.TileOf(wp.tile) + " " + wp.direction;
    }

    [Fact]
    public void Walking_StraightRightLeftBackAndTurningBackWhenTheTileMoves() {
        Game.Play();
        Assert.Equal("Row 9 Column 3 Right", Step("Row 9 Column 2", MoveDirection.Right));   // straight
        Assert.Equal("Row 9 Column 3 Right", Step("Row 9 Column 2", MoveDirection.Up));      // right
        Assert.Equal("Row 9 Column 1 Left", Step("Row 9 Column 2", MoveDirection.Down));     // right, seen heading down
        Assert.Equal("Row 10 Column 7 Up", Step("Row 9 Column 7", MoveDirection.Right));     // left
        Assert.Equal("Row 9 Column 3 Left", Step("Row 9 Column 4", MoveDirection.Right));    // back: the gap
        Assert.Equal("Row 12 Column 6 Left", Step("Row 12 Column 7", MoveDirection.Up));     // the raised bridge is no floor

        Game.Do(Game.FillGap);
        // Frames run until someone has stepped onto the dropped tile; that character is then the
        // one on his way across it.
        Game.Until(() => GameManager.characters.Any(c => c.currentTile is DragTile));
        var winston = GameManager.characters.First(c => c.currentTile is DragTile);   // on his way onto the new tile
        // With the game paused, StopDrag is called directly rather than through the drag command,
        // so only the drop decides where the character is.
        Game.Do("click PauseGame");
        var drag = Game.Find("Drag Tile");
        GameManager.StopDrag(drag.GetComponent<DragTile>());          // a drop on the same slot: the way stays open
        Assert.Equal("Row 9 Column 5", Game.TileOf(winston.currentTile));
        // Moving the tile under Row 10 Column 5 takes it off the path before the second drop.
        drag.transform.SetParent(Game.Find("Row 10 Column 5").transform, false);
        GameManager.StopDrag(drag.GetComponent<DragTile>());          // the tile ahead is gone: he turns back
        Assert.Equal("Row 9 Column 4", Game.TileOf(winston.currentTile));
        // He goes back to the tile he came from and now faces the other way.
        Assert.Equal(MoveDirection.Left, winston.direction);
    }

    [Fact]
    public void Dragging_NotBeforePlayOnlyToMoveBasesNotWithACharacterOnIt() {
        Game.Level();
        // The drop before play is refused: the tile stays under its own slot.
        Game.Do("wait 2", "drag \"Drag Tile\" \"Row 9 Column 5\"");   // tiles are set up, play has not started
        Assert.Equal("Row 11 Column 2", Game.Find("Drag Tile").transform.parent.name);
        Game.WaitForPlay();
        Game.Do("drag \"Drag Tile\" \"Row 12 Column 2\"");            // no move base there: back to its own
        Assert.Equal("Row 11 Column 2", Game.Find("Drag Tile").transform.parent.name);
        Game.Do("drag \"Drag Tile\" \"Row 10 Column 5\"");
        Assert.Equal("Row 10 Column 5", Game.Find("Drag Tile").transform.parent.name);
        Assert.NotNull(Game.Find("Row 11 Column 2").GetComponentInChildren<MoveFloorBase>());   // a base left behind
        Game.Do("drag \"Drag Tile\" \"Row 9 Column 5\"");
        var winston = Game.Character("Winston");
        // Frames run until Winston stands on the tile, so the next drag is tried while he is on
        // it.
        Game.Until(() => winston.currentTile is DragTile);
        Game.Do("drag \"Drag Tile\" \"Row 10 Column 5\"");            // refused: Winston is on it
        Assert.Equal("Row 9 Column 5", Game.Find("Drag Tile").transform.parent.name);
    }

    [Fact]
    public void Triggers_RequiredTriggersGateAndCharacterOnTargetBlocksAllButToggles() {
        Game.Play();
        var bridge = Game.Find("Bridge").GetComponent<BridgeTile>();
        // The object carries more than one Trigger; the second one is the toggle.
        var toggle = Game.Find("Toggle Trigger").GetComponents<Trigger>()[1];
        toggle.DoAction();                                            // the click trigger has not fired yet
        Assert.True(bridge.isOpen);
        var marks = Game.Find("Bridge Indicators").transform;
        // One indicator turns blue per required trigger that has fired; the second stays black.
        Assert.Equal(Color.blue, marks.GetChild(0).GetComponent<Renderer>().material.color);
        Assert.Equal(Color.black, marks.GetChild(1).GetComponent<Renderer>().material.color);   // 1 of 2
        Game.Do(Game.FillGap);
        var trap = Game.Find("Grill Trap").GetComponent<TrapTile>();
        Game.Until(() => GameManager.characters.Any(c => c.currentTile == trap));
        Game.Do(Game.ClickTrigger);                                   // someone is on its target: refused
        // The refused click leaves the trap enabled, and the trigger is shown as disabled.
        Assert.True(trap.isEnabled);
        Assert.True(Game.Shown("Click Trigger Disabled"));
        Assert.False(Game.Find("Click Trigger").GetComponent<Trigger>().CanActivate());
        var standsOn = typeof(Character).GetProperty("currentTile");
        var onTrap = GameManager.characters.First(c => c.currentTile == trap);
        // currentTile is set by reflection, with no walking, to put the character on the bridge,
        // which is the toggle's target.
        standsOn.SetValue(onTrap, bridge);                            // on the toggle trigger's target: a toggle still may
        Assert.True(toggle.CanActivate());
        // With the trap's tile no longer occupied, the click trigger may act again.
        Assert.True(Game.Find("Click Trigger").GetComponent<Trigger>().CanActivate());
    }

    [Fact]
    public void Teleporter_CooldownStopsTheWayBack() {
        Game.Play();
        Game.Do(Game.ClickTrigger, Game.FillGap);
        var a = Game.Find("Teleporter A").GetComponent<TeleporterTile>();
        var b = Game.Find("Teleporter B").GetComponent<TeleporterTile>();
        Game.Until(() => GameManager.characters.Any(c => c.currentTile == b));
        var traveller = GameManager.characters.First(c => c.currentTile == b);
        // The traveller is logged by A, the tile he left, and not by B, where he landed.
        Assert.True(a.travelLog.ContainsKey(traveller.gameObject));
        Assert.False(b.travelLog.ContainsKey(traveller.gameObject));
        Game.Do("wait 0.5");                                          // landed on B, not sent back to A
        // Half a second later he is still on B at its height and has not been sent back.
        Assert.True(traveller.transform.position.y > b.transform.position.y - 1);
        Assert.NotEqual("Row 12 Column 4", Game.TileOf(traveller.currentTile));
    }

    [Fact]
    public void Garnedor_EventIdsDropNullPartsKeepEmptyOnesAndNeedAFirstPart() {
        Game.Launch();
        string Sent(System.Action send) => Game.Output(send);
        // A null part is dropped ("a:c"), an empty one is kept ("a::c"), and a null first part
        // gives an empty id. Replace removes carriage returns so the "\n" in the expected text
        // matches whatever line ending the console uses.
        Assert.Contains("Debug Tracker // Event // a:c\n", Sent(() => SOLDARIA.Garnedor.Event("a", null, "c")).Replace("\r", ""));
        Assert.Contains("Debug Tracker // Event // a::c\n", Sent(() => SOLDARIA.Garnedor.Event("a", "", "c")).Replace("\r", ""));
        Assert.Contains("Debug Tracker // Event // \n", Sent(() => SOLDARIA.Garnedor.Event(null, "b")).Replace("\r", ""));
        // A numeric value follows the id after ", ".
        Assert.Contains("Event // x:y, 2", Sent(() => SOLDARIA.Garnedor.Event("x", "y", 2f)));
        string progress = Sent(() => SOLDARIA.Garnedor.CompleteProgress("Stage1", null, "Level2", 3));
        Assert.Contains("Progress Event // Complete / Stage1:Level2 / 3", progress);
        // One progress call prints both the tracker line and the analytics line.
        Assert.Contains("GameAnalytics progression event: Complete Stage1:Level2 score 3", progress);
    }
}
