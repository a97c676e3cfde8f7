// Stand-in for UnityEngine's immediate-mode GUI and GUILayout (Unity does not run here): each control drawn during OnGUI becomes a text line in UnityHost.GuiLines.
namespace UnityEngine {
    // Layout sizes mean nothing without a screen to lay out on.
    public sealed class GUILayoutOption { internal GUILayoutOption() { } }

    public static class GUI {
        public delegate void WindowFunction(int id);

        public static Color color { get; set; } = Color.white;

        // A tinted line shows its tint first, e.g. "[yellow] text".
        internal static void Line(string text) {
            string tint = color == Color.white ? null : color == Color.yellow ? "yellow" : color == Color.red ? "red" : color.ToString();
            UnityHost.GuiLines.Add(tint == null ? text : "[" + tint + "] " + text);
        }
    }

    public static class GUILayout {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        // The window's function draws its contents at once, as Unity calls it within the OnGUI pass.
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) {
            GUI.Line("[window] " + text);
            func(id);
            return screenRect;
        }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.Line(text); }
        // Nothing scrolls without a user, so the position is handed back unchanged.
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
    }
}
