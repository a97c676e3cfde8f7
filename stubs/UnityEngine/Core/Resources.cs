// Stand-in for UnityEngine.Resources and its asset types TextAsset, Texture, Texture2D, Sprite (Unity
// does not run here): text and PNG files are read from the output's Resources folder; prefabs are the
// GameObjects the host registered under a path. Missing assets give null, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
    public class TextAsset : Object {
        internal TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Texture : Object {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// This is the normalized pivot given to Create, so (0.5, 0.5) stays (0.5, 0.5). Unity's
        /// Sprite.pivot reports the pivot in pixels, so the same pivot on a 64×64 sprite reads (32,
        /// 32) there.
        /// </summary>
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
    }

    public static class Resources {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] textExt = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".md" };
        internal static string Key(string path) => path.Replace('\\', '/').Trim('/').ToLowerInvariant();

        // The game loads GameObject (registered prefabs), TextAsset and Sprite.
        public static T Load<T>(string path) where T : Object {
            // Only GameObject, TextAsset and Sprite are produced here. Any other T, such as
            // Texture2D or Object, gives null, whereas Unity loads the asset as that type.
            string key = Key(path);
            if (typeof(T) == typeof(GameObject)) return prefabs.TryGetValue(key, out var p) && p != null ? p as T : null;
            string ck = typeof(T).Name + ":" + key;
            if (cache.TryGetValue(ck, out var hit) && hit != null) return (T)hit;
            Object asset = null;
            if (typeof(T) == typeof(TextAsset) && Locate(path, textExt) is string tf)
                asset = new TextAsset(File.ReadAllText(tf)) { name = Path.GetFileNameWithoutExtension(tf) };
            else if (typeof(T) == typeof(Sprite) && Locate(path, new[] { ".png" }) is string pf) {
                var tex = ReadPng(pf);
                asset = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            if (asset != null) cache[ck] = asset;
            return asset as T;
        }

        static Texture2D ReadPng(string file) {
            var h = new byte[24];
            int n;
            using (var f = File.OpenRead(file)) n = f.Read(h, 0, 24);
            int W(int o) => (h[o] << 24) | (h[o + 1] << 16) | (h[o + 2] << 8) | h[o + 3];
            bool png = n == 24 && h[1] == 'P' && h[2] == 'N' && h[3] == 'G';
            return new Texture2D(png ? W(16) : 0, png ? W(20) : 0) { name = Path.GetFileNameWithoutExtension(file) };
        }

        // Finds root/path.ext; each path part is matched without regard to case, as Unity's lookup is.
        static string Locate(string path, string[] exts) {
            string dir = root;
            var parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++) {
                if (!Directory.Exists(dir)) return null;
                dir = Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                if (dir == null) return null;
            }
            if (!Directory.Exists(dir)) return null;
            var last = parts[parts.Length - 1];
            return Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
                .Where(f => exts.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => Array.IndexOf(exts, Path.GetExtension(f).ToLowerInvariant())).FirstOrDefault();
        }

        public static void UnloadAsset(Object assetToUnload) {
            foreach (var k in cache.Where(e => ReferenceEquals(e.Value, assetToUnload)).Select(e => e.Key).ToList()) cache.Remove(k);
        }
        public static AsyncOperation UnloadUnusedAssets() { cache.Clear(); return new AsyncOperation(); }
        internal static void Clear() { cache.Clear(); prefabs.Clear(); }
    }
}
