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
        public bool isLoaded => handle != 0 && (handle == Engine.active.handle || handle == Engine.DdolScene.handle);
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects() {
            int h = handle;
            return Engine.gos.Where(g => !g.dead && g.transform.parent is null && g.scene0.handle == h && !Engine.InHolder(g)).ToArray();
        }
    }

    public static class SceneManager {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void Raise(Scene s, LoadSceneMode m) => sceneLoaded?.Invoke(s, m);
        internal static void Clear() => sceneLoaded = null;

        public static Scene GetActiveScene() => Engine.active;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) {
            int i = Engine.SceneIndex(sceneName);
            if (i < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
            else Engine.loadRequest = (i, mode);
        }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.scenes.Count) Debug.LogError("Cannot load scene: Invalid scene build index " + sceneBuildIndex);
            else Engine.loadRequest = (sceneBuildIndex, mode);
        }
    }
}
