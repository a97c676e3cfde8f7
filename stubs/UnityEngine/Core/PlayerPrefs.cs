// Stand-in for UnityEngine.PlayerPrefs (Unity does not run here): typed key/values kept in a JSON
// file at UnityHost.PlayerPrefsPath; Save (and Application.Quit) writes it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        class Store {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        internal static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-standin", "playerprefs.json");
        static Store s = Read();

        static Store Read() {
            try { if (File.Exists(path)) return JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? new Store(); }
            catch (Exception e) { Console.Out.WriteLine("Warning: PlayerPrefs file unreadable, starting empty: " + e.Message); }
            return new Store();
        }
        internal static void Load() => s = Read();

        public static void SetInt(string key, int value) { DeleteKey(key); s.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); s.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); s.strings[key] = value ?? ""; }
        public static int GetInt(string key, int defaultValue = 0) => s.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => s.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
        public static void DeleteKey(string key) { s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }
        public static void DeleteAll() => s = new Store();
        public static void Save() {
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(s, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
