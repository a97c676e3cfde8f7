using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>The player's settings, from the command line (README lists them).</summary>
public class PlayerSettings {
    public RuntimePlatform platform = RuntimePlatform.Android;
    public SystemLanguage language = SystemLanguage.English;
    public string scene;          // loaded first instead of the boot scene
    public string prefs;          // PlayerPrefs file
    public string legacyURL;      // DataManager.legacyURL
    public string obbSource;      // the file the expansion-file downloader stand-in copies
    public string obbPath;        // where the downloaded expansion file is kept
    public bool androidOBB;       // Director.useAndroidOBB
    public bool dev;              // Director.showDevSettings
    public bool editor;           // Application.isEditor
    public int width = 1280, height = 720;

    public static PlayerSettings Parse(string[] args) {
        var s = new PlayerSettings();
        for (int i = 0; i < args.Length; i++) {
            string a = args[i];
            string Next() {
                if (i + 1 >= args.Length) throw new ArgumentException(a + " needs a value");
                return args[++i];
            }
            switch (a) {
                case "--platform": s.platform = Enum.Parse<RuntimePlatform>(Next(), true); break;
                case "--language": s.language = Enum.Parse<SystemLanguage>(Next(), true); break;
                case "--scene": s.scene = Next(); break;
                case "--prefs": s.prefs = Path.GetFullPath(Next()); break;
                case "--legacy-url":
                    // DataManager appends a cache-breaking number; as in the game's own URL it goes in the query.
                    s.legacyURL = Next();
                    if (!s.legacyURL.Contains("?")) s.legacyURL += "?";
                    break;
                case "--obb-source": s.obbSource = Path.GetFullPath(Next()); break;
                case "--obb-path": s.obbPath = Path.GetFullPath(Next()); break;
                case "--android-obb": s.androidOBB = true; break;
                case "--dev": s.dev = true; break;
                case "--editor": s.editor = true; break;
                case "--screen":
                    var wh = Next().Split('x');
                    s.width = int.Parse(wh[0]); s.height = int.Parse(wh[1]);
                    break;
                default: throw new ArgumentException("unknown setting " + a);
            }
        }
        return s;
    }
}

/// <summary>
/// Unity's part: starts the game as a launch would, runs typed commands as the user's input
/// and prints what the screen shows. Program.cs and the tests both drive it.
/// </summary>
public static class PlayerHost {
    public const int DragFrames = 12;
    public static PlayerSettings Settings { get; private set; }
    /// <summary>Optional extra lines for `show` (the level scene may add its board).</summary>
    public static Func<string> ShowExtra;

    static StringBuilder captured;

    public static string Start(params string[] args) => Start(PlayerSettings.Parse(args));

    /// <summary>A new launch: everything reset, settings applied, the first scene loaded and one frame run.</summary>
    public static string Start(PlayerSettings settings) {
        return Capture(() => {
            Settings = settings;
            UnityHost.Reset();
            if (settings.prefs != null) UnityHost.PlayerPrefsPath = settings.prefs;
            UnityHost.Platform = settings.platform;
            UnityHost.SystemLanguage = settings.language;
            UnityHost.IsEditor = settings.editor;
            ResetGameStatics();
            ObbDownloader.ExpansionDownloader.SourcePath = settings.obbSource;
            if (settings.obbPath != null) ObbDownloader.ExpansionDownloader.ExpansionPath = settings.obbPath;
            Screen.HostSetSize(settings.width, settings.height);
            MenuScenes.RegisterPrefabs();
            LevelScene.RegisterPrefabs();
            MenuScenes.RegisterScenes();
            if (string.IsNullOrEmpty(settings.scene)) {
                UnityHost.LoadFirstScene();
            } else {
                SceneManager.LoadScene(settings.scene);
                UnityHost.RunFrame();   // the load happens at the end of this frame
            }
            UnityHost.RunFrame();
        });
    }

