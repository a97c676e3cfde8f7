// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (Unity does not run here): each control drawn during OnGUI becomes a text line in UnityHost.GuiLines.
namespace UnityEngine {
    public sealed class GUILayoutOption {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public static class GUI {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

        static readonly (string name, Color c)[] names = {
            ("white", new Color(1, 1, 1)), ("black", new Color(0, 0, 0)), ("red", new Color(1, 0, 0)),
            ("green", new Color(0, 1, 0)), ("blue", new Color(0, 0, 1)), ("yellow", new Color(1, 0.92f, 0.016f)),
            ("cyan", new Color(0, 1, 1)), ("magenta", new Color(1, 0, 1)), ("grey", new Color(0.5f, 0.5f, 0.5f)),
        };

        // The nearest named colour, so a tinted line shows as e.g. "[yellow] text".
        static string ColorName(Color c) {
            string best = "white"; float bestD = float.MaxValue;
            foreach (var (n, v) in names) {
                float d = (c.r - v.r) * (c.r - v.r) + (c.g - v.g) * (c.g - v.g) + (c.b - v.b) * (c.b - v.b);
                if (d < bestD) { bestD = d; best = n; }
            }
            return best;
        }

        internal static void Line(string text) {
            string n = ColorName(color);
            UnityHost.GuiLines.Add(n == "white" ? text : "[" + n + "] " + text);
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) {
            Line("[window] " + text);
            func(id);
            return clientRect;
        }
    }

    public static class GUILayout {
        public static GUILayoutOption Width(float width) => new GUILayoutOption("width", width);
        public static GUILayoutOption Height(float height) => new GUILayoutOption("height", height);

        // The window's function draws its contents at once, as Unity calls it within the OnGUI pass.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) =>
            GUI.Window(id, screenRect, func, text);
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Line(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { GUI.Line("[button] " + text); return false; }
        // Nothing scrolls without a user, so the position is handed back unchanged.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }
}
