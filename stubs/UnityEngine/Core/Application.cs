// Stand-in for UnityEngine's Application and Debug (Unity does not run here): platform facts come
// from the host settings (UnityHost); Debug output goes straight to the console.
using System;

namespace UnityEngine {
    public enum RuntimePlatform {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum SystemLanguage {
        Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23,
        Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42
    }

    public static class Application {
        public static RuntimePlatform platform => UnityHost.Platform;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isEditor => UnityHost.IsEditor;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage => UnityHost.SystemLanguage;
        // -1: the platform default, 60 frames a second in the simulation.
        public static int targetFrameRate { get; set; } = -1;

        // Unity writes PlayerPrefs when the application exits.
        public static void Quit() {
            UnityHost.QuitRequested = true;
            PlayerPrefs.Save();
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public static class Debug {
        public static void Log(object message) => Write(Text(message));
        public static void LogWarning(object message) => Write("Warning: " + Text(message));
        public static void LogError(object message) => Write("Error: " + Text(message));
        public static void LogException(Exception exception) => Write("Error: " + exception);
        static string Text(object m) => m == null ? "Null" : m.ToString();
        static void Write(string line) => Console.Out.WriteLine(line);
    }
}
