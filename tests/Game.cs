using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Launches the player as a user would, each test with its own PlayerPrefs and OBB files.</summary>
static class Game {
    static readonly string Root = Directory.CreateTempSubdirectory("winston-tests-").FullName;
    static int count;

    static Game() {
        AppDomain.CurrentDomain.ProcessExit += (_, _) => { try { Directory.Delete(Root, true); } catch (IOException) { } };
    }
    public static string Prefs, Obb;

    public static string NewFile(string name) => Path.Combine(Root, ++count + "-" + name);

    /// <summary>A first launch: new PlayerPrefs and OBB files, then the settings given.</summary>
    public static string Launch(params string[] settings) {
        Prefs = NewFile("prefs.json");
        Obb = NewFile("main.obb");
        UnityHost.PlayerPrefsPath = Prefs;   // never the user's own file, not even for the reset
        return Start(settings);
    }

    /// <summary>The next launch on the same files: the last one quits (PlayerPrefs saved) first.</summary>
    public static string Relaunch(params string[] settings) {
        PlayerHost.Exit();
        return Start(settings);
    }

    static string Start(string[] settings) =>
        PlayerHost.Start(new[] { "--prefs", Prefs, "--obb-path", Obb }.Concat(settings).ToArray());

    /// <summary>Runs the typed commands; returns what they printed.</summary>
    public static string Do(params string[] commands) => string.Concat(commands.Select(PlayerHost.Execute));

    public static string Show() => PlayerHost.Show();

    /// <summary>Launch and wait for the menu; a later launch (intro seen) when <paramref name="seen"/>.</summary>
    public static string ToMenu(bool seen = true, params string[] settings) {
        Launch(settings);
        if (seen) { Do("wait 1"); Relaunch(settings); }
        return Do("wait 1.5");
    }

    public const string ClickTrigger = "click \"Click Trigger\"", FillGap = "drag \"Drag Tile\" \"Row 9 Column 5\"";

    /// <summary>A later launch (tutorials seen) into a level's scene, before play starts.</summary>
    public static void Level(string level = "1-1", params string[] settings) {
        Launch(settings);
        foreach (var m in Enum.GetNames(typeof(InstructionType))) PlayerPrefs.SetString("Mechanic_" + m, "True");
        EnterLevel(level, settings);
    }

    public static void EnterLevel(string level, params string[] settings) {
        Relaunch(settings);
        Do("wait 1.5", "click SelectEnvironment" + level[0], "click SelectLevel" + level, "wait 1.5");
        Assert.Contains("Scene: " + level, Show());
    }

    /// <summary>Waits for the start sign and the camera's overview to end and play to begin.</summary>
    public static void Play(string level = "1-1", params string[] settings) {
        Level(level, settings);
        WaitForPlay();
    }

    public static void WaitForPlay() {
        for (int i = 0; i < 30 && !GameManager.isGameActive; i++) Do("wait 0.5");
        Assert.True(GameManager.isGameActive);
    }

    /// <summary>The "Character NAME: ..." line of show.</summary>
    public static string Where(string character) =>
        Show().Split('\n').First(l => l.StartsWith("Character " + character + ":")).Trim();

    public static Character Character(string name) => GameManager.characters.First(c => c.name == name);

    /// <summary>What the action prints (the game's logs and analytics events).</summary>
    public static string Output(Action action) {
        var writer = new StringWriter();
        var original = Console.Out;
        Console.SetOut(writer);
        try { action(); } finally { Console.SetOut(original); }
        return writer.ToString();
    }

    /// <summary>Runs frames until the condition holds (at most <paramref name="seconds"/>).</summary>
    public static void Until(Func<bool> condition, float seconds = 20) {
        for (float t = 0; t < seconds && !condition(); t += 0.02f) UnityHost.RunSeconds(0.02f);
        Assert.True(condition());
    }

    public static string TileOf(GameTile tile) => tile == null ? null : tile.GetComponentInParent<Tile>().name;

    public static GameObject Find(string name) => PlayerHost.Find(name);

    public static bool Shown(string name) { var go = Find(name); return go != null && go.activeInHierarchy; }

    /// <summary>The "Screens:" line of show.</summary>
    public static string Screens() => Show().Split('\n').First(l => l.StartsWith("Screens:")).Trim();

    public static string Text(string name) => Find(name).GetComponent<UnityEngine.UI.Text>().text;
}
