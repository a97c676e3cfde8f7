// Stand-in for UnityEngine.Time (Unity does not run here): simulated, deterministic frame time.
// Each frame advances by the host's frame time; scaled values follow timeScale, real-time ones do not.
namespace UnityEngine {
    public static class Time {
        internal static double timeD, levelD, realD, fixedD;
        internal static float dt, udt;
        internal static bool inFixed;
        static float scale = 1f;

        public static float time => (float)(inFixed ? fixedD : timeD);
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => udt;
        public static float realtimeSinceStartup => (float)realD;
        public static float timeSinceLevelLoad => (float)levelD;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }

        internal static void Advance(double realStep) {
            frameCount++;
            udt = (float)realStep; realD += realStep;
            dt = (float)(realStep * scale); timeD += realStep * scale; levelD += realStep * scale;
        }
        internal static void Reset() {
            timeD = levelD = realD = fixedD = 0; dt = udt = 0; inFixed = false; scale = 1f;
            fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }
}
