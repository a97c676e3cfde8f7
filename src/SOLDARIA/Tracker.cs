/*
 * Base MonoBehaviour for the ITracker contract. Its methods are virtual no-ops for subclasses to
 * override, apart from a log in Initialize. Awake keeps its GameObject alive across scene loads.
 */
using UnityEngine;

namespace SOLDARIA {
    public class Tracker : MonoBehaviour, ITracker {

        private void Awake() {
            DontDestroyOnLoad(this.gameObject);
        }
        
        /// <summary>
        /// Unlike the subclasses shown, the base does not call Initialize() from here.
        /// </summary>
        public virtual void Initialize(Transform parent) {
        }

        public virtual void Initialize() {
            Debug.Log("base tracker initialize");
        }

        public virtual void Send() {
        }

        public virtual void TrackEvent(string eventID, float value) {

        }

        public virtual void TrackEvent(string eventID) {

        }

        public virtual void TrackProgressEvent(GarnedorProgressionStatus status, string eventID) {

        }

        public virtual void TrackProgressEvent(GarnedorProgressionStatus status, string eventID, int value) {

        }

    }

}
