// Stand-in for UnityEngine's Gizmos (Unity does not run here): editor drawing; there is no editor view,
// so only the state is kept.
namespace UnityEngine {
    public static class Gizmos {
        public static Color color { get; set; } = Color.white;
        // Editor-only drawing: nothing to draw into headless.
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