    /// <summary>
    /// Each launch of the game is a new process, so the game's static fields start from their
    /// initial values. .NET runs a type's static initializers once per process, so the first
    /// launch keeps a copy of every static field of the game's own types (and the outside
    /// packages' stand-ins) right after initialization, and each later launch puts it back.
    /// </summary>
    static void ResetGameStatics() {
        if (initialStatics == null) {
            initialStatics = new List<(FieldInfo, object)>();
            var assemblies = new[] { typeof(Director).Assembly, typeof(SimpleJSON.JSONNode).Assembly };
            foreach (var type in assemblies.SelectMany(a => a.GetTypes())) {
                string ns = type.Namespace ?? "";
                if (type.ContainsGenericParameters || type.IsEnum || type.IsInterface || ns == "UnityEngine" || ns.StartsWith("UnityEngine.")) continue;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral && !f.IsInitOnly) initialStatics.Add((f, Fresh(f.GetValue(null))));
            }
            return;
        }
        foreach (var (field, value) in initialStatics) field.SetValue(null, Fresh(value));
        // The one static initializer that reads saved data: evaluated again as a new process would.
        GameSettings.unlockAllLevels = PlayerPrefs.GetInt("UnlockAllLevels") == 1;
    }

    static List<(FieldInfo, object)> initialStatics;

    /// <summary>A private copy of a collection (so the kept initial value is never changed), other values as they are.</summary>
    static object Fresh(object value) {
        switch (value) {
            case Array a: return a.Clone();
            case System.Collections.IDictionary d:
                var nd = (System.Collections.IDictionary)Activator.CreateInstance(value.GetType());
                foreach (System.Collections.DictionaryEntry e in d) nd.Add(e.Key, e.Value);
                return nd;
            case System.Collections.IList l:
                var nl = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (var x in l) nl.Add(x);
                return nl;
            default: return value;
        }
    }

    /// <summary>The end of a launch: PlayerPrefs are written, as Unity writes them when the application quits.</summary>
    public static void Exit() => PlayerPrefs.Save();

    /// <summary>Runs one typed command (then one frame) and returns what it and the game printed.</summary>
    public static string Execute(string commandLine) {
        return Capture(() => {
            var words = Split(commandLine);
            if (words.Count == 0) return;
            string cmd = words[0].ToLowerInvariant();
            string Arg(int i) {
                if (words.Count <= i) throw new ArgumentException(cmd + ": missing argument");
                return words[i];
            }
            switch (cmd) {
                case "click": Click(Arg(1)); break;
                case "drag": Drag(Arg(1), Arg(2)); break;
                case "hold": SetPressed(Arg(1), true); break;
                case "release": SetPressed(Arg(1), false); break;
                case "key": Key(Arg(1)); break;
                case "scroll":
                    Input.HostSetAxis("Mouse ScrollWheel", ParseFloat(Arg(1)));
                    UnityHost.RunFrame();
                    break;
                case "wait": Wait(ParseFloat(Arg(1))); return;
                case "show": Console.Write(Show()); return;
                case "quit": return;
                default: Console.WriteLine("unknown command: " + cmd + " (click, drag, hold, release, key, scroll, wait, show, quit)"); return;
            }
            UnityHost.RunFrame();
        });
    }

    /// <summary>
    /// Runs the seconds of game time. The expansion-file downloader is a device service that works
    /// in real time, so while it runs the frames keep pace with the clock.
    /// </summary>
    static void Wait(float seconds) {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (float done = 0f; done < seconds;) {
            float step = Math.Min(0.1f, seconds - done);
            UnityHost.RunSeconds(step);
            done += step;
            if (ObbDownloader.ExpansionDownloader.IsRunning) {
                int ahead = (int)(done * 1000f - clock.ElapsedMilliseconds);
                if (ahead > 0) System.Threading.Thread.Sleep(ahead);
            }
        }
    }

    static float ParseFloat(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Words split on spaces; a double-quoted name may hold spaces.</summary>
    public static List<string> Split(string line) {
        var words = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line.Trim()) {
            if (c == '"') { quoted = !quoted; any = true; continue; }
            if (char.IsWhiteSpace(c) && !quoted) {
                if (any) words.Add(sb.ToString());
                sb.Clear(); any = false;
                continue;
            }
            sb.Append(c); any = true;
        }
        if (any) words.Add(sb.ToString());
        return words;
    }

    /// <summary>The active GameObject with that exact name, most recently created first; else an inactive one.</summary>
    public static GameObject Find(string name) {
        GameObject inactive = null;
        foreach (var go in UnityHost.AllGameObjects().Reverse()) {
            if (go == null || go.name != name) continue;
            if (go.activeInHierarchy) return go;
            if (inactive == null) inactive = go;
        }
        return inactive;
    }

    static GameObject FindActive(string name) {
        var go = Find(name);
        if (go == null) Console.WriteLine("no object named \"" + name + "\"");
        else if (!go.activeInHierarchy) { Console.WriteLine("\"" + name + "\" is not shown"); return null; }
        return go;
    }

    static void Click(string name) {
        var go = FindActive(name);
        if (go == null) return;
        var button = go.GetComponent<Button>();
        if (button != null && Covered(go)) {
            Console.WriteLine("\"" + name + "\" is covered");
            return;
        }
        if (button != null) {
            // A button that is settling (disabled for a moment, e.g. while a page scrolls) is
            // clicked once it is usable again, as a user would wait for it.
            for (float t = 0; !button.enabled && t < 2f && button.gameObject.activeInHierarchy; t += Time.unscaledDeltaTime) {
                UnityHost.RunFrame();
            }
            if (!button.HostClick()) Console.WriteLine("\"" + name + "\" is not interactable");
            return;
        }
        Vector3 p = ScreenPoint(go);
        Input.HostSetMousePosition(p);
        Input.HostSetMouseButton(0, true);
        UnityHost.RunFrame();
        Input.HostSetMouseButton(0, false);
    }

    /// <summary>Under a full-screen panel that is shown and was made after it (drawn above it).</summary>
    static bool Covered(GameObject go) =>
        UnityHost.AllGameObjects().SkipWhile(g => g != go).Any(g => g.activeInHierarchy && g.GetComponent<FullScreenPanel>() != null);

    static void Drag(string name, string target) {
        var from = FindActive(name);
        var to = FindActive(target);
        if (from == null || to == null) return;
        Vector3 a = ScreenPoint(from);
        Input.HostSetMousePosition(a);
        Input.HostSetMouseButton(0, true);
        UnityHost.RunFrame();
        for (int i = 1; i <= DragFrames; i++) {
            // The camera may follow the dragged object: the target's screen point is taken anew each frame.
            Input.HostSetMousePosition(Vector3.Lerp(a, ScreenPoint(to), (float)i / DragFrames));
            UnityHost.RunFrame();
        }
        Input.HostSetMouseButton(0, false);
    }

    /// <summary>The screen point of a world object: its collider's centre, a tile's face, else its position.</summary>
    public static Vector3 ScreenPoint(GameObject go) {
        Camera cam = Camera.main;
        if (cam == null) {
            Console.WriteLine("no main camera");
            return Vector3.zero;
        }
        var col = go.GetComponent<Collider>();
        Vector3 world = col != null ? col.bounds.center : go.transform.position;
        if (col == null && go.GetComponent<Tile>() != null) world.z -= go.transform.lossyScale.z / 2;   // the side the camera sees
        Vector3 p = cam.WorldToScreenPoint(world);
        p.z = 0;
        return p;
    }

    static void SetPressed(string name, bool pressed) {
        var go = pressed ? FindActive(name) : Find(name);
        if (go == null) return;
        var sel = go.GetComponent<Selectable>();
        if (sel == null) Console.WriteLine("\"" + name + "\" is not a button");
        else sel.HostSetPressed(pressed);
    }

    static void Key(string name) {
        if (!Enum.TryParse(name, true, out KeyCode key)) {
            Console.WriteLine("unknown key " + name);
            return;
        }
        Input.HostSetKey(key, true);
        UnityHost.RunFrame();
        Input.HostSetKey(key, false);
    }

    // ---- show ----

    /// <summary>
    /// What the screen shows: the scene, the active screens (objects named "...Screen"), every
    /// shown text (shadow copies left out), image (with its sprite; plain backgrounds left out),
    /// button (marked when it cannot be clicked), the music, and the GUI lines of the last frame. The loading screen's
    /// overlay counts only while it is faded in.
    /// </summary>
    public static string Show() {
        var sb = new StringBuilder();
        var scene = SceneManager.GetActiveScene();
        sb.AppendLine("Scene: " + scene.name + (Time.timeScale != 1f ? "  (time scale " + Time.timeScale + ")" : ""));
        var shown = UnityHost.AllGameObjects().Where(go => go != null && go.activeInHierarchy && !Hidden(go)).ToList();
        sb.AppendLine("Screens: " + string.Join(", ", shown.Where(go => go.name.EndsWith("Screen") && go.GetComponent<Button>() == null).Select(go => go.name)));
        sb.AppendLine("Texts:");
        foreach (var go in shown) {
            var t = go.GetComponent<Text>();
            if (t != null && t.enabled && t.text.Length > 0 && !go.name.Contains("Shadow")) sb.AppendLine("  " + go.name + ": " + t.text.Replace("\n", " / "));
        }
        var images = new List<string>();
        foreach (var go in shown) {
            var img = go.GetComponent<Image>();
            if (img == null || !img.enabled || go.GetComponent<Button>() != null || go.GetComponent<Text>() != null) continue;
            if (go.name.Contains("Background") && go.name != "LoadingImage") continue;   // decoration
            string label = go.name.All(char.IsDigit) && go.transform.parent != null ? go.transform.parent.name + "/" + go.name : go.name;
            var sprite = img.overrideSprite;
            images.Add(sprite != null && !string.IsNullOrEmpty(sprite.name) ? label + "(" + sprite.name + ")" : label);
        }
        sb.AppendLine("Images: " + string.Join(", ", images));
        var buttons = shown.Select(go => go.GetComponent<Button>())
            .Where(b => b != null && !Covered(b.gameObject)).Select(b => b.enabled && b.interactable ? b.name : b.name + " (disabled)");
        sb.AppendLine("Buttons: " + string.Join(", ", buttons));
        var audio = AudioManager.instance;
        if (audio != null && audio.ambienceSource != null) {
            var music = audio.ambienceSource;
            sb.AppendLine("Audio: music " + (music.clip != null && music.isPlaying ? "\"" + music.clip.name + "\" playing" : "stopped")
                + ", listener volume " + AudioListener.volume);
        }
        if (ShowExtra != null) sb.Append(ShowExtra());
        if (UnityHost.GuiLines.Count > 0) {
            sb.AppendLine("GUI:");
            foreach (var line in UnityHost.GuiLines) sb.AppendLine("  " + line);
        }
        return sb.ToString();
    }

    /// <summary>Under the loading screen while it is faded out.</summary>
    static bool Hidden(GameObject go) {
        var ls = go.GetComponentInParent<LoadingScreen>();
        if (ls == null || ls.fadeAnim == null) return false;
        var anim = ls.fadeAnim;
        return anim.clip != null && anim.clip.name == "Loading Fade Out" && !anim.isPlaying;
    }

    // ---- output capture ----

    /// <summary>Runs the action with standard output also copied into a string, which it returns.</summary>
    static string Capture(Action action) {
        if (captured != null) { action(); return ""; }
        var original = Console.Out;
        captured = new StringBuilder();
        var tee = new Tee(original, captured);
        Console.SetOut(tee);
        try {
            action();
        } catch (Exception e) when (e is ArgumentException || e is FormatException) {
            Console.WriteLine(e.Message);
        } finally {
            tee.Flush();
            Console.SetOut(original);
        }
        string text = captured.ToString();
        captured = null;
        return text;
    }

    class Tee : TextWriter {
        readonly TextWriter a; readonly StringBuilder b;
        public Tee(TextWriter a, StringBuilder b) { this.a = a; this.b = b; }
        public override Encoding Encoding => a.Encoding;
        public override void Write(char value) { a.Write(value); b.Append(value); }
        public override void Write(string value) { a.Write(value); b.Append(value); }
        public override void WriteLine(string value) { a.WriteLine(value); b.Append(value).Append(NewLine); }
        public override void Flush() { a.Flush(); }
    }
}
