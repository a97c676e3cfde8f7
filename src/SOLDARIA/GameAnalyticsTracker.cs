/*
 * Forwards design and progression events to the GameAnalytics SDK, logging each call when
 * LOG_ANALYTICS is set. Progression IDs are colon-separated tiers. Each public progression method
 * splits the ID and hands the pieces to a helper that maps the status and picks the SDK overload
 * by the number of pieces. Initialize only logs, and Send does nothing.
 */
using UnityEngine;
using GameAnalyticsSDK;

namespace SOLDARIA {
    public class GameAnalyticsTracker : Tracker {
        [Header("Debugging:")]
        public bool LOG_ANALYTICS;


        public override void Initialize(Transform parent) {
            // Reparents under the given object, then runs the parameterless Initialize.
            this.gameObject.transform.parent = parent;
            Initialize();

        }

        public override void Initialize() {
            if (LOG_ANALYTICS) Debug.Log("Garnedor // Game Analytics Tracker // Initialize");
        }

        public override void Send() {

        }

        public override void TrackEvent(string eventID, float value) {
            if (LOG_ANALYTICS) Debug.Log("Garnedor // Game Analytics Tracker // Design Event // " + eventID + ", " + value);
            GameAnalytics.NewDesignEvent(eventID, value);
        }

        public override void TrackEvent(string eventID) {
            if (LOG_ANALYTICS) Debug.Log("Garnedor // Game Analytics Tracker // Design Event // " + eventID);
            GameAnalytics.NewDesignEvent(eventID); 
        }

        public override void TrackProgressEvent(GarnedorProgressionStatus status, string eventID) {
            if(LOG_ANALYTICS) Debug.Log("Garnedor // Game Analytics Tracker // Progress Event // " + status.ToString() + " / " + eventID);
            // Split always yields at least one element, so "world" gives one tier and an empty ID
            // gives one empty tier.
            string[] eventArr = eventID.Split(':');
            TrackProgressEventArrGameAnalytics(status, eventArr);            
        }
        
        public override void TrackProgressEvent(GarnedorProgressionStatus status, string eventID, int value) {
            if (LOG_ANALYTICS) Debug.Log("Garnedor // Game Analytics Tracker // Progress Event // " + status.ToString() + " / " + eventID + " / " + value);
            string[] eventArr = eventID.Split(':');
            TrackProgressEventArrGameAnalyticsWithValue(status, eventArr, value);
        }

        /// <summary>
        /// Start and Fail map directly; every other status becomes Complete.
        /// </summary>
        private GAProgressionStatus GarnedorToGAProgressionStatus(GarnedorProgressionStatus status) {
            if (status == GarnedorProgressionStatus.Start) {
                return GAProgressionStatus.Start;
            } else if (status == GarnedorProgressionStatus.Fail) {
                return GAProgressionStatus.Fail;
            } else {
                return GAProgressionStatus.Complete;
            }
        }

        /// <summary>
        /// Uses at most three tiers: "w1:l2:s3:x" sends w1, l2 and s3 and drops x. An empty array
        /// makes no call.
        /// </summary>
        private void TrackProgressEventArrGameAnalytics(GarnedorProgressionStatus status, string[] args) {
            if (args.Length >= 3) {
                GameAnalytics.NewProgressionEvent(GarnedorToGAProgressionStatus(status), args[0], args[1], args[2]);
            } else if (args.Length == 2) {
                GameAnalytics.NewProgressionEvent(GarnedorToGAProgressionStatus(status), args[0], args[1]);
            } else if (args.Length == 1) {
                GameAnalytics.NewProgressionEvent(GarnedorToGAProgressionStatus(status), args[0]);
            }
        }
        
        /// <summary>
        /// Same tier selection as above, with the value passed as the final integer argument of
        /// each overload.
        /// </summary>
        private void TrackProgressEventArrGameAnalyticsWithValue(GarnedorProgressionStatus status, string[] args, int value) {
            if (args.Length >= 3) {
                GameAnalytics.NewProgressionEvent(GarnedorToGAProgressionStatus(status), args[0], args[1], args[2], value);
            } else if (args.Length == 2) {
                GameAnalytics.NewProgressionEvent(GarnedorToGAProgressionStatus(status), args[0], args[1], value);
            } else if (args.Length == 1) {
                GameAnalytics.NewProgressionEvent(GarnedorToGAProgressionStatus(status), args[0], value);
            }
        }
    }
}
