/*
 * Each test drives one level through the Game helper. It launches on fresh PlayerPrefs and OBB
 * files, enters a level (1-1 unless one is named) and types player commands such as wait, click,
 * drag, hold and scroll. It then reads the results back from the Show dump, from named objects and
 * from PlayerPrefs. Game.Level marks every Mechanic_ pref as seen, so the level opens on its start
 * sign; Launch followed by EnterLevel keeps the tutorial pages. Assertions depend on the game time
 * that the wait commands and Game.Until have run before them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a level-side job (JOBS.md J10-J17, J20) on the demonstration board.</summary>
public class LevelJobTests {
    /// <summary>
    /// Here EnterLevel follows a bare Launch, so no Mechanic_ pref is set and 1-1 opens on its
    /// instruction pages rather than the start sign. Clicking Ready is what writes Mechanic_Floor
    /// as True and moves on to the start sign.
    /// </summary>
    [Fact]
    public void J10_LevelTutorialPagesThenReadyThenStartSign() {
        Game.Launch();
        Game.EnterLevel("1-1");
        Game.Do("wait 1");
        Assert.Equal("Screens: InstructionsScreen", Game.Screens());
        Assert.Contains("InstructionTitle: OBJECTIVE", Game.Show());
        Assert.False(Game.Shown("Ready"));
        Game.Do("click NextScreen");
        Assert.Contains("InstructionTitle: FLOOR TILES", Game.Show());
        Assert.False(Game.Shown("NextScreen"));        // 1-1 teaches two pages only
        // The level's instructions property is set to null through reflection and restored before
        // Ready. The same scene then checks a level with no page list of its own, and the rest of
        // the test still runs with 1-1's own two pages.
        var pages = typeof(Level).GetProperty("instructions");
        var own = pages.GetValue(Director.currentLevel);
        pages.SetValue(Director.currentLevel, null);   // as a level with no pages of its own (2-1) has them
        // The click's printed output is searched for "Exception", so browsing back with a null
        // page list must not throw.
        Assert.DoesNotContain("Exception", Game.Do("click PreviousScreen"));
        Assert.True(Game.Shown("NextScreen"));          // no list: every page is browsable
        pages.SetValue(Director.currentLevel, own);
        Game.Do("click Ready");
        Assert.Equal("Screens: StartSignScreen", Game.Screens());
        Assert.Equal("True", PlayerPrefs.GetString("Mechanic_Floor"));
    }

    /// <summary>
    /// Game.Level skips the tutorials. The start sign shows first, and after 3 s the camera is in
    /// its overview but play is not yet active, so the first wall drag must leave the wall in Wall
    /// Slot Up.
    /// </summary>
    [Fact]
    public void J11_PlayTheBoard_StartSignTimerWalkDragTriggersTeleporterBridgeWall() {
        Game.Level();
        string sign = Game.Show();
        Assert.Contains("StartSignStage: ROCKET YARD", sign);
        Assert.Contains("StartSignLevel: Level 1-1", sign);
        Game.Do("wait 3");
        Assert.Contains("mode Focus", Game.Show());                  // the camera's overview
        Assert.DoesNotContain("Exception", Game.Do("drag Wall \"Wall Slot Down\""));   // not before play, nobody has stepped
        Assert.Equal("Wall Slot Up", Game.Find("Wall").transform.parent.name);
        // Until runs 0.02 s frames for up to 20 s and fails if play never starts. The next drag
        // therefore lands just after play begins.
        Game.Until(() => GameManager.isGameActive);
        Game.Do("drag Wall \"Wall Slot Down\"");
        Assert.Equal("Wall Slot Down", Game.Find("Wall").transform.parent.name);
        Game.Do("wait 2");
        // Two seconds after play began the timer reads 00:02, so it counts from the start of play.
        Assert.Contains("GameTimer: 00:02", Game.Show());
        // Within those two seconds Winston has left his start tile, Row 9 Column 1.
        Assert.NotEqual("Row 9 Column 1", Game.Character("Winston").currentTile.GetComponentInParent<Tile>().name);
        // These are Game's constants: a click on "Click Trigger", then a drag of "Drag Tile" into
        // the gap at Row 9 Column 5.
        Game.Do(Game.ClickTrigger, Game.FillGap);
        string board = Game.Show();
        Assert.Contains("Row 10: .. .. .. .. __ Ck tr", board);       // the click trigger switched the trap off
        Assert.Contains("Row 9: St Fl Fl St Dr Fl Fl", board);        // the floor tile fills the gap
        Assert.Equal(Color.red, Game.Find("Grill Trap").GetComponent<Renderer>().material.color);
        Game.Do("wait 7");
        board = Game.Show();
        Assert.Contains("Row 14: .. .. TP", board);                   // the step trigger switched the teleporters on
        Assert.Contains("Row 13: .. Bl", board);                      // and lowered the wall
        Game.Do("wait 3");
        board = Game.Show();
        Assert.Contains("Row 13: .. Bw .. .. .. .. br", board);       // the toggle trigger: bridge down, wall up
        // Either character may be the one on Row 14. The ternary checks Winston's line when the
        // dump shows him there, and Dudley's otherwise.
        Assert.Contains("on Row 14 Column", Game.Where(board.Contains("Character Winston: on Row 14") ? "Winston" : "Dudley"));
        var marks = Game.Find("Bridge Indicators").transform;
        Assert.Equal(Color.blue, marks.GetChild(1).GetComponent<Renderer>().material.color);   // both required triggers counted
    }

    /// <summary>
    /// With the trap switched off and the gap filled, 18 s is enough to finish 1-1. The win saves 3
    /// under Badges_1-1 before the score fields are read, and those fields need another 4 s.
    /// </summary>
    [Fact]
    public void J12_WinningSavesBadgesShowsScoreAndNextLevel() {
        Game.Play();
        Game.Do(Game.ClickTrigger, Game.FillGap, "wait 18");
        Assert.Equal("Screens: LevelCompleteScreen", Game.Screens());
        Assert.Equal(3, PlayerPrefs.GetInt("Badges_1-1"));
        Game.Do("wait 4");
        string score = Game.Show();
        // The check is a prefix only: "ScoreTime: 00:1" matches any finishing time from 00:10 to
        // 00:19.
        Assert.Contains("ScoreTime: 00:1", score);
        Assert.Contains("Badge1, Badge2, Badge3", score);
        Assert.Contains("GoToNextLevel", score);
        Game.Do("click GoToNextLevel", "wait 2");
        Assert.Contains("Scene: 1-2", Game.Show());
    }

    /// <summary>
    /// Only the gap is filled and the click trigger is left alone, so the trap stays on and kills
    /// Winston.
    /// </summary>
    [Fact]
    public void J13_TrapKillsCameraZoomsGameOverThenReplayAndLeave() {
        Game.Play();
        // The output of both Do calls is gathered into log, so the fail progress event is found
        // whichever call printed it.
        string log = Game.Do(Game.FillGap, "wait 5.5");
        Assert.Contains("Character Winston: on Row 10 Column 7", Game.Show());   // on the trap
        log += Game.Do("wait 4");
        Assert.Contains(Object.FindObjectsOfType<Animator>(), a => a.name.EndsWith(" Burnt"));   // burnt on the grill
        // Below 14, the largest size that J17 reaches by scrolling out, the camera has zoomed in
        // on the death.
        Assert.True(Camera.main.orthographicSize < 14);
        Assert.Equal("Screens: GameOverScreen", Game.Screens());
        Assert.Contains("GameOverStageArt(GameOver_Background_1)", Game.Show());
        Assert.Contains("Progress Event // Fail / Stage1:Level1", log);
        Game.Do("click ReplayLevelFail", "wait 2");
        // This board line differs from J11's "Ck tr", where the trigger had been clicked, only in
        // the trap's code, so the replay has reset the trap.
        Assert.Contains("Row 10: .. .. .. .. __ Ck TR", Game.Show());
        Assert.False(Game.Shown("GameOverScreen"));
        Game.WaitForPlay();
        // The second run again leaves the trap on and waits 10 s, so the fail screen's
        // LeaveGameFail button is the one that leads back to the menu.
        Game.Do(Game.FillGap, "wait 10", "click LeaveGameFail", "wait 2");
        Assert.Contains("Scene: Menu", Game.Show());
    }

    /// <summary>
    /// Pausing must freeze both the characters and the timer for 2 s of waiting. The instructions
    /// opened from the pause screen must return to it, and restart and leave must both work from
    /// there, including five replays in a row.
    /// </summary>
    [Fact]
    public void J14_PauseStopsTimeResumeReplayAndLeave() {
        Game.Play();
        Game.Do("click PauseGame");
        string paused = Game.Show();
        Assert.Contains("(time scale 0)", paused);
        Assert.Equal("Screens: PauseScreen", Game.Screens());
        var winston = Game.Character("Winston").transform.position;
        string timer = Game.Text("GameTimer");
        Game.Do("wait 2");
        // Assert.Equal on Vector3 goes through its IEquatable Equals, which compares floats
        // exactly, so Winston must not have moved at all, not even within the 1e-5 that == allows.
        Assert.Equal(winston, Game.Character("Winston").transform.position);
        Assert.Equal(timer, Game.Text("GameTimer"));
        Game.Do("click ShowInstructionsFromButton");
        Assert.True(Game.Shown("InstructionsScreen"));
        Assert.Contains("\"ResumeGame\" is covered", Game.Do("click ResumeGame"));   // the pages lie over the pause screen
        Game.Do("click Ready");                                       // back to the pause screen
        Assert.False(Game.Shown("CharacterTabs"));
        Game.Do("click ResumeGame", "wait 2");
        // A changed timer text after 2 s shows that resuming restarted game time.
        Assert.NotEqual(timer, Game.Text("GameTimer"));
        Game.Do("click PauseGame", "click ShowInstructionsFromButton", "click Ready");
        // The instructions round trip is repeated before the replay, so the restart still works
        // after the pages have been opened. Its output must carry the Pause:Restart event.
        Assert.Contains("Pause:Restart", Game.Do("click ReplayLevelPause", "wait 2.5"));
        Assert.True(GameManager.isRetry);
        Assert.Contains("about Row 9", Game.Show());                 // straight to Winston, no overview
        for (int i = 0; i < 4; i++) {                                 // every replay reaches play
            Game.WaitForPlay();
            Game.Do("click PauseGame", "click ReplayLevelPause", "wait 1");
        }
        Game.WaitForPlay();
        Game.Do("click PauseGame", "click LeaveGamePause", "wait 2");
        Assert.Contains("Scene: Menu", Game.Show());
        Assert.True(Game.Shown("LevelSelection1"));                   // the level's stage is open
    }

    /// <summary>
    /// hold keeps FastForward pressed through the 2 s wait. While it is held the dump shows time
    /// scale 2, and the release prints the held time as the event's value.
    /// </summary>
    [Fact]
    public void J15_FastForwardDoublesSpeedWhileHeld() {
        Game.Play();
        Game.Do("hold FastForward", "wait 2");
        Assert.Contains("(time scale 2)", Game.Show());
        string log = Game.Do("release FastForward");
        Assert.Contains("GameAnalytics design event: Did:FastForward value 2.", log);   // held for 2 s
        // After the release the dump carries no time-scale note at all, so the normal speed is not
        // reported.
        Assert.DoesNotContain("time scale", Game.Show());
    }

    /// <summary>
    /// Six scroll steps zoom in, and two drags over the board pan the view away from both
    /// characters. Winston's tab then shows at the screen edge, and the alarm appears because the
    /// trap is still on.
    /// </summary>
    [Fact]
    public void J16_TabShowsOffScreenCharacterWithAlarmAndFocuses() {
        Game.Play();
        Game.Do(Game.FillGap);
        Assert.DoesNotContain("Tab ", Game.Show());                  // both on screen
        for (int i = 0; i < 6; i++) Game.Do("scroll 1");
        Game.Do("drag \"Row 9 Column 1\" \"Row 14 Column 7\"", "drag \"Row 9 Column 1\" \"Row 14 Column 7\"", "wait 1");   // the view moves up and right, away from them
        string shown = Game.Show();
        Assert.Contains("Tab Winston: shown at screen (64, 36)", shown);   // at the bottom left edge, towards Winston
        Assert.Contains("ALARM", shown);                               // a character heads for the enabled trap
        Game.Do("click FocusOnCharacterWinston", "wait 0.5");
        // After focusing on Winston he is on screen again, so his tab is gone.
        Assert.DoesNotContain("Tab Winston", Game.Show());
    }

    /// <summary>
    /// Dragging on a floor tile pans the camera rig. Ten scroll steps each way push the
    /// orthographic size to its bounds, 8 when scrolling in and 14 when scrolling out.
    /// </summary>
    [Fact]
    public void J17_CameraPansZoomsBetween8And14AndFollowsADraggedTile() {
        Game.Play();
        var rig = Camera.main.transform.parent;
        Vector3 before = rig.position;
        Game.Do("drag \"Row 11 Column 1\" \"Row 11 Column 4\"");
        // NotEqual uses the exact Equals, so any movement of the rig at all passes.
        Assert.NotEqual(before, rig.position);
        for (int i = 0; i < 10; i++) Game.Do("scroll 1");
        // xUnit rounds both values to 2 decimals here, so 8.004 passes and 8.006 fails. Ten steps
        // are expected to reach the limit exactly.
        Assert.Equal(8, Camera.main.orthographicSize, 2);
        for (int i = 0; i < 10; i++) Game.Do("scroll -1");
        Assert.Equal(14, Camera.main.orthographicSize, 2);
    }

    /// <summary>
    /// Builds a second Grid from the level's tile set and checks tile counts and positions after
    /// row, column and size edits. It then edits tile content and one BlankTile's wall slot on the
    /// level itself.
    /// </summary>
    [Fact]
    public void J20_LevelEditorBuildsAndEditsAGrid() {
        Game.Level();
        var board = Grid.instance;
        // A new Grid is built alongside the level's Grid.instance and shares only its tileSet.
        var grid = new GameObject("Editor Grid").AddComponent<Grid>();
        grid.tileSet = board.tileSet;
        grid.gridSize = new Vector2(3, 2);
        grid.CreateMap();
        Assert.Equal(6, grid.tiles.Count);
        Tile At(string name) => grid.tiles.Single(t => t.name == name);
        // A gridSize of (3, 2) gives 2 rows of 3 columns. In every position asserted, x is 4 ×
        // (column − 1) and y is 4 × (row − 1): Row 2 Column 3 is at (8, 4, 0).
        Assert.Equal(new Vector3(8, 4, 0), At("Row 2 Column 3").transform.position);
        grid.CreateNewRow(0);
        Assert.Equal(new Vector3(8, 8, 0), At("Row 3 Column 3").transform.position);
        grid.DeleteColumn(0);
        // CreateNewRow made 3 rows of 3; deleting a column leaves 3 × 2 = 6 tiles.
        Assert.Equal(6, grid.tiles.Count);
        Assert.Equal(new Vector3(4, 0, 0), At("Row 1 Column 2").transform.position);
        grid.gridSize = new Vector2(3, 3);
        grid.Rebuild();
        // Rebuild follows the new gridSize of (3, 3), giving 9 tiles.
        Assert.Equal(9, grid.tiles.Count);
        var tile = At("Row 1 Column 1");
        tile.SetContent(0);
        Assert.Equal("Floor", tile.content.name);
        tile.RotateClockwise();
        // eulerAngles reports angles in 0..360, and precision 1 compares to one decimal place.
        Assert.Equal(270, tile.content.transform.localEulerAngles.z, 1);
        At("Row 1 Column 2").PasteContent(board.tileSet.tiles[1]);
        Assert.Equal("Drag Tile", At("Row 1 Column 2").content.name);
        // PasteContent records the index of the pasted entry: tiles[1] gives contentIndex 1.
        Assert.Equal(1, At("Row 1 Column 2").contentIndex);
        tile.DeleteContent();
        Assert.Null(tile.content);

        var blank = Game.Find("Blank Tile").GetComponent<BlankTile>();
        var wall = Game.Find("Wall");
        // The last argument set to false puts the wall in the Right slot with its collider
        // disabled. MoveWall with true enables it, and each ToggleUpDownState flips it.
        blank.SetWallSlot(wall, WallSlot.Right, WallType.Moveable, false);
        Assert.Equal("Wall Slot Right", wall.transform.parent.name);
        Assert.False(wall.GetComponent<Collider>().enabled);
        blank.MoveWall(WallSlot.Right, true);
        Assert.True(wall.GetComponent<Collider>().enabled);
        wall.GetComponent<Wall>().ToggleUpDownState();
        Assert.False(wall.GetComponent<Collider>().enabled);
        wall.GetComponent<Wall>().ToggleUpDownState();
        Assert.True(wall.GetComponent<Collider>().enabled);
        blank.RemoveWallSlot(WallSlot.Right);
        // The check uses == rather than Assert.Null because, in Unity, a destroyed object equals
        // null through its == operator while the C# reference itself is still set.
        Assert.True(wall == null);
        Assert.Null(blank.rightWallSlot);
    }
}
