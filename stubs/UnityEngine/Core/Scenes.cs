// Stand-in for UnityEngine.SceneManagement (Unity does not run here): scenes are registered by the
// host with a builder, in build order; a load takes effect at the end of the frame.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        internal readonly int handle;
        readonly string sceneName;
        internal Scene(string name, int buildIndex, int handle) { sceneName = name; this.buildIndex = buildIndex; this.handle = handle; }
        public string name => sceneName;
        public int buildIndex { get; }
    }

    public static class SceneManager {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Raise(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        internal static void Clear() => sceneLoaded = null;

        public static Scene GetActiveScene() => Engine.active;
        // Single mode: the game loads no scene additively.
        public static void LoadScene(string sceneName) {
            int i = Engine.scenes.FindIndex(s => s.name == sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.loadRequest = i;
        }
    }
}
