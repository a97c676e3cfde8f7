// Stand-in for the GameAnalytics Unity SDK (an online analytics service; nothing is sent here):
// each event is checked against the service's event-ID rules and printed with Debug.Log.
using System.Text.RegularExpressions;
using UnityEngine;

namespace GameAnalyticsSDK {
    /// <summary>
    /// The SDK's enum also has Undefined = 0, which this stub leaves out, so here a default or
    /// zero-valued status matches no named member.
    /// </summary>
    public enum GAProgressionStatus {
        Start = 1,
        Complete = 2,
        Fail = 3,
    }

    public static class GameAnalytics {
        // The service takes letters, digits, spaces and - _ . ( ) ! ? in each part of an ID.
        private static readonly Regex part = new Regex(@"^[A-Za-z0-9 \-_\.\(\)!\?]+$");
        private const int maxDesignParts = 5;
        private const int maxDesignPartLength = 32;
        private const int maxProgressionPartLength = 64;

        public static void NewDesignEvent(string eventName) {
            if (ValidDesignID(eventName)) Debug.Log("GameAnalytics design event: " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue) {
            if (ValidDesignID(eventName)) Debug.Log("GameAnalytics design event: " + eventName + " value " + eventValue);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) {
            Progression(progressionStatus, null, progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02) {
            Progression(progressionStatus, null, progression01, progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03) {
            Progression(progressionStatus, null, progression01, progression02, progression03);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score) {
            Progression(progressionStatus, score, progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score) {
            Progression(progressionStatus, score, progression01, progression02);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score) {
            Progression(progressionStatus, score, progression01, progression02, progression03);
        }

        private static void Progression(GAProgressionStatus status, int? score, params string[] parts) {
            foreach (string p in parts) {
                if (!ValidPart(p, maxProgressionPartLength)) {
                    Debug.LogWarning("GameAnalytics: progression event rejected, bad part \"" + p + "\" in " + string.Join(":", parts));
                    return;
                }
            }
            string text = "GameAnalytics progression event: " + status + " " + string.Join(":", parts);
            Debug.Log(score.HasValue ? text + " score " + score.Value : text);
        }

        private static bool ValidDesignID(string eventName) {
            string[] parts = eventName == null ? new string[0] : eventName.Split(':');
            bool valid = parts.Length >= 1 && parts.Length <= maxDesignParts;
            foreach (string p in parts) {
                valid = valid && ValidPart(p, maxDesignPartLength);
            }
            if (!valid) Debug.LogWarning("GameAnalytics: design event rejected, bad event ID \"" + eventName + "\"");
            return valid;
        }

        private static bool ValidPart(string p, int maxLength) {
            return !string.IsNullOrEmpty(p) && p.Length <= maxLength && part.IsMatch(p);
        }
    }
}
